using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.IDTMLib.Firmware
{
    /// <summary>
    /// Extends the firmware updater interface with new functions.
    /// </summary>
    public interface IFirmwareUpdater2 : IFirmwareUpdater
    {
        /// <summary>
        /// Retrieves the Firmware version information from the firmware.xml file. The attributes are: Version, Variant, BUI_M, BUI_S, UUI, Compatible
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="version">The firmware version</param>
        /// <returns>The xml string with the version information</returns>
        string GetFirmwareXML(int deviceId, string version);

        /// <summary>
        /// Get the DDF name (driver file of the feature DTM).
        /// Convention: <PKZ>_VZXXXX>00/60Hz_PLX>XKW.ddf
        /// XXXX = Capacity * 100 (divided by 4 for Variable speed drives)
        /// X = Current * 100
        /// Y = Rotationsspeed [U/min]
        /// Z = Cospi * 100
        /// </summary>
        /// <param name="version">The firmware version</param>
        /// <param name="capacity">The capacity in kW (W in feature DTM)</param>
        /// <param name="cospi">The cos(phi) in (Cosphi in feature DTM)</param>
        /// <param name="current">The current in A (A in feature DTM)</param>
        /// <param name="rotationSpeed">The rotation speed in U/min (Rotationsspeed in feature DTM)</param>
        string GetPumpDriveDDFName(string version, double capacity, double cospi, double current, int rotationSpeed);
    }
}
