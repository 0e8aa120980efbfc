namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Summary description for PN_DBOrder.
	/// </summary>
	public class PN_DBOrder
	{
		/// <summary>
		/// Flag: Nummer für das SAP-Datenbank-System
		/// </summary>
		public static string DBO_OrderNumber				= "SAPOrderNumber";

		/// <summary>
		/// Flag: Nummer für das SAP-Datenbank-System
		/// </summary>
		public static string DBO_PositionNumber				= "SAPPositionNumber";

		/// <summary>
		/// Flag: Nummer für das SAP-Datenbank-System
		/// </summary>
		public static string DBO_SubIndexNumber				= "SAPSubIndexNumber";

		
		/// <summary>
		/// Vollständige Auftragsargumente für das SAP-Datenbank-System
		/// </summary>
		public static string DBO_CompleteDBOrderArguments	= "DBO_CompleteDBOrderArguments";

		/// <summary>
		/// Trennzeichen der Auftragsargumente
		/// </summary>
		public static string DBO_ArgumentSeparator			= "-";

		/// <summary>
		/// SAP - Positionskurztext
		/// </summary>
		public static string DBO_PositionShortText			= "SAPPositionShortText";
	}
}
