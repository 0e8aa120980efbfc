/*
 * Checks that Service/M executers encrypt a frame the same way when encryption is switched on
 * after construction as when they are built encrypted. FirstFrames builds the same command twice
 * on a fresh fake device, once with the constructor flag set and once without, sets
 * EncryptionActivated on both, executes, and returns the first frame each device recorded. Each
 * test then requires the two frames to match byte for byte.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer;
using Handlers.Tests;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using NUnit.Framework;

namespace CommDTM.Tests
{
    /// <summary>Service/M executers made before the ping switched encryption on.</summary>
    public class EncryptionSwitchTests
    {
        /// <summary>
        /// Lets one helper build either executer type from the device, the kernel and the
        /// constructor's encryption flag.
        /// </summary>
        delegate HighLevelExecuter MakeExecuter(FakeDevice device, DRASATOR.DTMLib.Engine.Kernel kernel, bool encryptionActivated);

        /// <summary>The first frame the command sends through an executer made encrypted, and through one switched to encrypted after construction.</summary>
        static byte[][] FirstFrames(MakeExecuter make, Func<Command> command)
        {
            var kernel = (DRASATOR.DTMLib.Engine.Kernel)new CommHost().Kernel;
            kernel.Channels.Add(new Ixmetia.DTMKit.Engine.Channel.Channel(kernel));   // the executers take their progress bar from channel 0
            var frames = new byte[2][];
            for (int i = 0; i < 2; i++)
            {
                // The reply function returns null for every frame; afterwards only the frames in
                // Sent are read.
                var device = new FakeDevice(f => null);
                // Pass 0 builds the executer encrypted from the start; pass 1 builds it
                // unencrypted and relies on the next line to switch it on.
                var executer = make(device, kernel, i == 0);
                executer.EncryptionActivated = true;
                executer.Execute(command(), FakeDevice.Settings);
                // Only the first frame written is compared; any later frames are ignored.
                frames[i] = device.Sent[0];
            }
            return frames;
        }

        [Test]
        public void RootMenuWriteIsEncryptedOnceEncryptionIsSwitchedOn()
        {
            var frames = FirstFrames((d, k, e) => new RootMenuExecuterDrasatorServiceM(d, k, KitLogger.GetErrorLogger(), e, null), () =>
            {
                // A write toward the device with two entries, so the frame carries a payload.
                var command = new RootMenu { DeviceAddress = 1, Direction = IORequest.ToDevice, InternalIdOfListDataObject = 0x1234 };
                command.Entries.Add(new RootMenu.RootMenuEntry { MenuIndex = 5 });
                command.Entries.Add(new RootMenu.RootMenuEntry { MenuIndex = 9 });
                return command;
            });

            Assert.That(frames[1], Is.EqualTo(frames[0]));
        }

        [Test]
        public void FunctionInputParameterIsEncryptedOnceEncryptionIsSwitchedOn()
        {
            var frames = FirstFrames((d, k, e) => new FunctionExecuterDrasatorServiceM(d, k, KitLogger.GetErrorLogger(), e, null), () =>
            {
                var command = new Function { DeviceAddress = 1, Func = new Parameter { DeviceAddress = 1, InternalId = 0x2000 } };
                command.InParameters.Add(new Parameter { DeviceAddress = 1, InternalId = 0x2001, Value = "Pump 12", ParameterDataType = ParameterDataType.String });
                return command;
            });

            Assert.That(frames[1], Is.EqualTo(frames[0]));
        }
    }
}
