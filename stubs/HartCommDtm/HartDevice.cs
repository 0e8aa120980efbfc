// Stands in for a HART field device behind the modem: its variables, loaded from a plain table
// (format in positioner.txt), and the HART universal and common-practice commands it implements,
// each as the variables its data bytes carry in order. A read command answers their bytes, a write
// command keeps the bytes it receives (for the rest of the run) and answers them back; any other
// command is answered with response code 64, command not implemented.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace HartCommDtm
{
    public class HartDevice
    {
        /// <summary>HART response codes (first status byte).</summary>
        public const byte Success = 0, TooFewDataBytes = 5, CommandNotImplemented = 64;

        /// <summary>A variable's place in command data: its name, byte count and encoding.</summary>
        class Field
        {
            public string Name;
            public int Length;
            public char Kind; // 'u' unsigned number, 'f' IEEE 754 float, 'p' packed ASCII, 'b' bytes
            public Field(string name, int length, char kind) { Name = name; Length = length; Kind = kind; }
        }

        static readonly Field[] TagDescriptorDate = { new Field("tag", 6, 'p'), new Field("descriptor", 12, 'p'), new Field("date", 3, 'b') };

        /// <summary>Read commands: 1 primary variable, 13 tag/descriptor/date, 48 additional device status.</summary>
        static readonly Dictionary<int, Field[]> Reads = new Dictionary<int, Field[]>
        {
            [1] = new[] { new Field("pvUnit", 1, 'u'), new Field("pv", 4, 'f') },
            [13] = TagDescriptorDate,
            [48] = new[] { new Field("deviceStatus", 6, 'b'), new Field("extendedStatus", 1, 'u'), new Field("operatingMode", 1, 'u'), new Field("standardizedStatus0", 1, 'u') },
        };

        /// <summary>Write commands: 18 tag/descriptor/date.</summary>
        static readonly Dictionary<int, Field[]> Writes = new Dictionary<int, Field[]> { [18] = TagDescriptorDate };

        readonly Dictionary<string, byte[]> mValues = new Dictionary<string, byte[]>();

        public int PollingAddress { get; private set; }

        public static HartDevice Load(string path) => Parse(File.ReadAllLines(path));

        public static HartDevice Parse(IEnumerable<string> lines)
        {
            var fields = Reads.Values.Concat(Writes.Values).SelectMany(f => f).GroupBy(f => f.Name).ToDictionary(g => g.Key, g => g.First());
            var device = new HartDevice();
            foreach (var raw in lines)
            {
                var line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                int space = line.IndexOfAny(new[] { ' ', '\t' });
                string name = space < 0 ? line : line.Substring(0, space), value = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (name == "address") device.PollingAddress = int.Parse(value, CultureInfo.InvariantCulture);
                else if (fields.TryGetValue(name, out var field)) device.mValues[name] = Encode(field, value);
                else throw new InvalidDataException("Unknown table line: " + raw);
            }
            var missing = fields.Keys.Where(n => !device.mValues.ContainsKey(n)).ToList();
            if (missing.Count > 0) throw new InvalidDataException("The table has no value for " + string.Join(", ", missing));
            return device;
        }

        /// <summary>Answers a command: its response code and data bytes.</summary>
        public byte[] Answer(int command, byte[] request, out byte responseCode)
        {
            responseCode = Success;
            if (Reads.TryGetValue(command, out var read))
                return read.SelectMany(f => mValues[f.Name]).ToArray();
            if (!Writes.TryGetValue(command, out var write))
            {
                responseCode = CommandNotImplemented;
                return new byte[0];
            }
            if (request.Length < write.Sum(f => f.Length))
            {
                responseCode = TooFewDataBytes;
                return new byte[0];
            }
            int at = 0;
            foreach (var f in write)
            {
                mValues[f.Name] = request.Skip(at).Take(f.Length).ToArray();
                at += f.Length;
            }
            return write.SelectMany(f => mValues[f.Name]).ToArray();
        }

        static byte[] Encode(Field f, string value)
        {
            var c = CultureInfo.InvariantCulture;
            switch (f.Kind)
            {
                case 'u':
                    ulong n = value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToUInt64(value.Substring(2), 16) : ulong.Parse(value, c);
                    return Enumerable.Range(0, f.Length).Select(i => (byte)(n >> (8 * (f.Length - 1 - i)))).ToArray();
                case 'f':
                    var b = BitConverter.GetBytes(float.Parse(value, c));
                    if (BitConverter.IsLittleEndian) Array.Reverse(b); // HART sends floats big-endian
                    return b;
                case 'p':
                    return PackAscii(value, f.Length);
                default:
                    var bytes = Enumerable.Range(0, value.Length / 2).Select(i => Convert.ToByte(value.Substring(2 * i, 2), 16)).ToArray();
                    if (bytes.Length != f.Length) throw new InvalidDataException($"{f.Name} needs {f.Length} bytes: {value}");
                    return bytes;
            }
        }

        /// <summary>HART packed ASCII: 4 characters (the low 6 bits of upper-case ASCII) in 3 bytes, padded with spaces.</summary>
        static byte[] PackAscii(string text, int length)
        {
            int chars = length * 4 / 3;
            if (text.Length > chars) throw new InvalidDataException($"'{text}' has more than {chars} characters");
            var s = Encoding.ASCII.GetBytes(text.ToUpperInvariant().PadRight(chars));
            var result = new byte[length];
            for (int i = 0; i < chars; i += 4)
            {
                int v = (s[i] & 0x3F) << 18 | (s[i + 1] & 0x3F) << 12 | (s[i + 2] & 0x3F) << 6 | (s[i + 3] & 0x3F);
                result[i / 4 * 3] = (byte)(v >> 16);
                result[i / 4 * 3 + 1] = (byte)(v >> 8);
                result[i / 4 * 3 + 2] = (byte)v;
            }
            return result;
        }
    }
}
