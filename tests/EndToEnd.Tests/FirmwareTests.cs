using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>
    /// The comm DTM's firmware update on the device stand-in, as a user runs it after the plug-in's scan: the
    /// Service/M view (1004 picks 1003).
    /// </summary>
    public partial class FrameTests
    {
        static string Mhx => Path.Combine(Repo, "022_DRASATORPD20E/src/Firmware/PD20E.mhx");

        /// <summary>The bytes of an S-record file's data records, from its lowest address on.</summary>
        static byte[] SRecordData(string file)
        {
            var image = new SortedDictionary<int, byte>();
            foreach (var line in File.ReadAllLines(file).Where(l => l.StartsWith("S1")))
            {
                var b = Enumerable.Range(0, (line.Length - 2) / 2).Select(i => byte.Parse(line.Substring(2 + 2 * i, 2), NumberStyles.HexNumber)).ToArray();
                int address = b[1] << 8 | b[2];
                for (int i = 3; i < b.Length - 1; i++) image[address + i - 3] = b[i];
            }
            return image.Values.ToArray();
        }

        /// <summary>
        /// 1004 opens the Service/M view for the PD20E (its DTM disconnected first); Start programs the package's
        /// firmware file; the stand-in keeps the S-record's data and reports its version, which the code reads back.
        /// </summary>
        [Test]
        public void ServiceMUpdateProgramsThePackagesFirmware()
        {
            string output = DeviceSession("022_DRASATORPD20E", "pd20e.txt", "answer buttonYes", "invoke DRASATOR_Communication_DTM_1 1004", "wait 8000",
                "click Start", "wait 12000");

            StringAssert.Contains("DRASATOR.CommDTM-FirmwareUpdateServiceMOCX Init", output);
            StringAssert.Contains("click Start: True", output);
            StringAssert.DoesNotContain("OnErrorMessage(DRASATOR Communication DTM 1", output);
            CollectionAssert.AreEqual(SRecordData(Mhx), File.ReadAllBytes(Path.Combine(mRun, "image-1.bin")));
            // The device table is built again after the file: the file's version is read from the device.
            StringAssert.IsMatch("file 1 programmed, \\d+ bytes, version 1\\.1\\.0[\\s\\S]*Modbus: F7-41-01-00-0F-12", output);
        }
    }
}
