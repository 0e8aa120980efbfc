using System.IO;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>
    /// The comm DTM on its own in the stand-in frame: its configuration window (COM port of the device stand-in,
    /// OPC server of the OPC stand-in) kept in the project and used online, and the frame's channel scan.
    /// </summary>
    public partial class FrameTests
    {
        const string SetPort = "select COM Port=/dev/ttyS-COM3:";

        /// <summary>An OPC server of the OPC stand-in: an item table beside the frame, removed after the test.</summary>
        static string OpcServer(out string file)
        {
            string progId = "Test.Opc." + Path.GetRandomFileName().Replace(".", "");
            file = Path.Combine(Repo, "stubs/FdtFrame/bin/Debug/net48/OpcServers", progId + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, new[] { "Pump.Speed=1450" });
            return progId;
        }

        [Test]
        public void ConfigurationWindowKeepsTheChosenPortAndOpcServerThroughSaveAndLoadAndGoesOnlineOnThePort()
        {
            string project = Path.Combine(mRun, "project.txt"), server = OpcServer(out string serverFile);
            try
            {
                string output = OnDevice("pd20e.txt", () => RunFrame("DRASATOR.PD20E", "add DRASATOR.PumpControlCOMM comm", "open comm 10",
                    SetPort, "select OPC Server=" + server, "save " + project, "load " + project, "params comm",
                    "open comm 10", "shown /dev/ttyS-COM3:", "shown " + server, "online comm", "wait 10000"));

                StringAssert.IsMatch("> load [\\s\\S]*DtmDevice fdt:tag=\"/dev/ttyS-COM3:\"", output);
                StringAssert.Contains("shown /dev/ttyS-COM3:: True", output);
                StringAssert.Contains($"shown {server}: True", output);
                StringAssert.Contains("comm SetCommunication: True", output);
                StringAssert.DoesNotContain("OnErrorMessage(comm", output);
            }
            finally
            {
                File.Delete(serverFile);
            }
        }

        /// <summary>With the OPC protocol chosen the comm DTM finds no device until its OPC server is chosen; then it connects to it.</summary>
        [Test]
        public void CommDtmGoesOnlineOverTheChosenOpcServer()
        {
            string server = OpcServer(out string serverFile);
            try
            {
                string output = RunFrame("DRASATOR.CommDTM", "add DRASATOR.PumpControlCOMM comm", "open comm 10", "select Protocol=OPC",
                    "online comm", "offline comm", "select OPC Server=" + server, "online comm");

                var runs = Regex.Split(output, "> online comm");
                StringAssert.Contains("OnErrorMessage(comm, No device found", runs[1]);
                StringAssert.Contains("comm SetCommunication: True", runs[2]);
                StringAssert.DoesNotContain("OnErrorMessage(comm", runs[2]);
            }
            finally
            {
                File.Delete(serverFile);
            }
        }

        /// <summary>The frame's scan of the online comm DTM adds the device's DTM under the channel, which then uploads.</summary>
        [Test]
        public void ScanOfTheCommDtmAddsTheDeviceDtmUnderItsChannel()
        {
            string output = OnDevice("pd20e.txt", () => RunFrame("DRASATOR.PD20E", "add DRASATOR.PumpControlCOMM comm", "open comm 10", SetPort,
                "online comm", "wait 10000", "scan comm", "online DRASATOR_PD20E_DTM_1", "upload DRASATOR_PD20E_DTM_1", "wait 3000"));

            StringAssert.Contains("DRASATORIdent:typeID=\"131076\"", output);
            StringAssert.Contains("comm/Pump Drive Channel ScanRequest invoke-2: True", output);
            StringAssert.Contains("DRASATOR PD20E DTM 1 SetCommunication: True", output);
            StringAssert.IsMatch("event OnUploadFinished\\(invoke-\\d+, True\\)", output);
        }
    }
}
