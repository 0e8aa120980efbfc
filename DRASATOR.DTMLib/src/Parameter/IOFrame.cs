using System;
using System.Text;
using Ixmetia.DTMKit.Drivers.RS232;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Packs and reads the bytes of device frames and parameter binaries: 16-bit values high byte
    /// first, 32-bit register values low word first (each word high byte first), 32-bit binary
    /// file values high byte first; Modbus RTU CRC low byte first, service protocol CRC-16/ARC.
    /// </summary>
    public static class IOFrame
    {
        public static void Add(byte[] frame, ref int pos, ushort value)
        {
            frame[pos++] = (byte)(value >> 8);
            frame[pos++] = (byte)value;
        }

        public static void AddValue(byte[] frame, ref int pos, ushort value) => Add(frame, ref pos, value);

        public static void AddValue(byte[] frame, ref int pos, uint value)
        {
            Add(frame, ref pos, (ushort)value);
            Add(frame, ref pos, (ushort)(value >> 16));
        }

        public static void AddValueHighLow(byte[] frame, ref int pos, uint value)
        {
            Add(frame, ref pos, (ushort)(value >> 16));
            Add(frame, ref pos, (ushort)value);
        }

        public static byte[] ToBytes(ushort value) => new[] { (byte)(value >> 8), (byte)value };

        public static byte[] GetByteArrayForRegister(ushort register, int count)
        {
            var frame = new byte[4];
            int pos = 0;
            Add(frame, ref pos, register);
            Add(frame, ref pos, (ushort)count);
            return frame;
        }

        public static ushort Get(byte[] data, int pos) => (ushort)(data[pos] << 8 | data[pos + 1]);

        public static ushort GetHighLow(byte[] data, int pos) => Get(data, pos);

        public static uint GetValue(byte[] data, int pos) => Get(data, pos) | (uint)Get(data, pos + 2) << 16;

        public static uint GetValueBINFILE(byte[] data, int pos) => (uint)Get(data, pos) << 16 | Get(data, pos + 2);

        /// <summary>The 32-bit value of a register reply (words swapped); a single word as it stands.</summary>
        public static uint SwapWords(byte[] data) => data.Length < 4 ? Get(data, 0) : GetValue(data, 0);

        /// <summary>Text of length bytes from pos, up to the first zero byte.</summary>
        public static string GetString(byte[] data, int pos, int length)
        {
            int end = pos;
            while (end < pos + length && end < data.Length && data[end] != 0) end++;
            return Encoding.GetEncoding(28591).GetString(data, pos, end - pos);
        }

        // Table driven tools of the RS232 driver; after Init they are only read, so they are shared.
        static readonly CRCTool ModbusCrc = CreateCrcTool(CRCTool.CRCCode.Modbus);
        static readonly CRCTool ArcCrc = CreateCrcTool(CRCTool.CRCCode.CRC16);

        static CRCTool CreateCrcTool(CRCTool.CRCCode code)
        {
            var tool = new CRCTool();
            tool.Init(code);
            return tool;
        }

        /// <summary>The first length bytes of data (data itself when that is all of it).</summary>
        static byte[] Head(byte[] data, int length)
        {
            if (length == data.Length) return data;
            var head = new byte[length];
            Array.Copy(data, head, length);
            return head;
        }

        /// <summary>Modbus RTU CRC of the data, low byte first.</summary>
        public static byte[] CalculateCRC(byte[] data)
        {
            return ModbusCrc.CalculateCRCFast(data);
        }

        /// <summary>Appends the Modbus RTU CRC of the first pos bytes at pos.</summary>
        public static void CRC(byte[] frame, ref int pos)
        {
            byte[] crc = ModbusCrc.CalculateCRCFast(Head(frame, pos));
            frame[pos++] = crc[0];
            frame[pos++] = crc[1];
        }

        /// <summary>CRC-16/ARC (polynomial 0xA001 reflected, start 0) of the service protocol.</summary>
        public static ushort CRC_ServiceProtocol(byte[] data, ushort length) => (ushort)ArcCrc.crctablefast(Head(data, length));
    }
}
