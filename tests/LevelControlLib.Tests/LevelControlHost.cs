/*
 * Supplies a DTM object whose MakeKernel builds the level control kernel with one device type and
 * a single sub device at address 247. That is the address CommandCreatorTests passes when it
 * creates a command.
 */
using System;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace LevelControlLib.Tests
{
    /// <summary>
    /// A DTM whose kernel is the level control kernel with one sub device at address 247.
    /// </summary>
    internal class LevelControlHost : Ixmetia.DTMKit.DTMBO
    {
        protected override Kernel MakeKernel()
        {
            var info = new DTMInformation { DtmDeviceTypes = new[] { new DTMDeviceType() } };
            var device = new DRASATORDevice(DeviceFamily.LevelControl, new[]
            {
                new DRASATORSubDevice("LevelControl", "LevelControl", DeviceTypesId.LevelControlDrive, new DeviceAddress(247), 0, null, true)
            });
            // Unlike the other hosts, the configuration sets no Parameters.
            var config = new KernelConfiguration { DeviceType = info.DtmDeviceTypes[0] };
            return new DRASATOR.LevelControlLib.Engine.Kernel(this, config, info, device, false, new Ixmetia.Common.Localization.LocalizationManager());
        }

        protected override Guid MyGuid() => Guid.Empty;
    }
}
