/*
 * Checks FWFilesSelectionManager lookups against a versions file. Each test writes one
 * semicolon-separated row into versions.txt inside a fresh zip in its own temp folder, hands the
 * zip and an unzip folder to FirmwareZipfile, and queries the manager built on it. TearDown
 * deletes the folder with everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.PumpDrive;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using ICSharpCode.SharpZipLib.Zip;
using NUnit.Framework;

namespace DTMLib.Tests
{
    public class FWFilesSelectionManagerTests
    {
        private string mFolder;

        [SetUp]
        public void CreateFolder()
        {
            // A GUID-named folder keeps repeated runs apart; the unzip subfolder is created up
            // front because FirmwareZipfile is given its path.
            mFolder = Path.Combine(Path.GetTempPath(), "fwfiles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(mFolder, "unzip"));
        }

        [TearDown]
        public void DeleteFolder()
        {
            Directory.Delete(mFolder, true);
        }

        [Test]
        public void AnEntryWithoutDpmFirmwareIsSearchedForTheHmiVersions()
        {
            // 30 columns: four motor parameter pairs, maker, poles, drive, basic and advanced HMI files, then empty
            // LON, Profibus and double pump module (DPM) columns.
            var columns = new[] { "16396", "1450", "16398", "0.85", "16444", "2.2", "16394", "4.5", "DRASATOR", "2",
                "PumpDrive 080606.hex", "PD_Drive_v3.bin", "PD_Basic_060609.hex", "PD_Panel_v3.bin", "PD_Help.hlp", "unit.rrf",
                "PD_Advanced_070707.hex", "PD_Panel_v3.bin", "PD_Help.hlp", "unit.rrf" }.Concat(Enumerable.Repeat("", 10));
            var manager = Manager(columns);

            // 070707 appears only in the advanced HMI file name, so the search reaches the HMI
            // columns while the DPM columns are empty.
            Assert.That(manager.ContainsSoftwareVersion("070707"), Is.True);
            Assert.That(manager.ContainsSoftwareVersion("123456"), Is.False);
        }

        [Test]
        public void TheDriveIsFoundByVersionWithoutMotorParameters()
        {
            // Only the drive columns are filled; all 18 columns after them are empty.
            var columns = new[] { "16396", "1450", "16398", "0.85", "16444", "2.2", "16394", "4.5", "DRASATOR", "2",
                "PumpDrive 080606.hex", "PD_Drive_v3.bin" }.Concat(Enumerable.Repeat("", 18));
            FirmwareZipfile zip;

            // The software version is the drive hex file name without its extension, and the
            // binfile version 3 goes with PD_Drive_v3.bin in this row; no motor parameters are
            // given.
            var entry = Manager(columns).GetFWFilesEntryBySoftwareAndBinfileVersion("PumpDrive 080606", 3, ModuleType.Drive, HMIType.None, FieldbusModuleType.NoFieldbus, out zip);

            Assert.That(entry.DriveParameterFile, Is.EqualTo("PD_Drive_v3.bin"));
        }

        private FWFilesSelectionManager Manager(IEnumerable<string> columns)
        {
            string zip = Path.Combine(mFolder, "pd-1.0.zip");
            // Disposing the stream finishes the zip before FirmwareZipfile opens it.
            using (var stream = new ZipOutputStream(File.Create(zip)))
            {
                stream.PutNextEntry(new ZipEntry("versions.txt"));
                // One row terminated by CR LF.
                byte[] line = Encoding.ASCII.GetBytes(string.Join(";", columns) + "\r\n");
                stream.Write(line, 0, line.Length);
            }
            return new FWFilesSelectionManager(new FirmwareZipfile(zip, Path.Combine(mFolder, "unzip"), "1.0"), "versions.txt");
        }
    }
}
