using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>
    /// The comm DTM's firmware update on the device stand-in, as a user runs it after the plug-in's scan: the
    /// Service/M view (1004 picks 1003) and the older workflow (1004 picks 1002 for a device on the service protocol).
    /// </summary>
    public partial class FrameTests
    {
        static string Mhx => Path.Combine(Repo, "DRASATOR.PD20E/src/Firmware/PD20E.mhx");

        /// <summary>The bytes of an S-record file's data records (S1, S2: 16- and 24-bit addresses), from its lowest address on.</summary>
        static byte[] SRecordData(string file)
        {
            var image = new SortedDictionary<int, byte>();
            foreach (var line in File.ReadAllLines(file).Where(l => l.StartsWith("S1") || l.StartsWith("S2")))
            {
                var b = Enumerable.Range(0, (line.Length - 2) / 2).Select(i => byte.Parse(line.Substring(2 + 2 * i, 2), NumberStyles.HexNumber)).ToArray();
                int n = line[1] - '0' + 1, address = b.Skip(1).Take(n).Aggregate(0, (a, x) => a << 8 | x);
                for (int i = 1 + n; i < b.Length - 1; i++) image[address + i - 1 - n] = b[i];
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
            string output = DeviceSession("DRASATOR.PD20E", "pd20e.txt", "answer buttonYes", "invoke DRASATOR_Communication_DTM_1 1004", "wait 8000",
                "click Start", "wait 12000");

            StringAssert.Contains("DRASATOR.CommDTM-FirmwareUpdateServiceMOCX Init", output);
            StringAssert.Contains("click Start: True", output);
            StringAssert.DoesNotContain("OnErrorMessage(DRASATOR Communication DTM 1", output);
            CollectionAssert.AreEqual(SRecordData(Mhx), File.ReadAllBytes(Path.Combine(mRun, "image-1.bin")));
            // The device table is built again after the file: the file's version is read from the device.
            StringAssert.IsMatch("file 1 programmed, \\d+ bytes, version 1\\.1\\.0[\\s\\S]*Modbus: F7-41-01-00-0F-12", output);
        }

        /// <summary>
        /// The Level Control of lcservice.txt speaks only the ASCII service protocol: 1004 opens the older workflow (1002),
        /// which takes the newest package's firmware (default.mhx); Start downloads it (fc 25: start, blocks, stop), the
        /// device table is read again and the device reports the firmware's version. A package under the Level Control's
        /// name that carries another device's firmware (the PD20E's: an S-record at address 0, below the Level Control's
        /// processor base address) is refused before anything is sent; its version can't be read, so Start asks first.
        /// </summary>
        [TestCase(null, "The firmware update succeeded.", "wait 80000")]
        [TestCase("DRASATOR.PD20E/src/Firmware/PD20E.mhx", "The firmware buffer is too small.", "click Yes", "wait 5000")]
        public void OlderWorkflowProgramsTheServiceProtocolDevice(string otherFirmware, string message, params string[] then)
        {
            string part = "DRASATOR.LC";
            if (otherFirmware != null)
            {
                // The Level Control's install (its files linked) with that package beside its own in Data/Firmware.
                part = Path.Combine(mRun, "lc");
                Directory.CreateDirectory(part);
                Run("cp", $"-rs \"{Path.Combine(Repo, "DRASATOR.LC/bin")}\" \"{part}\"", out _);
                string firmware = Path.Combine(part, "bin/Debug/net48/Data/Firmware");
                File.Copy(Path.Combine(firmware, "LC-1.0.0.zip"), Path.Combine(firmware, "LC-1.1.0.zip"));
                using (var zip = ZipFile.Open(Path.Combine(firmware, "LC-1.1.0.zip"), ZipArchiveMode.Update))
                {
                    zip.GetEntry("default.mhx").Delete();
                    zip.CreateEntryFromFile(Path.Combine(Repo, otherFirmware), "default.mhx");
                }
            }
            string output = DeviceSession(part, "lcservice.txt", new[] { "answer buttonYes", "invoke DRASATOR_Communication_DTM_1 1004", "wait 8000",
                "click Start" }.Concat(then).Concat(new[] { "shown " + message }).ToArray());

            StringAssert.Contains("DRASATOR.CommDTM-FirmwareUpdateOCX Init", output);
            StringAssert.Contains($"shown {message}: True", output);
            if (otherFirmware != null)
            {
                StringAssert.DoesNotContain("service protocol: 25;", output);
                FileAssert.DoesNotExist(Path.Combine(mRun, "image-0.bin"));
                return;
            }
            var data = SRecordData(Path.Combine(Repo, "DRASATOR.LC/src/Firmware/default.mhx"));
            var image = File.ReadAllBytes(Path.Combine(mRun, "image-0.bin"));
            // The image holds whole download packets: the S-record's data, then erased bytes.
            CollectionAssert.AreEqual(data, image.Take(data.Length));
            Assert.That(image.Skip(data.Length), Is.All.EqualTo((byte)0xFF));
            StringAssert.IsMatch("file 0 programmed, \\d+ bytes, version 1\\.0\\.0[\\s\\S]*service protocol: 72;65562; -> 72;65562;1\\.0\\.0;", output);
        }
    }
}
