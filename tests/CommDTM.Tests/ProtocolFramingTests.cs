using System.Linq;
using System.Text;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using Ixmetia.ProtocolContract;
using NUnit.Framework;

namespace CommDTM.Tests
{
    public class ProtocolFramingTests
    {
        [Test]
        public void DrasatorModbusExceptionReplyBecomesANack()
        {
            // Exception 6 = unknown parameter id.
            var device = new FakeDevice(f => FakeDevice.WithCrc(0xF7, 0xC1, 0x06));

            var response = new ReadSingleParameterDrasatorModbus(device, false).Execute(
                new ProtocolRequestFrame(247, null, 74, "4660;"), new RequestSettings(true, ParameterDataType.UInt16, CRCEnum.Modbus), FakeDevice.Settings);

            Assert.That(response.NackErrorCode, Is.Not.EqualTo(NACKErrorCode.NO_NACK));
            Assert.That(response.Data, Is.Null.Or.Empty);
        }

        [Test]
        public void RegisterReadUsesFunction3AndReadsBigEndian()
        {
            var device = new FakeDevice(f => FakeDevice.WithCrc(0x11, 0x03, 0x04, 0x00, 0x01, 0xE2, 0x40));

            var response = new RegisterModbusSubCommand(device, new StringBuilder()).ReadHoldingRegisterValue(
                new RequestSettings(true, ParameterDataType.UInt32, CRCEnum.Modbus), FakeDevice.Settings, 0x11, 0x0100);

            Assert.That(device.Sent.Single(), Is.EqualTo(FakeDevice.WithCrc(0x11, 0x03, 0x01, 0x00, 0x00, 0x02)));
            Assert.That(RegisterModbusSubCommand.GetValueStringOfParameter(response.ResponseDataBody, ParameterDataType.UInt32), Is.EqualTo("123456"));
        }

        [Test]
        public void RegisterWriteUsesFunction16()
        {
            var device = new FakeDevice(f => FakeDevice.WithCrc(0x11, 0x10, 0x01, 0x00, 0x00, 0x02));

            var response = new RegisterModbusSubCommand(device, new StringBuilder()).WriteMultipleRegisters(
                new RequestSettings(true, ParameterDataType.UInt32, CRCEnum.Modbus), FakeDevice.Settings, 0x11, 0x0100, "123456");

            Assert.That(device.Sent.Single(), Is.EqualTo(FakeDevice.WithCrc(0x11, 0x10, 0x01, 0x00, 0x00, 0x02, 0x04, 0x00, 0x01, 0xE2, 0x40)));
            Assert.That(response.IsError, Is.False);
        }

        [Test]
        public void ABadCrcIsAnError()
        {
            var reply = FakeDevice.WithCrc(0x11, 0x03, 0x02, 0x00, 0x05);
            reply[reply.Length - 1] ^= 0xFF;
            var device = new FakeDevice(f => reply);

            var response = new RegisterModbusSubCommand(device, new StringBuilder()).ReadHoldingRegisterValue(
                new RequestSettings(true, ParameterDataType.UInt16, CRCEnum.Modbus), FakeDevice.Settings, 0x11, 0x0100);

            Assert.That(response.IsError, Is.True);
        }

        [Test]
        public void ActiveFailuresInTheNewFormatWithATrailingSeparatorAreAllRead()
        {
            var failures = DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.ActiveFailuresInitializer.InitActiveFailures("2;7;9;");

            Assert.That(failures.Select(f => f.Id), Is.EqualTo(new[] { 7, 9 }));
        }
    }
}
