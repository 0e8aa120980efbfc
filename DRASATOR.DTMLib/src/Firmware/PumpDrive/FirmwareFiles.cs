/*
 * Plain holder for one resolved set of pump drive file names, filled by
 * FWFilesEntry.GetFirmwareFiles; fields it does not set stay null.
 */
namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
	public class FirmwareFiles
	{
    #region Properties

    public string Manufacturer;

		public string DriveFirmwareFile;
    public string DriveParameterFile;

		public string HMIFirmwareFile;
    public string HMIParameterFile;
    public string HMIUnitFile;
    public string HMIHelpFile;

		public string FieldbusFirmwareFile;
    public string FieldbusParameterFile;

    #endregion
	}
}
