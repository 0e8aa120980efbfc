/*
 * Supplies a comm DTM object whose MakeKernel builds a KernelCommDtm with one device type, a
 * single sub device at address 0 and the comm DTM's own Parameters set. Handler tests get a ready
 * kernel from new CommHost().Kernel.
 */
using System;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace Handlers.Tests
{
    /// <summary>A comm DTM whose kernel holds the comm DTM's parameter set (shared with CommDTM.Tests).</summary>
    internal class CommHost : Ixmetia.DTMKit.DTMBO
    {
        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            var localization = new LocalizationManager();
            var info = new DTMInformation { DtmDeviceTypes = new[] { new DTMDeviceType() } };
            var device = new DRASATORDevice(DeviceFamily.LevelControl, new[]
            {
                new DRASATORSubDevice("comm-dtm", "Service-Interface", (DeviceTypesId)(-1), new DeviceAddress(0), 0, null, true)
            });
            // The parameter set receives this object and the same localization manager that is
            // passed to the kernel.
            var config = new KernelConfiguration
            {
                DeviceType = info.DtmDeviceTypes[0],
                Parameters = new DRASATOR.CommDTM.DTM.Parameters(this, localization)
            };
            return new KernelCommDtm(this, config, info, device, false, localization);
        }

        protected override Guid MyGuid() => Guid.Empty;
    }
}
