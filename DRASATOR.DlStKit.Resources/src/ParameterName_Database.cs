namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Auflistung von Parameternamen... (Databasekomponente)
	/// </summary>
	public class ParameterName_Database
	{
        /// <summary>
        /// Database access type
        /// </summary>
		public static string DBType							= @"DBType";

        /// <summary>
        /// Database type identifier. ME SAP maintenance bench with version name
        /// </summary>
        public static string DBT_SAP = "SAP";

        /// <summary>
        /// Database type identifier. ME: With Microsoft_Access_database
		/// </summary>
        public static string DBT_MSACCESS = "MSACCESS";

        /// <summary>
        /// Database type identifier. ME: Without connected database
		/// </summary>
        public static string DBT_NODB = "NO_DB";

        /// <summary>
        /// Database type identifier. ME: With Microsoft_Access_database, Pump-Drive FT redesign
        /// </summary>
        public static string DBT_MSA_PDFT = "MSA_PDFT";

        /// <summary>
        /// Database type identifier. ME: With Microsoft_Access_database, Pump-Drive
        /// </summary>
        public static string DBT_MSA_PDDP = "MSA_PDDP";

        /// <summary>
        /// ADO.NET connection string.
        /// </summary>
		public static string DBConnectionString				= @"DBConnectionString";

        /// <summary>
        /// Dummy parameter for ADO.NET connection string.
        /// </summary>
        public static string DBDummyConnectionString = @"ThisIsADBDummyConnectionString";

        /// <summary>
        /// Dbase dbPath
        /// </summary>
		public static string DBPath							= @"DBPath";

        /// <summary>
        /// Dbase dbUserName
        /// </summary>
		public static string DBUserName						= @"DBUserName";

        /// <summary>
        /// Dbase dbUserPassword
        /// </summary>
		public static string DBUserPassword					= @"DBUserPassword";

        /// <summary>
        /// Anzeigen der Datenbankparameter beim Start des DBase Auslesens
        /// </summary>
		public static string DBShowDBParameters				= @"DBShowDBParameters";

        /// <summary>
        /// Database destination (for example: MS Access filename including its path)
        /// </summary>
		public static string DBDestination					= @"DBDestination";

        /// <summary>
        /// Database file name
        /// </summary>
		public static string DBFileName					= @"DBFileName";

        /// <summary>
        /// Path (section) for order files for Alphen pump drive.
        /// </summary>
        public static string DPDB_FilePath_OrderData = @"DRASATOR.DlStKit.Database.PumpDrive.Alphen.OrderData";

        /// <summary>
		/// Dateiname für die additional order numbers
		/// </summary>
		public static string DBAdditionalApplicationOrderNumbers	= @"DRASATOR.DlStKit.Database.AdditionalApplicationOrderNumbers";

        /// <summary>
        /// Dateiname für die additional order numbers (L2)
        /// </summary>
		public static string DBAdditionalApplicationOrderNumbersL2	= @"DRASATOR.DlStKit.Database.AdditionalApplicationOrderNumbers.L2";

        /// <summary>
        /// Flag: Use DB for technical data
        /// </summary>
		public static string UseTechnicalDB					= @"DRASATOR.DlStKit.Database.UseTechnicalDB";
	}
}
