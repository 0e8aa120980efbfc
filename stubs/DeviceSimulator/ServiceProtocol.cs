// Stands in for the devices: the device side of the ASCII service protocol as the comm DTM's
// StandardIOTransportHandler frames it ("$LLL;fc;data;" + 4 hex CRC digits + CRLF; "$0;" without
// CRC). Replies are "$LLL;" + body + CRC + one end byte, where LLL counts from the header to the
// end byte; the body is "fc;data;" for a command reply, "1;" for ACK, "2;code;" for NACK.
// The firmware download (fc 25) as the comm DTM's FirmwareJobFactoryPumpControl sends it: "25;85;0;0;" starts it,
// "25;165;address;length;" announces a binary block of that length which follows (with a CRC, high byte first, where
// the request has one), "25;170;0;0;" ends it: the blocks in address order (gaps 0xFF) are the device's new image
// (file 0, Firmware.cs); the device then restarts and does not answer the stop request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceSimulator
{
    static class ServiceProtocol
    {
        const int NackUnknownCommand = 1, NackCrc = 6, NackWriteFailed = 7, NackIdNotFound = 10;

        // The firmware download: the blocks received since its start (null outside one) and the block announced next.
        static SortedDictionary<long, byte[]> download;
        static long blockAddress;
        static int blockLength = -1;
        static Func<byte[], int, ushort> blockCrc;

        public static bool ExpectsBlock => blockLength >= 0;

        /// <summary>The binary block announced by "25;165;address;length;": kept when its length and CRC are right.</summary>
        public static byte[] Block(byte[] frame)
        {
            int n = blockLength, crcBytes = blockCrc == null ? 0 : 2;
            blockLength = -1;
            string body = "1;";
            if (frame.Length != n + crcBytes) body = "2;" + NackWriteFailed + ";";
            else if (blockCrc != null && blockCrc(frame, n) != (frame[n] << 8 | frame[n + 1])) body = "2;" + NackCrc + ";";
            else download[blockAddress] = frame.Take(n).ToArray();
            Console.WriteLine("service protocol: block of " + frame.Length + " bytes at " + blockAddress + " -> " + body);
            return Reply(body, blockCrc ?? Crcs[0]);
        }

        // CRC variants a request may carry; the reply uses the one the request used.
        static readonly Func<byte[], int, ushort>[] Crcs =
        {
            (d, n) => DeviceTable.Crc16(d, n, 0), (d, n) => DeviceTable.Crc16(d, n, 0xFFFF),
            (d, n) => DeviceTable.CrcCcitt(d, n, 0xFFFF), (d, n) => DeviceTable.CrcCcitt(d, n, 0),
        };

        public static byte[] Handle(DeviceTable t, byte[] frame)
        {
            string text = Encoding.UTF8.GetString(frame).TrimEnd('\r', '\n');
            int sep = text.IndexOf(';');
            if (sep < 0) return null;
            var crc = Crcs[0];
            string payload = text.Substring(sep + 1);
            if (int.Parse(text.Substring(1, sep - 1)) != 0)
            {
                var covered = Encoding.UTF8.GetBytes(text.Substring(0, text.Length - 4));
                ushort got = Convert.ToUInt16(text.Substring(text.Length - 4), 16);
                crc = Crcs.FirstOrDefault(c => c(covered, covered.Length) == got);
                if (crc == null) { Console.Error.WriteLine("service protocol: CRC not valid, ignored: " + text); return null; }
                payload = payload.Substring(0, payload.Length - 4);
            }
            var f = payload.Split(';');
            string body = f[0] == "25" ? Download(t, f, int.Parse(text.Substring(1, sep - 1)) == 0 ? null : crc) : Answer(t, int.Parse(f[0]), f);
            Console.WriteLine("service protocol: " + payload + " -> " + body);
            return body == null ? null : Reply(body, crc);
        }

        static byte[] Reply(string body, Func<byte[], int, ushort> crc)
        {
            string head = "$" + (4 + body.Length + 5).ToString().PadLeft(3, '0') + ";" + body;
            var headBytes = Encoding.UTF8.GetBytes(head);
            return Encoding.UTF8.GetBytes(head + crc(headBytes, headBytes.Length).ToString("X4") + "\r");
        }

        /// <summary>fc 25: start, announce a block, stop (no answer; the image is programmed).</summary>
        static string Download(DeviceTable t, string[] f, Func<byte[], int, ushort> crc)
        {
            switch (f[1])
            {
                case "85":
                    download = new SortedDictionary<long, byte[]>();
                    return "1;";
                case "165":
                    if (download == null || !long.TryParse(f[2], out long address) || !int.TryParse(f[3], out int length)) return "2;" + NackWriteFailed + ";";
                    (blockAddress, blockLength, blockCrc) = (address, length, crc);
                    return "1;";
                case "170":
                    if (download == null || download.Count == 0) return "2;" + NackWriteFailed + ";";
                    long start = download.Keys.First(), end = download.Max(b => b.Key + b.Value.Length);
                    var image = Enumerable.Repeat((byte)0xFF, (int)(end - start)).ToArray();
                    foreach (var b in download) b.Value.CopyTo(image, b.Key - start);
                    download = null;
                    Firmware.Program(t, 0, image);
                    return null;
                default: return "2;" + NackUnknownCommand + ";";
            }
        }

        static string Answer(DeviceTable t, int fc, string[] f)
        {
            const string Ack = "1;";
            string arg(int i) => f.Length > i ? f[i] : "";
            Param p = uint.TryParse(arg(1), out uint id) && t.Params.TryGetValue(id, out var q) ? q : null;
            string[] failure = t.Failures.FirstOrDefault(x => x[0] == arg(1));
            string Nack(int code) => "2;" + code + ";";
            string Reply(params object[] v) => fc + ";" + string.Join(";", v) + ";";
            switch (fc)
            {
                case 10: case 14: case 75: case 79: case 80: return Ack;        // poll, reset, acknowledge all/one, save
                case 15: return Reply(t.ProductId);
                case 16: return Reply(t.Svn);
                case 17: return Reply(t.DeviceId);
                case 61: return Reply(t.Serial);
                case 77: return Reply(t.Variant);
                case 74: case 306:                                                 // read by id, string read
                    return p == null || p.IsFunction ? Nack(NackIdNotFound) : Reply(p.Value);
                case 73:                                                           // write by id: "id;value;"
                    if (p == null || p.IsFunction) return Nack(NackIdNotFound);
                    p.Value = arg(2);
                    return Ack;
                case 72: case 78:                                                  // execute function, function stage
                    if (p == null || !p.IsFunction) return Nack(NackIdNotFound);
                    return fc == 72 && p.Value.Length > 0 ? Reply(p.Id, p.Value) : Ack;
                case 30: return Reply(t.Failures.Count);                          // failure log: number, entry i
                case 31: case 35:
                    if (!int.TryParse(arg(1), out int i) || i >= t.Failures.Count) return Nack(NackIdNotFound);
                    var e = t.Failures[i];
                    return fc == 31 ? Reply(e[0], e[5], e[6], e[7], e[8]) : Reply(e[0], e[2], e[3], e[4], e[5], e[6], e[7], e[8]);
                case 33:                                                           // active failures: count, ids
                    var active = t.Failures.Where(x => x[1] != "0").Select(x => x[0]).ToList();
                    return Reply(new object[] { active.Count }.Concat(active).ToArray());
                case 32: case 34:                                                  // state of an active failure
                    if (failure == null) return Nack(NackIdNotFound);
                    return fc == 32 ? Reply(failure[5], failure[6], failure[7], failure[8]) : Reply(failure.Skip(1).ToArray());
                default: return Nack(NackUnknownCommand);
            }
        }
    }
}
