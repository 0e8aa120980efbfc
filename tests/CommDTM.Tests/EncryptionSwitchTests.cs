using System.Collections.Generic;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer;
using Handlers.Tests;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using NUnit.Framework;

namespace CommDTM.Tests
{
    public class EncryptionSwitchTests
    {
        /// <summary>The first frame a root menu write of ids 5 and 9 sends through the given executer.</summary>
        static byte[] RootMenuWriteFrame(System.Func<FakeDevice, RootMenuExecuterDrasatorServiceM> executer)
        {
            var device = new FakeDevice(f => null);
            var command = new RootMenu { DeviceAddress = 1, Direction = IORequest.ToDevice, InternalIdOfListDataObject = 0x1234 };
            command.Entries.AddRange(new[] { new RootMenu.RootMenuEntry { MenuIndex = 5 }, new RootMenu.RootMenuEntry { MenuIndex = 9 } });
            executer(device).Execute(command, FakeDevice.Settings);
            return device.Sent[0];
        }

        [Test]
        public void ServiceMRootMenuWriteIsEncryptedOnceEncryptionIsSwitchedOnAfterConstruction()
        {
            var kernel = (DRASATOR.DTMLib.Engine.Kernel)new CommHost().Kernel;
            kernel.Channels.Add(new Ixmetia.DTMKit.Engine.Channel.Channel(kernel));   // the executers take their progress bar from channel 0
            var encryptedFromTheStart = RootMenuWriteFrame(d => new RootMenuExecuterDrasatorServiceM(d, kernel, KitLogger.GetErrorLogger(), true, null));
            var switchedOnLater = RootMenuWriteFrame(d =>
            {
                var executer = new RootMenuExecuterDrasatorServiceM(d, kernel, KitLogger.GetErrorLogger(), false, null);
                executer.EncryptionActivated = true;
                return executer;
            });

            Assert.That(switchedOnLater, Is.EqualTo(encryptedFromTheStart));
        }
    }
}
