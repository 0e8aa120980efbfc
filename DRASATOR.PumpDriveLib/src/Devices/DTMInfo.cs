/*
 * Builds a new pump drive DTM description on each read of PumpDriveDTM2. Name, version and date
 * come from the pump drive config, and the vendor comes from the shared config. It then adds
 * exactly one device type, which takes its version information from that description and lists one
 * language ID and one bus category.
 */
using DRASATOR.PumpDriveLib.Devices.Firmware.PumpDriveDTM;
using DRASATOR.DTMLib.Firmware;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.PumpDriveLib.Devices
{
    public class DTMInfo
    {
        #region Properties
        public static DTMInformation PumpDriveDTM2
        {
            get
            {
                DTMInformation myDTMInformation = new DTMInformation
                {
                    VersionInformation =
                    {
                        name = DTMLib.PumpDriveConfig.DTMName,
                        vendor = DTMLib.Config.Vendor,
                        version = DTMLib.PumpDriveConfig.Version,
                        Date = DTMLib.PumpDriveConfig.VersionDate
                    }
                };

                var myDtmDeviceType = new DTMDeviceType
                {
                    Info = DTMLib.PumpDriveConfig.DeviceTypeInfoText,
                    LanguageIDs = new[]
                    {
                        1131,
                    },
                    VersionInformation = myDTMInformation.VersionInformation.Copy(),
                    BusCategories = new[] { DTMLib.FDT.BusCategory(true) }
                };
                // This is assigned after both initializers because the device type reads
                // myDTMInformation.VersionInformation, so the description object has to exist
                // before the device type is built.
                myDTMInformation.DtmDeviceTypes = new[] { myDtmDeviceType };
                return myDTMInformation;
            }
        }
        #endregion
    }
}
