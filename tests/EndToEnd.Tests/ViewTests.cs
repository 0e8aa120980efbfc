using System.IO;
using System.Linq;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>
    /// The views of the PD20E's and the BCA's window (function 20), opened from its menus as a user does, on the
    /// values of the device stand-in or of an edit.
    /// </summary>
    public partial class FrameTests
    {
        /// <summary>Device data > Compare > DTM with default: a value changed and uploaded again, beside the description's default.</summary>
        [TestCase("DRASATOR.PD20E", "pd20e.txt", "PD20E", "Speed", "1500", "1600")]
        [TestCase("DRASATOR.BCA", "bca.txt", "Booster Control Advanced", "delay", "5", "45")]
        public void CompareShowsAChangedValueBesideTheDefault(string part, string table, string device, string field, string byDefault, string changed)
        {
            string tag = $"DRASATOR_{device.Replace(' ', '_')}_DTM_1";
            string output = DeviceSession(part, table, $"upload {tag}", "wait 3000", $"open {tag} 20", "wait 3000", $"edit {field}={changed}", "wait 2000",
                $"upload {tag}", "wait 3000", "click DTM with default", "wait 3000", $"shown {byDefault}\t{changed}");

            StringAssert.Contains($"shown {byDefault}\t{changed}: True", output);
            StringAssert.DoesNotContain($"OnErrorMessage(DRASATOR {device} DTM 1", output);
        }

        /// <summary>View > Alerts: the device's failure under its description's name; acknowledged from the view, the device keeps it so.</summary>
        [TestCase("DRASATOR.PD20E", "pd20e.txt", "PD20E", "Alerts")]
        [TestCase("DRASATOR.BCA", "bca.txt", "Booster Control Advanced", "DeviceAlerts")]
        public void AlertsShowTheDevicesFailureAndAcknowledgeIt(string part, string table, string device, string menu)
        {
            string tag = $"DRASATOR_{device.Replace(' ', '_')}_DTM_1";
            string output = DeviceSession(part, table, $"open {tag} 20", "click " + menu, "wait 3000", "shown Overload", "shown Occurred",
                "click Acknowledge all", "wait 3000", "shown Acknowledged");

            StringAssert.Contains("shown Overload: True", output);
            StringAssert.IsMatch("shown Occurred: True[\\s\\S]*shown Acknowledged: True", output);
            StringAssert.DoesNotContain($"OnErrorMessage(DRASATOR {device} DTM 1", output);
        }

        /// <summary>View > Date and time: the device's clock read; the current time written, which the device keeps.</summary>
        [Test]
        public void DateAndTimeAreReadFromTheDeviceAndWritten()
        {
            const string tag = "DRASATOR_PD20E_DTM_1";
            string output = DeviceSession("DRASATOR.PD20E", "pd20e.txt", $"open {tag} 20", "click Date and time", "wait 2000",
                "click Current date and time", "click Write to device", "wait 2000", "click Read from device", "wait 2000");

            StringAssert.DoesNotContain("OnErrorMessage(DRASATOR PD20E DTM 1", output);
            // The stand-in's log: read (sub code 11), set (12), read again.
            StringAssert.IsMatch("Modbus: F7-64-0B-00[\\s\\S]*Clock: set to [\\s\\S]*Modbus: F7-64-0B-00", output);
        }

        /// <summary>View > Trend: while the trend is open the process values of the user settings are uploaded cyclically.</summary>
        [Test]
        public void TrendUploadsTheProcessValuesCyclically()
        {
            const string tag = "DRASATOR_PD20E_DTM_1";
            string output = DeviceSession("DRASATOR.PD20E", "pd20e.txt", $"open {tag} 20", "click Trend", "wait 5000", "offline " + tag);

            string trend = output.Substring(output.IndexOf("> click Trend"));
            Assert.That(trend.Split('\n').Count(l => l.StartsWith("event OnUploadFinished(, True)")), Is.GreaterThanOrEqualTo(3), trend);
            StringAssert.DoesNotContain("OnErrorMessage(DRASATOR PD20E DTM 1", output);
        }

        /// <summary>Extras > Settings: the cyclic upload interval typed into the settings window is kept in the user's settings file.</summary>
        [Test]
        public void SettingsKeepTheCyclicUploadInterval()
        {
            RunFrame("DRASATOR.PD20E", "add DRASATOR.PumpControlCOMM comm", "add DRASATOR.PD20E-DTM dev comm 1", "open dev 20",
                "answer buttonOk=2.5", "click Settings", "answer buttonOk=-3", "click Settings");

            // %APPDATA% is $HOME/.config under Mono; the file is named after the device id (0x20004).
            StringAssert.Contains("<CyclicUploadDelayInMs>2500</CyclicUploadDelayInMs>", File.ReadAllText(Path.Combine(mRun, ".config/DRASATOR/Servicetool/UserConfig_20004.xml")));
        }
    }
}
