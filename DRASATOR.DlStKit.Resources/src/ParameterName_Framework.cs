namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Auflistung von Parameternamen, die Feste Schluessel im ParameterManager ausmachen.
	/// </summary>
	public class ParameterName_Framework
	{
		#region Framework; Test; Debug

		/// <summary>
		/// Name der Messkanaldatei deren Messkanäle als Hardwaremesskanäle geparst
		/// werden soll
		/// </summary>
		public const string TestHWChannelName			= "TestHWChannelName";

		/// <summary>
		/// Anzahl der Messzeilen die fuer die Definition der Messkanaele geparst
		/// werden sollen
		/// </summary>
		public const string TestHWChannelLines			= "TestHWChannelLines";

		/// <summary>
		/// Verzeichnis Startup-Verzeichnis des Prüfsystem (bezieht alle Konfiguratinsinformationen)
		/// </summary>
		public const string FrameWorkExecutionDirectory	
			= "FrameWorkExecutionDirectory";

		/// <summary>
		/// Verzeichnis für die geladenen Geräte (bezieht alle Informationen über die
		/// zur Verfügung stehenden Geräteprofile). Wenn nichts anderes angegeben wird,
		/// wird das 'Executionverzeichis + "/Config"'angenommen
		/// </summary>
		public const string FrameWorkExecutionDirectoryDevices
			= "FrameWorkExecutionDirectoryDevices";

		/// <summary>
		/// Verzeichnis für die geladenen Applikationsbibliotheken (bezieht alle Informationen über die
		/// zur Verfügung stehenden Applikationsbibliotheken). Wenn nichts anderes angegeben wird,
		/// wird das 'Executionverzeichis + "/Bin"'angenommen
		/// </summary>
		public const string FrameWorkExecutionDirectoryDeviceApplication
			= "FrameWorkExecutionDirectoryDeviceApplication";

		/// <summary>
		/// Messkanalname für den gezielt ein Kennfeldtest provoziert wird (Default = NONE)
		/// </summary>
		public const string DebugProvokateErrorCharacteristicLine	= "DebugProvokateErrorCharacteristicLine";

		/// <summary>
		/// Messkanalname für den im gezielt ein Parameter außerhalb seiner Grenzen
		/// geprüft wird (Default = NONE)
		/// </summary>
		public const string DebugProvokateErrorParameterLimits	= "DebugProvokateErrorParameterLimits";

		/// <summary>
		/// Zum Ignorieren von critical limit checks
		/// </summary>
		public const string DebugIgnoreCriticalLimitError	= "DebugIgnoreCriticalLimitError";

		/// <summary>
		/// Gibt an ob das testframework im debug-modus betrieben werden soll
		/// <see langword="true"/> für den Debug-Modus
		/// <see langword="false"/> für normalen Modus
		/// </summary>
		public const string ActivateDebugMode = "Framework.ActivateDebugMode";

		/// <summary>
		/// Gibt an ob das testframework im debug-modus betrieben werden soll.
		/// Der Wert des Parameters dieses Debug-Modus wird gelöscht, wenn er
		/// einmalig angenommen wurde.
		/// <see langword="true"/> für den Debug-Modus
		/// <see langword="false"/> für normalen Modus
		/// </summary>
		public const string ActivateDebugModeOnce = "Framework.ActivateDebugModeOnce";

		#endregion Framework; Test; Debug
	     
        /// <summary>
        /// Information über die letzte(n) geparsten Assembly(en)
        /// </summary>
        public const string AssemblyLocationInfo = "AssemblyLocationInfo";

        /// <summary>
        /// Im CleanUp des Testframeworks wird die GSDML-Downloader-Applikation geschlossen
        /// </summary>
        public const string DownloaderAppPWCloseOnCleanUp = "DownloaderAppPWCloseOnCleanUp";

        /// <summary>
        /// IP-Parameter spez. für Download-Applikation; Remote-URL
        /// </summary>
        public const string PWRemoteURL = "PWRemoteURL";

        /// <summary>
        /// IP-Parameter spez. für Download-Applikation; Gui aus zum TatTime-Download
        /// </summary>
        public const string PWShowGUI = "PWShowGUI";

		#region Sprachadaption und Localization

		/// <summary>
		///     Holds the name where the ID of the language of the current culture info is stored.
		/// </summary>
		public const string CurrentLanguageID = "CurrentLanguageID";

		/// <summary>
		///     Holds the name where the 2 character string of the language of the current culture info is stored.
		/// </summary>
		public const string CurrentLanguage2Char = "CurrentLanguage2Char";

		/// <summary>
		///     Holds the name where the 3 character string of the language of the current culture info is stored.
		/// </summary>
		public const string CurrentLanguage3Char = "CurrentLanguage3Char";

		#endregion Sprachadaption und Localization

		#region Printing

		/// <summary>
		///     Holds the name for the system's default printer.
		/// </summary>
		public const string DefaultPrinter = "DefaultPrinter";

		/// <summary>
		///     Holds the name for the dedicated label printer.
		/// </summary>
		public const string LabelPrinter = "LabelPrinter";

		#endregion Printing

		#region Diverse Bediehnoptionen

		/// <summary>
		///     Hold the name of the parameter which determines to mark a result as "ok" for the ".*W_.*" result codes.
		/// </summary>
		public const string TreatWarningsAsOK = "ParameterName_Framework.TreatWarningsAsOK";

		#endregion Diverse Bediehnoptionen


		#region Hardware-Power-Adapter

		/// <summary>
		///     Holds the name of the <see cref="BaseLib.HardwareAdapters.Power.HardwarePowerAdapter"/> to be used for the current test.
		/// </summary>
		public const string HwPwAdapt_Name = "Framework.HardwarePowerAdapter.Name";


		/// <summary>
		///     Holds the name where it is stored if the <see cref="BaseLib.HardwareAdapters.Power.HardwarePowerAdapter"/>
		///     shall be switched off on clean up of the execution.
		/// </summary>
		public const string HwPwAdapt_SwitchOffOnCleanUp = "Framework.HardwarePowerAdapter.SwitchOffOnCleanUp";

		#endregion Hardware-Power-Adapter

		#region Auftragsdatei-Behandlung

		/// <summary>
		///     Holds the name where an enumeration value of type <see cref="BaseLib.Logging.OrderFileStorageType"/>
		///     is stored. Depending on its value, the test run creates a order file with all executed tests.
		/// </summary>
		public const string OrderFileStorageType = "Framework.OrderFileStorageType";
		
		#endregion

	}
}
