using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;

namespace EndToEnd.Tests
{
    /// <summary>
    /// The stand-in frame, run as a user runs it from the README, on the shipped DTM data: after the
    /// setup step has written the install paths, each device DTM starts and offers its DTM2 GUI.
    /// </summary>
    public class FrameTests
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

        [Test]
        public void EachDeviceDtmStartsAndListsItsDtm2GuiFunction()
        {
            foreach (var part in new[] { "022_DRASATORPD20E", "009_DRASATORBCA" })
            {
                Run("sh", $"\"{Path.Combine(Repo, part, "bin/Debug/net48/Data/setup-registry.sh")}\"", out int rc);
                Assert.That(rc, Is.Zero, part + " setup-registry.sh");
            }
            string script = Path.Combine(mRun, "script.txt");
            File.WriteAllLines(script, new[]
            {
                "path " + Path.Combine(Repo, "022_DRASATORPD20E/bin/Debug/net48"),
                "path " + Path.Combine(Repo, "009_DRASATORBCA/bin/Debug/net48"),
                "add DRASATOR.PD20E-DTM pd", "functions pd",
                "add DRASATOR.BoosterControl-Advanced-DTM bca", "functions bca",
            });

            string output = Run("mono", $"\"{Path.Combine(Repo, "stubs/FdtFrame/bin/Debug/net48/FdtFrame.exe")}\" \"{script}\"", out int exitCode);

            TestContext.Out.WriteLine(output);
            Assert.That(exitCode, Is.Zero, output);
            foreach (var tag in new[] { "pd", "bca" })
            {
                StringAssert.Contains(tag + " InitNew: True", output);
                StringAssert.IsMatch(tag + " GetFunctions: .*fdt:name=\"Enhanced DTM2 GUI\"[^>]*functionId=\"20\"", output);
            }
        }

        /// <summary>The frame runs a script over the PD20E's and the comm DTM's shipped data; the last run's output.</summary>
        string RunFrame(params string[] lines)
        {
            foreach (var part in new[] { "031_DRASATORCommDTM", "022_DRASATORPD20E" })
                Run("sh", $"\"{Path.Combine(Repo, part, "bin/Debug/net48/Data/setup-registry.sh")}\"", out _);
            string script = Path.Combine(mRun, "script.txt");
            File.WriteAllLines(script, new[] { "path " + Path.Combine(Repo, "031_DRASATORCommDTM/bin/Debug/net48"), "path " + Path.Combine(Repo, "022_DRASATORPD20E/bin/Debug/net48"),
                "path " + Path.Combine(Repo, "042_DRASATORExtensionPlugIn/bin/Debug/net48") }.Concat(lines));
            string output = null;
            // The frame plug-in's web service takes a fixed port: a run at the same time elsewhere is waited for.
            for (int attempt = 0; attempt < 10 && (output == null || output.Contains("Address already in use")); attempt++)
            {
                if (output != null) Thread.Sleep(5000);
                output = Run("mono", $"\"{Path.Combine(Repo, "stubs/FdtFrame/bin/Debug/net48/FdtFrame.exe")}\" \"{script}\"", out int exitCode, Path.Combine(Sim, "libptyshim.so"));
                TestContext.Out.WriteLine(output);
                if (!output.Contains("Address already in use")) Assert.That(exitCode, Is.Zero, output);
            }
            return output;
        }

        static readonly string Sim = Path.Combine(Repo, "stubs/DeviceSimulator/bin/Debug/net48");

        [Test]
        public void PD20EParameterChangedOfflineIsKeptThroughSaveAndLoad()
        {
            string project = Path.Combine(mRun, "project.txt");
            string output = RunFrame("add DRASATOR.PumpControlCOMM comm", "add DRASATOR.PD20E-DTM dev comm 1", "open dev 20", "edit Speed=1234",
                "save " + project, "load " + project, "open dev 20", "field Speed");

            StringAssert.Contains("edit Speed: 1234", output);
            StringAssert.IsMatch("> load [\\s\\S]*field Speed: 1234", output);
        }

        /// <summary>
        /// As a user: the COM port chosen (ComReg -setcomport) and automatic port detection off (the comm DTM's
        /// scan settings), the plug-in's scan connects the comm DTM to the device stand-in, builds the device table,
        /// adds the PD20E and opens its window; then upload, change and download, documentation and print, disconnect.
        /// </summary>
        [Test]
        public void PD20ESessionOnTheDeviceStandIn()
        {
            string settings = Path.Combine(mRun, "settings.cs");
            File.WriteAllText(settings, "var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"Software\\DRASATOR\\ServiceTool\"); k.SetValue(\"ComPortDefault\", \"COM3\"); k.Close();\n" +
                "k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"Software\\QuaneVel\\QuaneVel 5.0\\ExtensionSettings\"); k.SetValue(\"AutoDetectCOMPort\", \"False\"); k.Close();\n");
            Run("csharp", $"\"{settings}\"", out _);
            var device = Process.Start(new ProcessStartInfo("setsid", $"sh \"{Path.Combine(Sim, "run-device.sh")}\" \"{Path.Combine(Sim, "pd20e.txt")}\"") { UseShellExecute = false, WorkingDirectory = mRun, RedirectStandardOutput = true });
            device.OutputDataReceived += (s, e) => { };
            device.BeginOutputReadLine();
            try
            {
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(mRun, "COM3")); i++) Thread.Sleep(100);
                Thread.Sleep(2000);
                string output = RunFrame("plugin DRASATOR.ExtensionPlugIn.AddInPW5", "wait 15000", "open DRASATOR_Communication_DTM_1 1005",
                    "upload DRASATOR_PD20E_DTM_1", "wait 3000", "open DRASATOR_PD20E_DTM_1 20", "field Speed", "edit Speed=1600", "wait 2000",
                    "upload DRASATOR_PD20E_DTM_1", "wait 3000", "open DRASATOR_PD20E_DTM_1 20", "field Speed",
                    "answer buttonOk", "doc DRASATOR_PD20E_DTM_1", "answer buttonOk", "click Print", "shown Speed", "offline DRASATOR_PD20E_DTM_1");

                StringAssert.Contains("event OnOnlineStateChanged(DRASATOR Communication DTM 1, True)", output);
                StringAssert.DoesNotContain("OnErrorMessage(DRASATOR Communication DTM 1", output);
                StringAssert.Contains("DRASATOR.ShowMappingTableOCX2 Init invoke-", output);
                StringAssert.Contains("event ShowWindow(DRASATOR PD20E DTM 1", output);
                // The stand-in's table holds 1450; after the download it holds 1600.
                StringAssert.IsMatch("field Speed: 1450[\\s\\S]*edit Speed: 1600[\\s\\S]*field Speed: 1600", output);
                StringAssert.IsMatch("GetDocumentation: .*Speed\" fdt:descriptor=\"\" fdt:display=\"1600\"", output);
                StringAssert.Contains("shown Speed: True", output);
                StringAssert.Contains("DRASATOR_PD20E_DTM_1 PrepareToReleaseCommunication: True", output);
            }
            finally
            {
                Process.Start("kill", "-- -" + device.Id).WaitForExit();
            }
        }

        [Test]
        public void CommDtmStartsWithItsChannelsAndComPortParameter()
        {
            Run("sh", $"\"{Path.Combine(Repo, "031_DRASATORCommDTM/bin/Debug/net48/Data/setup-registry.sh")}\"", out int rc);
            Assert.That(rc, Is.Zero, "031 setup-registry.sh");
            string script = Path.Combine(mRun, "script.txt");
            File.WriteAllLines(script, new[] { "path " + Path.Combine(Repo, "031_DRASATORCommDTM/bin/Debug/net48"), "add DRASATOR.PumpControlCOMM comm", "params comm" });

            string output = Run("mono", $"\"{Path.Combine(Repo, "stubs/FdtFrame/bin/Debug/net48/FdtFrame.exe")}\" \"{script}\"", out int exitCode);

            TestContext.Out.WriteLine(output);
            Assert.That(exitCode, Is.Zero, output);
            StringAssert.Contains("comm InitNew: True", output);
            StringAssert.Contains("comm channel 2: comm/COMPORT", output);
            // The device tag is the COM port parameter's value: none is chosen yet.
            StringAssert.Contains("DtmDevice fdt:tag=\"NO DEFAULT COM PORT\"", output);
        }
    }
}
