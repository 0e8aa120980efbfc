using System;
using DRASATOR.PumpDriveLib.Devices;
using Ixmetia.DTMKit.Engine;

namespace PumpDrive.Tests
{
    /// <summary>
    /// A pump drive DTM whose kernel gets the pump drive parameters and device set; the kit makes
    /// the other handlers.
    /// </summary>
    internal class PumpDriveHost : Ixmetia.DTMKit.DTMBO
    {
        protected override Kernel MakeKernel()
        {
            var info = DTMInfo.PumpDriveDTM2;
            var localization = new Ixmetia.Common.Localization.LocalizationManager();
            var config = new KernelConfiguration
            {
                DeviceType = info.DtmDeviceTypes[0],
                Parameters = new DRASATOR.PumpDriveLib.DTMHandler.Parameters(this, localization)
            };
            return new DRASATOR.PumpDriveLib.Engine.Kernel(this, config, info, Devices.CreatePumpDriveDRASATORDevice(), false, localization);
        }

        protected override Guid MyGuid() => Guid.Empty;
    }
}
