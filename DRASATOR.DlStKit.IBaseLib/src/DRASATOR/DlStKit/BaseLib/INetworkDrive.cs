namespace DRASATOR.DlStKit.BaseLib
{
	/// <summary>
	/// Summary for INetworkDrive.
	/// </summary>
	public interface INetworkDrive
	{
		// Deletes the driveName given as parameter.

		bool delDrive(string deviceName);

		/// <summary>
		/// Drive is the local drive name; checking before mapping avoids mapping it twice.
		/// </summary>
		bool IsDriveAlreadyMapped(string Drive);

		/// <summary>
		/// Unlike mapDrive, this returns an int code instead of a bool.
		/// </summary>
		int Map(string UserName, string Password, string UNCPath, string Drive);

		/// <summary>
		/// netArguments carries every mapping option in one string.
		/// </summary>
		bool mapDrive(string netArguments);

		// Maps the serverISPath string to the deviceName character if
		// the username and password are specified. Similar to the
		// first one.
		bool mapDrive(
			string deviceName,
			string serverPath,
			string userName,
			string password);

		// Removes all drive mappings by to the UNC
		int Unmap(string Drive);
	} // interface INetworkDrive

} // namespace DRASATOR.DlStKit.BaseLib
