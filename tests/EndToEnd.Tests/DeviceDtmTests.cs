using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>The other twelve device DTMs from their shipped data, as the PD20E and the BCA run.</summary>
    public partial class FrameTests
    {
        [TestCase("DRATEREX.MC15", "DRASATOR.BoosterControl-Advanced-1_5-DTM")]
        [TestCase("DRASATOR.PMEZ", "DRASATOR.PM.ETLZ.DTM")]
        [TestCase("DRASATOR.LC", "DRASATOR.PumpControl")]
        [TestCase("DRASATOR.Cl80", "DRASATOR.Cl80-DTM")]
        [TestCase("DRASATOR.BCB", "DRASATOR.BoosterControl-Basic-DTM")]
        [TestCase("DRASATOR.LCB", "DRASATOR.LevelControl-Basic2-DTM")]
        [TestCase("DRASATOR.HA", "DRASATOR.Hebeanlage-Advanced-DTM")]
        [TestCase("DRASATOR.BCA15", "DRASATOR.BoosterControl-Advanced-1_5-DTM")]
        [TestCase("DRASATOR.PM", "DRASATOR.Pumpensensor-DTM")]
        [TestCase("DRASATOR.CL30", "DRASATOR.CL30-DTM", "delay", "40")]
        [TestCase("DRASATOR.IFSE", "DRASATOR.IFSE-DTM")]
        [TestCase("DRASATOR.CoESM", "DRASATOR.CalioESM-DTM")]
        public void OtherDeviceDtmParameterChangedOfflineIsKeptThroughSaveAndLoad(string part, string progId, string field = "Set point", string value = "7.25") =>
            ParameterChangedOfflineIsKeptThroughSaveAndLoad(part, progId, field, value);

        /// <summary>
        /// A Calio is not identified on the line: the comm DTM is set to the port in its configuration window; the CL30
        /// DTM added below it turns the comm DTM's Calio Modbus on, and both go online. Upload, change and download.
        /// </summary>
        [Test]
        public void CalioSessionOnTheDeviceStandIn()
        {
            string output = OnDevice("cl30.txt", () => RunFrame("DRASATOR.CL30", "add DRASATOR.PumpControlCOMM comm", "open comm 10", SetPort,
                "add DRASATOR.CL30-DTM dev comm 1", "online comm", "online dev", "upload dev", "wait 3000", "open dev 20", "wait 3000", "field delay", "edit delay=45", "wait 2000",
                "upload dev", "wait 3000", "open dev 20", "field delay", "offline dev"));

            StringAssert.Contains("dev SetCommunication: True", output);
            StringAssert.DoesNotMatch("> online dev[\\s\\S]*OnErrorMessage\\(dev", output);
            // The stand-in's registers hold 30; after the download they hold 45.
            StringAssert.IsMatch("field delay: 30[\\s\\S]*edit delay: 45[\\s\\S]*field delay: 45", output);
            StringAssert.Contains("dev PrepareToReleaseCommunication: True", output);
        }
    }
}
