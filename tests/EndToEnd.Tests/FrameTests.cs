using System.Diagnostics;
using System.IO;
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
        string Run(string program, string arguments, out int exitCode)
        {
            var psi = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = mRun };
            psi.EnvironmentVariables["HOME"] = mRun;
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(mRun, "registry");
            psi.EnvironmentVariables["TEMP"] = Path.Combine(mRun, "tmp");
            psi.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                var error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                Assert.That(p.WaitForExit(180000), Is.True, program + " did not end");
                exitCode = p.ExitCode;
                return output + error.Result;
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
