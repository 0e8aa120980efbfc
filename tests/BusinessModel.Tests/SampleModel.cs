/*
 * Builds the shared fixtures for these tests: a Moq kernel with factory rights and a set
 * communication state, and a ParameterManager loaded with SampleDeviceDescription.xml for one
 * device. Pass Manager a kernel such as Kernel().Object, because both the parser and the manager
 * are built from it and the parser's logger is read from kernel.Logging.
 */
using System.Collections.Generic;
using System.IO;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription.Parser;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote;
using Moq;
using NUnit.Framework;
using DTMState = Ixmetia.DTMKit.FDT.DTMState;

namespace BusinessModel.Tests
{
    /// <summary>The kernel mock and the sample description's parameter model (also linked into DeviceControlsLib.Tests).</summary>
    static class SampleModel
    {
        /// <summary>
        /// This path is resolved against NUnit's test directory the first time the class is used,
        /// so the XML file must be copied next to the test assembly.
        /// </summary>
        private static readonly string SamplePath = Path.Combine(TestContext.CurrentContext.TestDirectory, "SampleDeviceDescription.xml");

        /// <summary>A kernel with factory rights, its communication set.</summary>
        public static Mock<IKernel> Kernel()
        {
            // With DefaultValue.Mock, a member that has no setup returns a Moq mock where its type
            // allows one, not null.
            var kernel = new Mock<IKernel> { DefaultValue = DefaultValue.Mock };
            kernel.Setup(k => k.GetCurrentDongleUserRights()).Returns(AccessRights.Factory);
            kernel.Setup(k => k.InitialUserAccessRights).Returns(AccessRights.Factory);
            kernel.Setup(k => k.Localization).Returns(NullLocalizationManager.Instance);
            kernel.Setup(k => k.State).Returns(DTMState.CommunicationSet);
            kernel.Setup(k => k.ParameterSettings).Returns(new ParameterSettings(0, 0, false, true, true));
            return kernel;
        }

        /// <summary>A parameter manager with the sample description loaded for one device.</summary>
        public static ParameterManager Manager(IKernel kernel, out DeviceInstance device)
        {
            var parser = new DeviceDescriptionXmlParser(kernel, kernel.Logging);
            var manager = new ParameterManager(kernel, parser);
            device = new DeviceInstance(true, true) { DeviceAddress = 1, SerialNumber = "42" };
            manager.LoadDeviceDescription(parser.LoadDeviceDescriptionFromXmlFile(SamplePath), new List<DeviceInstance> { device }, "1.0");
            return manager;
        }
    }
}
