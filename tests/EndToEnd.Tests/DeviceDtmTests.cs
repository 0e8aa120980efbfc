using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>The other twelve device DTMs from their shipped data, as the PD20E and the BCA run.</summary>
    public partial class FrameTests
    {
        [TestCase("002_DRATEREXMC15", "DRASATOR.BoosterControl-Advanced-1_5-DTM")]
        [TestCase("007_DRASATORPMEZ", "DRASATOR.PM.ETLZ.DTM")]
        [TestCase("008_DRASATORLC", "DRASATOR.PumpControl")]
        [TestCase("010_DRASATORCl80", "DRASATOR.Cl80-DTM")]
        [TestCase("011_DRASATORBCB", "DRASATOR.BoosterControl-Basic-DTM")]
        [TestCase("016_DRASATORLCB", "DRASATOR.LevelControl-Basic2-DTM")]
        [TestCase("017_DRASATORHA", "DRASATOR.Hebeanlage-Advanced-DTM")]
        [TestCase("019_DRASATORBCA15", "DRASATOR.BoosterControl-Advanced-1_5-DTM")]
        [TestCase("023_DRASATORPM", "DRASATOR.Pumpensensor-DTM")]
        [TestCase("026_DRASATORCL30", "DRASATOR.CL30-DTM", "delay", "40")]
        [TestCase("027_DRASATORIFSE", "DRASATOR.IFSE-DTM")]
        [TestCase("030_DRASATORCoESM", "DRASATOR.CalioESM-DTM")]
        public void OtherDeviceDtmParameterChangedOfflineIsKeptThroughSaveAndLoad(string part, string progId, string field = "Set point", string value = "7.25") =>
            ParameterChangedOfflineIsKeptThroughSaveAndLoad(part, progId, field, value);

        /// <summary>
        /// A Calio is not identified on the line: the comm DTM is set to the port in its configuration window; the CL30
        /// DTM added below it turns the comm DTM's Calio Modbus on, and both go online. Upload, change and download.
        /// </summary>
        [Test]
        public void CalioSessionOnTheDeviceStandIn()
        {
            string output = OnDevice("cl30.txt", () => RunFrame("026_DRASATORCL30", "add DRASATOR.PumpControlCOMM comm", "open comm 10", SetPort,
                "add DRASATOR.CL30-DTM dev comm 1", "online comm", "online dev", "upload dev", "wait 3000", "open dev 20", "field delay", "edit delay=45", "wait 2000",
                "upload dev", "wait 3000", "open dev 20", "field delay", "offline dev"));

            StringAssert.Contains("dev SetCommunication: True", output);
            StringAssert.DoesNotMatch("> online dev[\\s\\S]*OnErrorMessage\\(dev", output);
            // The stand-in's registers hold 30; after the download they hold 45.
            StringAssert.IsMatch("field delay: 30[\\s\\S]*edit delay: 45[\\s\\S]*field delay: 45", output);
            StringAssert.Contains("dev PrepareToReleaseCommunication: True", output);
        }
    }
}
