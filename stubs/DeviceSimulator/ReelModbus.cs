// Stands in for the devices: the device side of the Reel Modbus of the PumpDrive (standard Modbus
// RTU as the comm DTM's DeviceIOHandlerReel frames it) on the table's register map:
//   FC03 [addr 03 startH startL qtyH qtyL]          -> [addr 03 2*qty words..]
//   FC16 [addr 10 startH startL qtyH qtyL n data..]  -> [addr 10 startH startL qtyH qtyL] (words kept)
//   FC05 [addr 05 coilH coilL valH valL]             -> the request echoed
//   FC69 [addr 45 00 07 type offset(4, high first) countH countL] -> the request echoed, then
//        count bytes of the table's file of that type (the parameter binary) from offset
using System;
using System.Linq;

namespace DeviceSimulator
{
    static class ReelModbus
    {
        const byte IllegalFunction = 1, IllegalDataAddress = 2;

        public static byte[] Handle(DeviceTable t, byte[] f)
        {
            byte addr = f[0], fc = f[1];
            if (fc != 3 && fc != 16 && fc != 5 && fc != 69 || f.Length < 6) return DeviceTable.ModbusException(addr, fc, IllegalFunction);
            int start = f[2] << 8 | f[3], qty = f[4] << 8 | f[5];
            switch (fc)
            {
                case 3:
                    var registers = t.RegistersOf(addr, start);
                    if (!registers.ContainsKey(start)) return DeviceTable.ModbusException(addr, fc, IllegalDataAddress);
                    var reply = new[] { addr, fc, (byte)(2 * qty) }.ToList();
                    for (int r = start; r < start + qty; r++)
                    {
                        registers.TryGetValue(r, out ushort w);
                        reply.Add((byte)(w >> 8));
                        reply.Add((byte)w);
                    }
                    return DeviceTable.WithModbusCrc(reply);
                case 16:
                    var data = f.Skip(7).Take(f[6]).ToArray();
                    for (int i = 0; i + 1 < data.Length; i += 2) t.RegistersOf(addr, start)[start + i / 2] = (ushort)(data[i] << 8 | data[i + 1]);
                    return DeviceTable.WithModbusCrc(f.Take(6));
                case 5:
                    return DeviceTable.WithModbusCrc(f);
                case 69:
                    if (!t.Files.TryGetValue(f[4], out var file)) return DeviceTable.ModbusException(addr, fc, IllegalDataAddress);
                    int offset = f[5] << 24 | f[6] << 16 | f[7] << 8 | f[8], count = f[9] << 8 | f[10];
                    count = Math.Max(0, Math.Min(count, file.Length - offset));
                    return DeviceTable.WithModbusCrc(f.Concat(file.Skip(offset).Take(count)));
            }
            return null;
        }
    }
}
