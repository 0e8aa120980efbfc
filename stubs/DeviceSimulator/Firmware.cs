// Stands in for the devices: programming a file over Service/M as the comm DTM's firmware update
// sends it (0x48 sub 4 access mode 2 opens the file, sub 2 writes its bytes, access mode 0 closes it).
// A closed file is the device's new image: it is kept as image-<file>.bin in the current folder and,
// for a file the table names in an "image" line, the device then reports the version the image
// carries (its text up to the first NUL byte) in the listed parameters and identification objects. The service
// protocol's firmware download programs file 0 (ServiceProtocol.cs).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceSimulator
{
    static class Firmware
    {
        const byte Open = 2, Close = 0;

        /// <summary>[addr 48 04 dev fileH fileL mode] -> [addr 48 04 dev fileH fileL]</summary>
        public static byte[] AccessMode(DeviceTable t, byte[] f)
        {
            int file = f[4] << 8 | f[5];
            byte mode = f.Length > 6 ? f[6] : Close;
            if (mode == Open) t.Files[file] = new byte[0];
            else if (mode == Close && t.Files.TryGetValue(file, out var image)) Program(t, file, image);
            Console.WriteLine("Service/M: file " + file + " access mode " + mode);
            return DeviceTable.WithModbusCrc(f.Take(6));
        }

        public static void Program(DeviceTable t, int file, byte[] image)
        {
            File.WriteAllBytes("image-" + file + ".bin", image);
            if (!t.Images.TryGetValue(file, out var targets)) return;
            int end = Array.IndexOf(image, (byte)0);
            string version = Encoding.ASCII.GetString(image, 0, end < 0 ? image.Length : end);
            foreach (var target in targets)
            {
                if (target.StartsWith("obj", StringComparison.Ordinal)) t.Objects[Convert.ToByte(target.Substring(3), 16)] = version;
                else t.Params[ParseId(target)].Value = version;
            }
            Console.WriteLine("file " + file + " programmed, " + image.Length + " bytes, version " + version);
        }

        static uint ParseId(string s) =>
            s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToUInt32(s.Substring(2), 16) : uint.Parse(s, CultureInfo.InvariantCulture);
    }
}
