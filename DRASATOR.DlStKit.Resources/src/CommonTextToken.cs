namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Sprach/Kultur unabhängige Texte, die mittels von Strings definierten Tokens
	/// in einer Resourcendatei des GUILib vorgehalten werden.
	/// </summary>
	public class CommonTextToken
	{
		/// <summary>
		/// OK-Button
		/// </summary>
		public const string CTT_ButtonOK		= "DRASATOR.DlStKit.Button.OK";
		/// <summary>
		/// Abbrechen-Button
		/// </summary>
		public const string CTT_ButtonCancel	= "DRASATOR.DlStKit.Button.Cancel";
		/// <summary>
		/// Weiter-Button
		/// </summary>
		public const string CTT_ButtonNext		= "DRASATOR.DlStKit.Button.Next";
		/// <summary>
		/// Zurück-Button
		/// </summary>
		public const string CTT_ButtonPrevious	= "DRASATOR.DlStKit.Button.Prev";
	}
}
