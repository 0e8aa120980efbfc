using System.Linq;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>
    /// The PumpDrive 2 DTM (DRASATOR.PumpDrive on DRASATOR.PumpDriveLib/DRASATOR.DTMLib) in the stand-in frame: commissioned and taken online by the
    /// plug-in's scan on the Reel stand-in (pumpdrive.txt), and added offline under the comm DTM.
    /// </summary>
    public partial class FrameTests
    {
        const string PumpDrive = "DRASATOR.PumpDrive", PumpDriveTag = "DRASATOR_PumpDrive_DTM_1";

        /// <summary>
        /// The scan adds the DTM under the comm DTM, its commissioning takes the panel and drive from the
        /// device table, it goes online with the package's parameter binaries; upload, change and download,
        /// read back, documentation, disconnect.
        /// </summary>
        [Test]
        public void PumpDriveSessionOnTheDeviceStandIn()
        {
            string output = DeviceSession(PumpDrive, "pumpdrive.txt", $"upload {PumpDriveTag}", "wait 3000", $"open {PumpDriveTag} 11", "wait 3000",
                "field Speed", "edit Speed=1600", "wait 2000", $"upload {PumpDriveTag}", "wait 3000", $"open {PumpDriveTag} 11", "field Speed",
                $"doc {PumpDriveTag} 11", $"offline {PumpDriveTag}");

            StringAssert.Contains("event OnOnlineStateChanged(DRASATOR Communication DTM 1, True)", output);
            StringAssert.Contains("DRASATOR PumpDrive DTM 1 InitNew: True", output);
            StringAssert.Contains("DRASATOR PumpDrive DTM 1 SetCommunication: True", output);
            StringAssert.DoesNotContain("Invalid topology", output);
            // The stand-in's register holds 1450 rpm; after the download it holds 1600.
            StringAssert.IsMatch("field Speed: 1450[\\s\\S]*edit Speed: 1600[\\s\\S]*field Speed: 1600", output);
            StringAssert.IsMatch("GetDocumentation: .*Speed\" fdt:descriptor=\"[^\"]*\" fdt:display=\"1600\"", output);
            StringAssert.Contains($"{PumpDriveTag} PrepareToReleaseCommunication: True", output);
        }

        /// <summary>The views of the DTM's functions, online, each showing a value of the device.</summary>
        [TestCase("15", "DRASATOR.PumpDrive2.DeviceAlertsOCX", "shown High temperature", "shown High temperature: True")]
        [TestCase("1020", "DRASATOR.PumpDrive2.DigitalInputsMonitorOCX", "shown Digital inputs", "shown Digital inputs: True")]
        [TestCase("12", "DRASATOR.PumpDrive2.HMIOCX", "screenshot hmi.png", "screenshot: hmi.png")]
        [TestCase("11", "DRASATOR.PumpDrive2.ParameterDialogOCX", "field Cos phi", "field Cos phi: 0.85")]
        public void PumpDriveViewOpensWithTheDeviceValues(string functionId, string progId, string check, string shows)
        {
            string output = DeviceSession(PumpDrive, "pumpdrive.txt", $"upload {PumpDriveTag}", "wait 3000", $"open {PumpDriveTag} {functionId}", "wait 2000", check);

            StringAssert.Contains($"DRASATOR PumpDrive DTM 1 {progId} Init invoke-3: True", output);
            StringAssert.DoesNotContain("Error while loading OCX", output);
            StringAssert.Contains(shows, output);
        }

        /// <summary>The process data trend (14) reads the drive's process values of functions.xml cyclically.</summary>
        [Test]
        public void PumpDriveTrendReadsTheProcessValuesCyclically()
        {
            string output = DeviceSession(PumpDrive, "pumpdrive.txt", $"open {PumpDriveTag} 14", "wait 5000");

            // Speed (register 400C of the drive) alone, once a second; the scan reads it in a block with the next one.
            Assert.That(output.Split('\n').Count(l => l.StartsWith("Modbus: 01-03-40-0C-00-02")), Is.GreaterThanOrEqualTo(3), output);
        }

        /// <summary>
        /// Added offline, the commissioning dialog takes the tag and the default device (OK pressed) and the
        /// DTM starts on the XML package's description; a tag too short skips commissioning and InitNew refuses.
        /// </summary>
        [TestCase("PumpDrive", "True")]
        [TestCase("pd", "False")]
        public void PumpDriveCommissionedOffline(string tag, string initNew)
        {
            string output = RunFrame(PumpDrive, "add DRASATOR.PumpControlCOMM comm", "answer buttonOk", $"add DRASATOR.PumpDrive2 {tag} comm 1");

            StringAssert.Contains($"{tag} InitNew: {initNew}", output);
            Assert.That(output.Contains("event Dialog(Commissioning, buttonOk)"), Is.EqualTo(initNew == "True"));
        }
    }
}
