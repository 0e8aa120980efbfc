// Stands in for the devices' clock and message memory, as the comm DTM's Service/M service commands
// reach them (function codes 0x64/0x65; the frame head [addr fc sub dev] is echoed):
//   0x65 sub 3/4 [.. index(2)]   -> [.. more next(2) count, count * 28-byte messages]  pending / all messages
//   0x64 sub 7   [.. id(2)]      -> [.. id(2)]        acknowledge one message
//   0x64 sub 9/10                -> [..]              acknowledge all / delete the cleared (historical) ones
//   0x64 sub 11                  -> [.. seconds(4)]   read the clock
//   0x64 sub 12  [.. seconds(4)] -> [..]              set the clock
// The messages are the table's failure lines (status 0 cleared, 1 occurred, 2 acknowledged); a message: id(2) type status, occurred/acknowledged/cleared hours,
// the three times, each 4 bytes, little-endian. Times are Unix seconds. The clock runs with this
// machine's; a written time is kept (as its distance to this machine's clock), as are acknowledgements.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DeviceSimulator
{
    static class ServiceMServices
    {
        const byte IllegalFunction = 1, PageSize = 8;
        static readonly byte[] ServiceMStatus = { 1, 2, 3 };
        static long offset;

        static uint Now => (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + offset);

        public static byte[] Handle(DeviceTable t, byte[] f)
        {
            // A device of another protocol (no Service/M protocol version, object 0x80) answers as before.
            if (!t.Objects.TryGetValue(0x80, out var protocol) || !protocol.StartsWith("Service/M")) return ReelModbus.Handle(t, f);
            var head = f.Take(4).ToList();
            switch (f[1] << 8 | f[2])
            {
                case 0x6503: case 0x6504:
                    var all = f[2] == 3 ? t.Failures.Where(x => x[1] != "0").ToList() : t.Failures;
                    int index = f[4] << 8 | f[5], next = Math.Min(all.Count, index + PageSize);
                    head.AddRange(new[] { (byte)(next < all.Count ? 1 : 0), (byte)(next >> 8), (byte)next, (byte)(next - index) });
                    foreach (var x in all.Skip(index).Take(next - index))
                    {
                        head.AddRange(BitConverter.GetBytes(ushort.Parse(x[0])));
                        head.AddRange(new byte[] { 0, ServiceMStatus[int.Parse(x[1])] });
                        foreach (var v in x.Skip(2).Take(6)) head.AddRange(BitConverter.GetBytes((uint)double.Parse(v, CultureInfo.InvariantCulture)));
                    }
                    return DeviceTable.WithModbusCrc(head);
                case 0x6407: case 0x6409:
                    foreach (var x in t.Failures.Where(x => x[1] == "1" && (f[2] == 9 || x[0] == (f[4] << 8 | f[5]).ToString())))
                    {
                        x[1] = "2";
                        x[6] = Now.ToString();
                    }
                    return DeviceTable.WithModbusCrc(f.Take(f[2] == 7 ? 6 : 4));
                case 0x640A:
                    t.Failures.RemoveAll(x => x[1] == "0");
                    return DeviceTable.WithModbusCrc(head);
                case 0x640B:
                    head.AddRange(BitConverter.GetBytes(Now));
                    return DeviceTable.WithModbusCrc(head);
                case 0x640C:
                    offset += BitConverter.ToUInt32(f, 4) - (long)Now;
                    Console.WriteLine("Clock: set to " + DateTimeOffset.FromUnixTimeSeconds(Now).UtcDateTime.ToString("u"));
                    return DeviceTable.WithModbusCrc(head);
                default:
                    return DeviceTable.ModbusException(f[0], f[1], IllegalFunction);
            }
        }
    }
}
