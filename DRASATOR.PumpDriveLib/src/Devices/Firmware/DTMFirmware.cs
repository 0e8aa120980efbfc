namespace DRASATOR.PumpDriveLib.Devices.Firmware
{
    /// <summary>
    /// Derives from <see cref="DRASATOR.DTMLib.Firmware.DTMFirmware"/>.
    /// Provides an object with information about the sub devices firmware.
    /// </summary>
    public class DTMFirmware : DTMLib.Firmware.DTMFirmware
    {
        /// <summary>
        /// Name of the firmware file.
        /// </summary>
        public string FirmwareFile;
        /// <summary>
        /// The files extension.
        /// </summary>
        public string FWExtension;
        /// <summary>
        /// Name of the help file.
        /// </summary>
        public string HelpFile;
        /// <summary>
        /// Name of the parameter file.
        /// </summary>
        public string ParameterFile;
        /// <summary>
        /// Name of the unit file.
        /// </summary>
        public string UnitFile;
        /// <summary>
        /// Firmware 1 address range.
        /// </summary>
        public AddressRange FW1;
        /// <summary>
        /// Firmware 2 address range.
        /// </summary>
        public AddressRange FW2;
        /// <summary>
        /// HasUnit.
        /// </summary>
        public bool HasUnit;
        /// <summary>
        /// HasHelp.
        /// </summary>
        public bool HasHelp;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DTMFirmware()
        {
            // Both ranges start as 0 to 0 in register addressing until a derived class sets them.
            FW1 = new AddressRange();
            FW2 = new AddressRange();
        }
    }
}
