/*
 * Checks that writing a device value through RemoteParameterManager for the device at address 2
 * hands the online download a data set bound to that sub-device and holding the new value. A
 * parameter manager is loaded from the sample description with two device instances. A mocked
 * IOnlineManager records what Download receives and then returns false, so the setter throws and
 * the test can inspect what was sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Parser;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Remoting;
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using Moq;
using NUnit.Framework;
using DTMState = Ixmetia.DTMKit.FDT.DTMState;

namespace DTMLib.Tests
{
    public class RemoteParameterTests
    {
        [Test]
        public void DeviceValueOfASubDeviceIsDownloadedFromThatDevice()
        {
            var kernel = BusinessModel.Tests.SampleModel.Kernel();
            // The mocked kernel reports Online, the state under which a written device value goes
            // to the online manager's download.
            kernel.Setup(k => k.State).Returns(DTMState.Online);
            var parser = new DeviceDescriptionXmlParser(kernel.Object, kernel.Object.Logging);
            var manager = new ParameterManager(kernel.Object, parser);
            // Kept in a variable so the assertion below can check identity with SameAs rather than
            // equal field values.
            var subDevice = new DeviceInstance(false, false) { DeviceAddress = 2, SerialNumber = "43" };
            manager.LoadDeviceDescription(parser.LoadDeviceDescriptionFromXmlFile(Path.Combine(TestContext.CurrentContext.TestDirectory, "SampleDeviceDescription.xml")),
                new List<DeviceInstance> { new DeviceInstance(true, true) { DeviceAddress = 1, SerialNumber = "42" }, subDevice }, "1.0");
            var speed = manager.GetParameter("P_Speed");
            IParameterDataSet sent = null;
            string sentValue = null;
            var online = new Mock<IOnlineManager>();
            // The download is not started, so the setter returns at once.
            online.Setup(o => o.Download(It.IsAny<IEnumerable<DataObjectDescriptor>>(), It.IsAny<IParameterDataSet>(), It.IsAny<ProgressDisplay>(), It.IsAny<IEnumerable<Action<Command, IParameterDataSet>>>()))
                .Callback((IEnumerable<DataObjectDescriptor> d, IParameterDataSet dataSet, ProgressDisplay p, IEnumerable<Action<Command, IParameterDataSet>> c) => { sent = dataSet; sentValue = dataSet.GetDisplayValue(speed); })
                .Returns(false);
            var parameters = new RemoteParameterManager(kernel.Object, online.Object, manager, manager.ParameterLogicFactory, new Mock<IDocumentation>().Object);

            // Address 2 selects subDevice; address 1 would select the first instance, serial "42".
            var parameter = parameters.GetParameter(2, speed.DataObject.InternalId);
            Assert.Throws<DownloadFailedException>(() => parameter.DeviceValue = "2000");

            // The data set must belong to the sub-device, not to the first instance at address 1.
            Assert.That(sent.DeviceInstance, Is.SameAs(subDevice));
            Assert.That(sentValue, Is.EqualTo("2000"));
        }
    }
}
