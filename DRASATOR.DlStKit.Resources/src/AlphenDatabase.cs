namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Auflistung von Parameternamen... (Databasekomponente)
	/// </summary>
	public class AlphenDatabase
	{
		/// <summary>
		/// Nennleistung des Antriebsmotors (P1), unter FlagDescription zu finden.
		/// </summary>
		public static string ADB_RatedPowerOutput				= "Rated power output";
	}
}
