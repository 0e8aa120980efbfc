using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>
    /// The stand-in frame, run as a user runs it from the README, on the shipped DTM data: after the
    /// setup step has written the install paths, the comm DTM and the device DTMs run their jobs.
    /// </summary>
    public partial class FrameTests
    {
        static readonly string Repo = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../.."));
        string mRun;

        [SetUp]
        public void MakeRunFolder()
        {
            mRun = Path.Combine(Path.GetTempPath(), "EndToEnd-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(mRun, "tmp"));
        }

        [TearDown]
        public void RemoveRunFolder() => Directory.Delete(mRun, true);

        /// <summary>Runs a program with a registry, HOME and TEMP of the run folder; returns its output.</summary>
        string Run(string program, string arguments, out int exitCode, string preload = null)
        {
            var psi = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = mRun };
            if (preload != null) psi.EnvironmentVariables["LD_PRELOAD"] = preload;
            psi.EnvironmentVariables["HOME"] = mRun;
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(mRun, "registry");
            psi.EnvironmentVariables["TEMP"] = Path.Combine(mRun, "tmp");
            psi.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                var error = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEndAsync();
                if (!p.WaitForExit(180000)) p.Kill();
                Assert.That(p.WaitForExit(5000) && output.Wait(5000), Is.True, program + " did not end");
                exitCode = p.ExitCode;
                return output.Result + error.Result;
            }
        }

        /// <summary>The frame runs a script over a device DTM's and the comm DTM's shipped data; the last run's output.</summary>
        string RunFrame(string part, params string[] lines)
        {
            foreach (var setup in new[] { "DRASATOR.CommDTM", part })
            {
                Run("sh", $"\"{Path.Combine(Repo, setup, "bin/Debug/net48/Data/setup-registry.sh")}\"", out int rc);
                Assert.That(rc, Is.Zero, setup + " setup-registry.sh");
            }
            string script = Path.Combine(mRun, "script.txt");
            File.WriteAllLines(script, new[] { "path " + Path.Combine(Repo, "DRASATOR.CommDTM/bin/Debug/net48"), "path " + Path.Combine(Repo, part, "bin/Debug/net48"),
                "path " + Path.Combine(Repo, "DRASATOR.ExtensionPlugIn/bin/Debug/net48") }.Concat(lines));
            string output = null;
            int exitCode = 0;
            // The frame plug-in's web service takes a fixed port: a run at the same time elsewhere is waited for.
            for (int attempt = 0; attempt < 10 && (output == null || output.Contains("Address already in use")); attempt++)
            {
                if (output != null) Thread.Sleep(5000);
                output = Run("mono", $"\"{Path.Combine(Repo, "stubs/FdtFrame/bin/Debug/net48/FdtFrame.exe")}\" \"{script}\"", out exitCode, Path.Combine(Sim, "libptyshim.so"));
                TestContext.Out.WriteLine(output);
            }
            Assert.That(exitCode, Is.Zero, output);
            return output;
        }

        static readonly string Sim = Path.Combine(Repo, "stubs/DeviceSimulator/bin/Debug/net48");

        [TestCase("DRASATOR.PD20E", "DRASATOR.PD20E-DTM", "Speed", "1234")]
        [TestCase("DRASATOR.BCA", "DRASATOR.BoosterControl-Advanced-DTM", "delay", "40")]
        public void ParameterChangedOfflineIsKeptThroughSaveAndLoad(string part, string progId, string field, string value)
        {
            string project = Path.Combine(mRun, "project.txt");
            string output = RunFrame(part, "add DRASATOR.PumpControlCOMM comm", $"add {progId} dev comm 1", "open dev 20", $"edit {field}={value}",
                "save " + project, "load " + project, "open dev 20", "field " + field);

            StringAssert.Contains($"edit {field}: {value}", output);
            StringAssert.IsMatch($"> load [\\s\\S]*field {field}: {value}", output);
        }

        /// <summary>
        /// As a user: the COM port chosen (ComReg -setcomport) and automatic port detection off (the comm DTM's
        /// scan settings), the plug-in's scan connects the comm DTM to the device stand-in with the table, builds the
        /// device table, adds the device DTM and opens its window; then the script's steps. The frame's output, then the device stand-in's.
        /// </summary>
        string DeviceSession(string part, string table, params string[] lines) =>
            OnDevice(table, () => RunFrame(part, new[] { "plugin DRASATOR.ExtensionPlugIn.AddInPW5", "wait 15000" }.Concat(lines).ToArray()));

        /// <summary>Runs the frame while the device stand-in answers from the table.</summary>
        string OnDevice(string table, System.Func<string> run)
        {
            string settings = Path.Combine(mRun, "settings.cs");
            File.WriteAllText(settings, "var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"Software\\DRASATOR\\ServiceTool\"); k.SetValue(\"ComPortDefault\", \"COM3\"); k.Close();\n" +
                "k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"Software\\QuaneVel\\QuaneVel 5.0\\ExtensionSettings\"); k.SetValue(\"AutoDetectCOMPort\", \"False\"); k.Close();\n");
            Run("csharp", $"\"{settings}\"", out _);
            // Without a table the port is there and nothing answers on it.
            var device = Process.Start(new ProcessStartInfo("setsid", table == null ? "socat pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=DEV" : $"sh \"{Path.Combine(Sim, "run-device.sh")}\" \"{Path.Combine(Sim, table)}\"") { UseShellExecute = false, WorkingDirectory = mRun, RedirectStandardOutput = true });
            var deviceOutput = new System.Text.StringBuilder();
            device.OutputDataReceived += (s, e) => { lock (deviceOutput) deviceOutput.AppendLine(e.Data); };
            device.BeginOutputReadLine();
            try
            {
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(mRun, "COM3")); i++) Thread.Sleep(100);
                Thread.Sleep(2000);
                string output = run();
                // Then what the device stand-in printed.
                lock (deviceOutput) return output + deviceOutput;
            }
            finally
            {
                Process.Start("kill", "-- -" + device.Id).WaitForExit();
            }
        }

        /// <summary>
        /// Upload, change and download, documentation and print, disconnect. The window uploads the device's values as
        /// it opens; the script waits for them before an edit, as a user does, or that upload lands on the edit.
        /// </summary>
        [TestCase("DRASATOR.PD20E", "pd20e.txt", "PD20E", "Speed", "1450", "1600")]
        [TestCase("DRASATOR.BCA", "bca.txt", "Booster Control Advanced", "delay", "30", "45")]
        [TestCase("DRASATOR.BCB", "bcb.txt", "Booster Control Basic", "Set point", "4.5", "7.25")]
        [TestCase("DRASATOR.LCB", "lcb.txt", "LevelControl Basic 2", "Set point", "4.5", "7.25")]
        public void SessionOnTheDeviceStandIn(string part, string table, string device, string field, string held, string changed)
        {
            string tag = $"DRASATOR_{device.Replace(' ', '_')}_DTM_1";
            string output = DeviceSession(part, table, "open DRASATOR_Communication_DTM_1 1005",
                $"upload {tag}", "wait 3000", $"open {tag} 20", "wait 3000", "field " + field, $"edit {field}={changed}", "wait 2000",
                $"upload {tag}", "wait 3000", $"open {tag} 20", "field " + field,
                "answer buttonOk", "doc " + tag, "answer buttonOk", "click Print", "shown " + field, "offline " + tag);

            StringAssert.Contains("event OnOnlineStateChanged(DRASATOR Communication DTM 1, True)", output);
            StringAssert.DoesNotContain("OnErrorMessage(DRASATOR Communication DTM 1", output);
            StringAssert.Contains("DRASATOR.ShowMappingTableOCX2 Init invoke-", output);
            StringAssert.Contains($"event ShowWindow(DRASATOR {device} DTM 1", output);
            StringAssert.DoesNotContain($"OnErrorMessage(DRASATOR {device} DTM 1", output);
            // The stand-in's table holds the first value; after the download it holds the changed one.
            StringAssert.IsMatch($"field {field}: {held}[\\s\\S]*edit {field}: {changed}[\\s\\S]*field {field}: {changed}", output);
            StringAssert.IsMatch($"GetDocumentation: .*{field}\" fdt:descriptor=\"\" fdt:display=\"{changed}\"", output);
            StringAssert.Contains($"shown {field}: True", output);
            StringAssert.Contains($"{tag} PrepareToReleaseCommunication: True", output);
        }

        /// <summary>
        /// From the BCA's window the power polygon view: the pump chosen from its database (the firmware package's),
        /// Next computes the polygon and downloads it; the device stand-in then holds the values.
        /// </summary>
        [Test]
        public void PowerPolygonFromTheBcaWindowIsDownloaded()
        {
            const string tag = "DRASATOR_Booster_Control_Advanced_DTM_1";
            string output = DeviceSession("DRASATOR.BCA", "bca.txt", $"open {tag} 20", "wait 3000", "click Powerpolygon", "click Next", "wait 2000",
                $"upload {tag}", "wait 3000", "answer buttonOk", "doc " + tag);

            StringAssert.IsMatch("click Next: True", output);
            StringAssert.DoesNotContain("OnErrorMessage(DRASATOR Booster Control Advanced DTM 1", output);
            StringAssert.Contains("event OnDownloadFinished(, True)", output);
            // The stand-in's table held 0 for every polygon value.
            StringAssert.IsMatch("GetDocumentation: .*Power polygon value 0\" fdt:descriptor=\"\" fdt:display=\"[1-9]", output);
        }

        [Test]
        public void CommDtmStartsWithItsChannelsAndComPortParameter()
        {
            string output = RunFrame("DRASATOR.CommDTM", "add DRASATOR.PumpControlCOMM comm", "params comm");

            StringAssert.Contains("comm InitNew: True", output);
            StringAssert.Contains("comm channel 2: comm/COMPORT", output);
            // The device tag is the COM port parameter's value: none is chosen yet.
            StringAssert.Contains("DtmDevice fdt:tag=\"NO DEFAULT COM PORT\"", output);
        }
    }
}
