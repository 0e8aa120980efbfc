using DRASATOR.DlStKit.Resources;

namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Summary description for PN_Application.
	/// </summary>
	public class PN_Application
	{
		/// <summary>
		/// Device
		/// </summary>
		public static string PNA_Device					= "PNA_Device";
		/// <summary>
		/// Variante
		/// </summary>
		public static string PNA_Variant				= "PNA_Variant";
		/// <summary>
		/// Profil
		/// </summary>
		public static string PNA_Profile				= "PNA_Profile";
		/// <summary>
		/// Seriennummer
		/// </summary>
		public static string PNA_SerialNumber			= "PNA_SerialNumber";
		/// <summary>
		/// Ident-Nummer
		/// </summary>
		public static string PNA_IdentificationNumber	= "PNA_IdentificationNumber";
		/// <summary>
		/// Fabrikinformationen wie Reeletikettenaufdruck setzen,
		/// </summary>
		public static string PNA_CommonDescription		= "PNA_CommonDescription";
		/// <summary>
		/// Geforderte Firmwareversion
		/// </summary>
		public static string PNA_RequestedFirmware		= "PNA_RequestedFirmware";
		/// <summary>
		/// Geforderter Variantenumpfsatz
		/// </summary>
		public static string PNA_RequestedParameterSet	= "PNA_RequestedParameterSet";

		/// <summary>
		/// Definition der Geräte/-variantentypen
		/// </summary>
		public static string VariantType				= "DRASATOR.DlStKit.Resources.Constants.PN_Application.VariantType";
		/// <summary>
		/// Definition des initialen/geforderten Umpfsatzes
		/// </summary>
		public static string RequestedFactorySet		= "DRASATOR.DlStKit.Resources.Constants.PN_Application.RequestedFactorySet";
		/// <summary>
		/// Gerätekonfigurationsdatei
		/// </summary>
		public static string DeviceConfigurationXML		= "DRASATOR.DlStKit.Resources.Constants.PN_Application.DeviceConfigurationXML";
		
		/// <summary>
		/// Initiialisierungsobjekt des Gerätekonfigurationssettingobjektes
		/// </summary>
		public static string PNA_DeviceConfigObject			= "PNA_DeviceConfigObject";
		/// <summary>
		/// Initiialisierungsobjekt des Gerätevariantenkonfigurationssettingselementes
		/// </summary>
		public static string PNA_DeviceVariantConfigObject	= "PNA_DeviceVariantConfigObject";
		/// <summary>
		/// Initiialisierungsobjekt des "Meine Einstellungen" Konfigurationssettingselementes
		/// </summary>
		public static string PNA_ConfigSettingsObject		= "PNA_ConfigSettingsObject";

		/// <summary>
		/// Name des DeviceMenuStructureHandler
		/// </summary>
		public static string PNA_DeviceMenuStructureHandler	= "DRASATOR.DlStKit.Resources.Constants.PN_Application.DeviceMenuStructureHandler";

		/// <summary>
		/// Gibt an ob der Pfad zu der DllLocation an das Logfilename angehängt werden soll
		/// (AssemblyLocationInfo.Location )
		/// </summary>
		public static string AddAssemblyLocationToLogName	= "DRASATOR.DlStKit.Resources.Constants.PN_Application.AddAssemblyLocationToLogName";

		/// <summary>
		/// Gibt an ob die akt. IDNr. anzuhängen ist
		/// </summary>
		public static string AddDeviceIdentificationNumberToLogName	= "DRASATOR.DlStKit.Resources.Constants.PN_Application.AddDeviceIdentificationNumberToLogName";

		/// <summary>
		/// Gibt an ob das akt. Profil anzuhängen ist
		/// </summary>
		public static string AddDeviceProfileToLogName				= "DRASATOR.DlStKit.Resources.Constants.PN_Application.AddDeviceProfileToLogName";
	}
}
