// Stands in for the devices: the device side of DRASATOR Modbus as the comm DTM's
// DrasatorModbus commands frame it (Modbus RTU, CRC low byte first):
//   0x41 read   [addr 41 01 idH idL]             -> [addr 41 01 idH idL type len value..]
//   0x42 write  [addr 42 01 idH idL type len v..] -> [addr 42 01 idH idL]
//   0x44 exec   [addr 44 01 idH idL stage]       -> [addr 44 01 idH idL]
//   0x2B/0x0E read code 4 (one identification object) -> [addr 2B 0E 04 83 00 00 01 obj len value..]
// Values travel encrypted as the code applies it: each byte XOR a 2-byte key from the CRC-16
// (poly 0xA001, init 0, bytes low first) of the device id (4 bytes little-endian) XOR that of the
// serial number, reversed, and XOR a 16-byte key made from the key bytes of the code's settings
// (all zero in the tree, as here).
using System.Linq;
using System.Text;

namespace DeviceSimulator
{
    static class DrasatorModbus
    {
        const byte UnknownParameterId = 6, IllegalDataAddress = 2;
        static readonly byte[] S = new byte[5], A = new byte[6], B = new byte[6];

        public static byte[] Crypt(DeviceTable t, byte[] value)
        {
            byte[] key1 = CrcBytes(System.BitConverter.GetBytes((uint)t.DeviceId));
            if (t.Serial.Length > 0)
            {
                var s = CrcBytes(Encoding.GetEncoding(28591).GetBytes(t.Serial));
                key1 = new[] { (byte)(key1[0] ^ s[0]), (byte)(key1[1] ^ s[1]) };
            }
            key1 = key1.Reverse().ToArray();
            var a = (byte[])A.Clone();
            a[0] = (byte)(a[0] - 10);
            byte[] key2 = S.Reverse().Concat(a).Concat(B.Skip(1)).ToArray();
            return value.Select((v, i) => (byte)(v ^ key1[i % 2] ^ key2[i % 16])).ToArray();
        }

        static byte[] CrcBytes(byte[] d)
        {
            ushort c = DeviceTable.Crc16(d, d.Length, 0);
            return new[] { (byte)c, (byte)(c >> 8) };
        }

        /// <summary>Frame without CRC; offset is 3, or 4 where a Service/M device number follows the sub code.</summary>
        public static byte[] Handle(DeviceTable t, byte[] f, int offset, bool encrypt)
        {
            byte addr = f[0], fc = f[1];
            uint id = (uint)(f[offset] << 8 | f[offset + 1]);
            var head = f.Take(offset + 2).ToArray();
            t.Params.TryGetValue(id, out var p);
            switch (fc)
            {
                case 0x41:
                    if (p == null || p.IsFunction) return DeviceTable.ModbusException(addr, fc, UnknownParameterId);
                    var v = p.GetBytes();
                    if (encrypt) v = Crypt(t, v);
                    return DeviceTable.WithModbusCrc(head.Concat(new[] { p.TypeCode, (byte)v.Length }).Concat(v));
                case 0x42:
                    if (p == null || p.IsFunction) return DeviceTable.ModbusException(addr, fc, UnknownParameterId);
                    var w = f.Skip(offset + 4).Take(f[offset + 3]).ToArray();
                    p.SetBytes(encrypt ? Crypt(t, w) : w);
                    return DeviceTable.WithModbusCrc(head);
                case 0x44:
                    if (p == null || !p.IsFunction) return DeviceTable.ModbusException(addr, fc, UnknownParameterId);
                    return DeviceTable.WithModbusCrc(head);
            }
            return null;
        }

        /// <summary>Read device identification (0x2B, MEI 0x0E): read code 4 gives one object, code 3 all objects from the given id on.</summary>
        public static byte[] Identification(DeviceTable t, byte[] f)
        {
            byte addr = f[0], readCode = f[3], first = f[4];
            var objects = t.Objects.Where(o => readCode == 4 ? o.Key == first : o.Key >= first).OrderBy(o => o.Key).ToList();
            if (objects.Count == 0) return DeviceTable.ModbusException(addr, f[1], IllegalDataAddress);
            var reply = new[] { addr, f[1], (byte)0x0E, readCode, (byte)0x83, (byte)0, (byte)0, (byte)objects.Count }.ToList();
            foreach (var o in objects)
            {
                var value = Encoding.UTF8.GetBytes(o.Value);
                reply.Add(o.Key);
                reply.Add((byte)value.Length);
                reply.AddRange(value);
            }
            return DeviceTable.WithModbusCrc(reply);
        }
    }
}
