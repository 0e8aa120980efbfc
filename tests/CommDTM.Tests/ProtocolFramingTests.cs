using System.Linq;
using System.Text;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using Ixmetia.ProtocolContract;
using NUnit.Framework;

namespace CommDTM.Tests
{
    public class ProtocolFramingTests
    {
        // With no device keys set, the value key is all zero but for byte 5, which is 0 - 10 = 0xF6
        // (the key bytes in DeviceTypes/PumpMeter/Settings.cs are zero in the tree).
        private static byte[] Crypt(byte[] v) => v.Select((b, i) => (byte)(i % 16 == 5 ? b ^ 0xF6 : b)).ToArray();

        [Test]
        public void DrasatorModbusReadSendsTheIdAndDecryptsTheValue()
        {
            var value = Encoding.GetEncoding(28591).GetBytes("PumpControl");
            var device = new FakeDevice(f => FakeDevice.WithCrc(new byte[] { 0xF7, 0x41, 0x01, 0x12, 0x34, (byte)ParameterDataType.String, (byte)value.Length }.Concat(Crypt(value)).ToArray()));

            var response = new ReadSingleParameterDrasatorModbus(device, false).Execute(
                new ProtocolRequestFrame(247, null, 74, "4660;"), new RequestSettings(true, ParameterDataType.String, CRCEnum.Modbus), FakeDevice.Settings);

            Assert.That(device.Sent.Single(), Is.EqualTo(FakeDevice.WithCrc(0xF7, 0x41, 0x01, 0x12, 0x34)));
            Assert.That(response.Data, Is.EqualTo("PumpControl"));
        }

        [Test]
        public void DrasatorModbusWriteEncryptsTheValue()
        {
            var device = new FakeDevice(f => FakeDevice.WithCrc(0xF7, 0x42, 0x01, 0x12, 0x34));

            var response = new WriteSingleParameterDrasatorModbus(device, false).Execute(
                new ProtocolRequestFrame(247, null, 73, "4660;Station;"), new RequestSettings(true, ParameterDataType.String, CRCEnum.Modbus), FakeDevice.Settings);

            var expected = new byte[] { 0xF7, 0x42, 0x01, 0x12, 0x34, (byte)ParameterDataType.String, 7 }.Concat(Crypt(Encoding.ASCII.GetBytes("Station"))).ToArray();
            Assert.That(device.Sent.Single(), Is.EqualTo(FakeDevice.WithCrc(expected)));
            Assert.That(response.Error, Is.Null.Or.Empty);
        }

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
        public void ServiceMIdentificationCollectsTheObjects()
        {
            // One reply with three objects (Modbus 0x2B/0x0E, read code 3), as the device stand-in gives it.
            var device = new FakeDevice(f => FakeDevice.WithCrc(new byte[] { 0xF7, 0x2B, 0x0E, 0x03, 0x83, 0x00, 0x00, 0x03 }
                .Concat(Obj(0x80, "Service/M1")).Concat(Obj(0x81, "2A")).Concat(Obj(0x82, "1234567890\0")).ToArray()));

            var answer = new ReadDeviceIdentificationExtendedCommand(device, new StringBuilder()).ReadExtendedDeviceIdentification(FakeDevice.Settings);

            Assert.That(device.Sent.First(), Is.EqualTo(FakeDevice.WithCrc(0xF7, 0x2B, 0x0E, 0x03, 0x00)));
            Assert.That(answer.Succeeded && answer.ObjectsFound, Is.True);
            Assert.That(answer.GetDeviceIdentificationInfo(0x81), Is.EqualTo("2A"));
            Assert.That(answer.GetDeviceIdentificationInfo(0x82), Is.EqualTo("1234567890"));
        }

        private static byte[] Obj(byte id, string text) => new[] { id, (byte)text.Length }.Concat(Encoding.ASCII.GetBytes(text)).ToArray();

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
    }
}
