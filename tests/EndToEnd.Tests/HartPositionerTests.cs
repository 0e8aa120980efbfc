using System.IO;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    public partial class FrameTests
    {
        /// <summary>
        /// The HART positioner (DRASATOR.HartPositioner) from its shipped data: offline, a value changed in its classic window is
        /// kept through save and load; under the HART communication DTM stand-in it goes online, uploads the
        /// table's values into its window (20), downloads a changed tag that a second upload reads back, and its
        /// login (1001) refuses a wrong password.
        /// </summary>
        [Test]
        public void HartPositionerSessionOnTheHartStandIn()
        {
            string project = Path.Combine(mRun, "project.txt");
            string output = RunFrame("DRASATOR.HartPositioner", "path " + Path.Combine(Repo, "stubs/HartCommDtm/bin/Debug/net48"),
                "add DRASATOR.HartPositioner-DTM pos", "open pos 20", "click Parameter", "edit Descriptor=OFFLINE CHANGE", "click Exit",
                "save " + project, "load " + project, "open pos 20", "click Parameter", "field Descriptor",
                "add HartCommDtm.Modem hart", "add DRASATOR.HartPositioner-DTM dev hart 1", "online dev", "upload dev", "open dev 20", "field Tag", "field Valve position",
                "edit Tag=VALVE 12", "upload dev", "open dev 20", "field Tag",
                "click Parameter", "edit Descriptor=DRAIN LINE 4", "upload dev", "open dev 20", "click Parameter", "field Descriptor",
                "open dev 1001", "edit password=secret", "answer buttonOk", "click OK");

            StringAssert.IsMatch("> load [\\s\\S]*field Descriptor: OFFLINE CHANGE", output);
            StringAssert.Contains("event OnOnlineStateChanged(dev, True)", output);
            StringAssert.DoesNotContain("OnErrorMessage(", output);
            // The stand-in's table holds POSITION and 42.5; after the download it holds the changed tag.
            StringAssert.IsMatch("field Tag: POSITION[\\s\\S]*field Valve position: 42.50[\\s\\S]*edit Tag: VALVE 12[\\s\\S]*field Tag: VALVE 12", output);
            StringAssert.Contains("field Descriptor: DRAIN LINE 4", output);
            StringAssert.Contains("event Dialog(Wrong password., buttonOk)", output);
        }
    }
}
