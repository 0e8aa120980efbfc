// Stands in for the devices: the device side of the Service/M protocol as the comm DTM's
// DrasatorServiceM commands frame it: DRASATOR Modbus with a device number after the sub code
//   0x41/0x42/0x44 [addr fc 01 dev idH idL ...]  read, write, execute (values not encrypted)
//   0x48 sub 2 [addr 48 02 dev fileH fileL last offset(4) len data..] -> [addr 48 02 dev fileH fileL nextOffset(4)]
//   0x48 sub 4 [addr 48 04 dev fileH fileL mode..]                    -> [addr 48 04 dev fileH fileL] (Firmware.cs)
// Identification objects (0x2B/0x0E read code 3) are answered in DrasatorModbus.Identification.
using System;
using System.Linq;

namespace DeviceSimulator
{
    static class ServiceM
    {
        const byte IllegalFunction = 1;

        public static byte[] Handle(DeviceTable t, byte[] f)
        {
            if (f[1] != 0x48) return DrasatorModbus.Handle(t, f, 4, false);
            int file = f[4] << 8 | f[5];
            var head = f.Take(6).ToList();
            if (f[2] == 4) return Firmware.AccessMode(t, f);
            if (f[2] != 2) return DeviceTable.ModbusException(f[0], f[1], IllegalFunction);
            int offset = f[7] << 24 | f[8] << 16 | f[9] << 8 | f[10], len = f[11];
            t.Files.TryGetValue(file, out var old);
            var data = new byte[Math.Max(old?.Length ?? 0, offset + len)];
            old?.CopyTo(data, 0);
            Array.Copy(f, 12, data, offset, len);
            t.Files[file] = data;
            int next = offset + len;
            Console.WriteLine("Service/M: file " + file + " bytes " + offset + ".." + next + (f[6] == 0 ? " (last)" : ""));
            head.AddRange(new[] { (byte)(next >> 24), (byte)(next >> 16), (byte)(next >> 8), (byte)next });
            return DeviceTable.WithModbusCrc(head);
        }
    }
}
