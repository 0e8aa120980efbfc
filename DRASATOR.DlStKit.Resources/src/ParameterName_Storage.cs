namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Auflistung von Parameternamen, die Ver-/Vorhaltung von Logdateien und sonstigen
	/// Protokollen im Testlauf ausmachen.
	/// </summary>
	public class ParameterName_Storage
	{

		/// <summary>
		/// Default Netuse für das zu nutzende Netzlaufwerk.
		/// </summary>
		public const string NetUse				= "StorageNetUse";

		/// <summary>
		/// Servername bzw. IP-Adresse des zu nutzenden Netzlaufwerks
		/// </summary>
		public const string ServerName			= "StorageServerName";

		/// <summary>
		/// Driveziel des mittels Netzlaufwerks zu belegenden Mediums
		/// </summary>
		public const string MappedDrive			= "StorageMappedDrive";

		/// <summary>
		/// Username bzw. NetUser zu Auth. f. Netlaufwerk
		/// </summary>
		public const string UserName			= "StorageUserName";

		/// <summary>
		/// Passwort zur Auth. des Netzlaufwerks
		/// </summary>
		public const string Password			= "StoragePassword";

		/// <summary>
		/// Save-Verzeichnis für die PW3-Konfigurationsdateien
		/// </summary>
		public const string PW3ConfigurationSaveDirectory = "PW3ConfigurationSaveDirectory";

		/// <summary>
		/// Sonstiger Vorhaltungspfad für sonstige Informationsdateien (soll und darf von der Art des Speicherns (lokal, mittels Lan/Netlaufwerk) nicht abhängig sein
		/// </summary>
		public const string StoragePath			= "StoragePath";
	}
}
