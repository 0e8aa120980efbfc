using System.Text;
using DRASATOR.DTMLib.Parameter;
using NUnit.Framework;

namespace DTMLib.Tests
{
    public class IOFrameTests
    {
        [Test]
        public void PacksAReadHoldingRegistersRequestWithModbusCrc()
        {
            // Address 1, FC 03, register 0, 10 registers: the standard Modbus RTU example.
            var frame = new byte[8];
            frame[0] = 1;
            frame[1] = 3;
            int pos = 2;
            IOFrame.Add(frame, ref pos, 0);
            IOFrame.Add(frame, ref pos, 10);
            IOFrame.CRC(frame, ref pos);

            // The CRC follows the six data bytes low byte first, which is how Modbus RTU sends it.
            Assert.That(frame, Is.EqualTo(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0xC5, 0xCD }));
            Assert.That(pos, Is.EqualTo(8));
            Assert.That(IOFrame.CalculateCRC(new byte[] { 1, 3, 0, 0, 0, 10 }), Is.EqualTo(new byte[] { 0xC5, 0xCD }));
        }

        [Test]
        public void ServiceProtocolCrcIsCrc16Arc()
        {
            var data = Encoding.ASCII.GetBytes("123456789");
            // "123456789" is the usual CRC check input, and 0xBB3D is the CRC-16/ARC check value
            // for it.
            Assert.That(IOFrame.CRC_ServiceProtocol(data, (ushort)data.Length), Is.EqualTo(0xBB3D));
            // Only the given length counts.
            Assert.That(IOFrame.CRC_ServiceProtocol(data, 0), Is.EqualTo(0));
        }

        [Test]
        public void RegisterValuesGoLowWordFirstAndFileValuesHighByteFirst()
        {
            var frame = new byte[8];
            int pos = 0;
            // AddValue writes the low 16-bit word first, each word high byte first: 0x12345678
            // becomes 56 78 12 34.
            IOFrame.AddValue(frame, ref pos, 0x12345678u);
            // AddValueHighLow writes plain big-endian: 0x12345678 becomes 12 34 56 78.
            IOFrame.AddValueHighLow(frame, ref pos, 0x12345678u);

            Assert.That(frame, Is.EqualTo(new byte[] { 0x56, 0x78, 0x12, 0x34, 0x12, 0x34, 0x56, 0x78 }));
            Assert.That(IOFrame.GetValue(frame, 0), Is.EqualTo(0x12345678u));
            Assert.That(IOFrame.SwapWords(new byte[] { 0x56, 0x78, 0x12, 0x34 }), Is.EqualTo(0x12345678u));
            Assert.That(IOFrame.GetValueBINFILE(frame, 4), Is.EqualTo(0x12345678u));
            Assert.That(IOFrame.Get(frame, 4), Is.EqualTo(0x1234));
            // Both the register 0x4E2 and the count 2 go high byte first.
            Assert.That(IOFrame.GetByteArrayForRegister(0x4E2, 2), Is.EqualTo(new byte[] { 0x04, 0xE2, 0x00, 0x02 }));
        }

        [Test]
        public void GetStringStopsAtTheFirstZeroByte()
        {
            var data = new byte[] { 0x41, (byte)'b', (byte)'a', (byte)'r', 0, (byte)'x', 0x42 };
            Assert.That(IOFrame.GetString(data, 1, 5), Is.EqualTo("bar"));
            // With no zero byte inside the length, the read stops at the length.
            Assert.That(IOFrame.GetString(data, 0, 2), Is.EqualTo("Ab"));
        }
    }
}
