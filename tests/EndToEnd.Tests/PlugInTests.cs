using System.IO;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>The frame plug-in's jobs in the stand-in frame: the device assistant's scan, a scan that finds nothing,
    /// a saved project opened again going online and uploading with a progress window.</summary>
    public partial class FrameTests
    {
        [Test]
        public void AssistantScanBuildsTheProjectAndOpensTheDeviceWindow()
        {
            string output = DeviceSession("DRASATOR.PD20E", "pd20e.txt", "menu Device assistant", "click Scan for connected devices", "wait 3000");

            // The scan runs on a new project: the first one's DTMs are released, the scan's added and the window opened.
            StringAssert.IsMatch("> click Scan for connected devices[\\s\\S]*DRASATOR Communication DTM 1 PrepareToRelease: True[\\s\\S]*" +
                "event OnOnlineStateChanged\\(DRASATOR PD20E DTM 1, True\\)[\\s\\S]*event ShowWindow\\(DRASATOR PD20E DTM 1, QuanevelUiStandard, \\)", output);
            // The assistant closes and posts the scan to the GUI thread, so its start may end before the scan or after it.
            StringAssert.IsMatch("> click Scan for connected devices[\\s\\S]*StartApplication Action DrasatorDeviceAssistant: True", output);
        }

        [Test]
        public void ScanWithNothingAnsweringEndsWithNoDeviceAndAnEmptyProject()
        {
            string project = Path.Combine(mRun, "project.txt");
            // The user has turned the assistant off at start-up.
            string settings = Path.Combine(mRun, "assistant.cs");
            File.WriteAllText(settings, "var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"Software\\QuaneVel\\QuaneVel 5.0\\ExtensionSettings\\DrasatorDeviceAssistant\"); k.SetValue(\"ShowOnStartup\", 0); k.Close();\n");
            Run("csharp", $"\"{settings}\"", out _);
            string output = DeviceSession("DRASATOR.PD20E", null, "save " + project);

            StringAssert.Contains("event MessageBox(FdtFrame, Automatic device scan, No device was detected.", output);
            StringAssert.Contains("DRASATOR Communication DTM 1 PrepareToRelease: True", output);
            Assert.That(File.ReadAllText(project), Is.Empty);
        }

        /// <summary>The loaded PD20E's window is opened by the plug-in; going online the user chooses upload (No), which
        /// shows its progress, closes its window and brings the device's value over the one changed offline.</summary>
        [Test]
        public void ReloadedProjectGoesOnlineAndUploadsWithProgress()
        {
            string project = Path.Combine(mRun, "project.txt");
            string output = DeviceSession("DRASATOR.PD20E", "pd20e.txt", "save " + project, "load " + project, "edit Speed=1234",
                "online DRASATOR_Communication_DTM_1", "answer buttonNo", "online DRASATOR_PD20E_DTM_1", "wait 8000", "open DRASATOR_PD20E_DTM_1 20", "field Speed");

            StringAssert.IsMatch("> load [\\s\\S]*event ShowWindow\\(DRASATOR PD20E DTM 1, mdbParameter, \\)[\\s\\S]*edit Speed: 1234", output);
            StringAssert.IsMatch("> online DRASATOR_PD20E_DTM_1\n.*Download or upload data.*-> buttonNo\\)[\\s\\S]*DRASATOR PD20E DTM 1 SetCommunication: True", output);
            StringAssert.IsMatch("event ProgressWindow\\(, Upload\\)[\\s\\S]*event Window.Progress\\(100, [\\s\\S]*event Window.Unload\\(\\)", output);
            StringAssert.Contains("field Speed: 1450", output);
            StringAssert.DoesNotContain("ERR_TEXT_", output);
        }
    }
}
