/*
 * Runs the DeviceProbe program against the device simulator over a socat pty pair and checks the
 * "key=value" lines it prints. RunProbe makes a fresh temp folder and starts socat there with
 * links COM3 and DEV. It waits for both links, starts the simulator on DEV with a register table,
 * and waits for its banner. It then runs the probe on COM3 and returns its stdout as lines. Its
 * finally block kills every process it started and deletes the folder, so each test gets its own
 * links.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;

namespace DeviceLink.Tests
{
    /// <summary>
    /// Each protocol family of the comm DTM identifies the device stand-in and reads, writes and reads
    /// back a parameter over a socat pty pair: the device simulator on one end, the comm DTM's driver
    /// (in DeviceProbe, a mono process with the pty shim preloaded) on the COM3 end.
    /// </summary>
    public class DeviceLinkTests
    {
        /// <summary>
        /// Arguments are the probe family, the simulator table, an expected identification line,
        /// and the parameter before and after the write: Reel writes 20, the other families write
        /// 1600.
        /// </summary>
        [TestCase("service", "pumpcontrol.txt", "deviceid=65537", "1500", "1600")]
        [TestCase("drasatormodbus", "pumpmeter.txt", "deviceid=42", "1500", "1600")]
        [TestCase("servicem", "pumpcontrol.txt", "protocol=Service/M1", "1500", "1600")]
        [TestCase("reel", "pumpdrive.txt", "softwareversion=PumpDrive 080606", "10", "20")]
        public void IdentifiesReadsAndWritesThroughThePty(string family, string table, string identification, string before, string after)
        {
            // The port name is just "COM3" because socat creates that link in the run folder,
            // which is the probe's working directory.
            var lines = RunProbe(family + " COM3", table);
            Assert.That(lines, Does.Contain(identification));
            Assert.That(lines, Does.Contain("read=" + before));
            Assert.That(lines, Does.Contain("write=ok"));
            Assert.That(lines, Does.Contain("readback=" + after));
        }

        // The automatic scan's detector: the PumpDrive stand-in on COM3 answers the Reel ping as a panel
        // (found devices 2); COM9 is not there.
        [Test]
        public void DetectorFindsThePumpDriveAndNotAMissingPort()
        {
            var lines = RunProbe("detector COM3 COM9", "pumpdrive.txt");
            Assert.That(lines, Does.Contain("COM3.available=True"));
            Assert.That(lines, Does.Contain("COM3.connected=True"));
            Assert.That(lines, Does.Contain("COM3.ping=hmi True serverids 2 boot False ReelModbus"));
            Assert.That(lines, Does.Contain("COM9.available=False"));
            Assert.That(lines, Does.Contain("COM9.connected=False"));
        }

        static List<string> RunProbe(string probeArgs, string table)
        {
            var here = TestContext.CurrentContext.TestDirectory;
            // Walks up from the test output folder until one contains stubs/DeviceSimulator; if
            // none does, Parent becomes null and the loop throws.
            var root = new DirectoryInfo(here);
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs", "DeviceSimulator"))) root = root.Parent;
            var sim = Path.Combine(root.FullName, "stubs", "DeviceSimulator", "bin", "Debug", "net48");
            var run = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "devicelink-" + Guid.NewGuid().ToString("N"))).FullName;
            var started = new List<Process>();
            try
            {
                started.Add(Start("socat", "pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=DEV", run));
                // Waits up to 10 seconds for both links; on timeout it goes on, and the simulator
                // or probe fails instead.
                var until = DateTime.Now.AddSeconds(10);
                while (!(File.Exists(Path.Combine(run, "COM3")) && File.Exists(Path.Combine(run, "DEV"))) && DateTime.Now < until) Thread.Sleep(50);
                var device = Start("mono", $"\"{sim}/DeviceSimulator.exe\" DEV \"{sim}/{table}\"", run);
                started.Add(device);
                // Task yields null if no line arrives within 20 seconds, so this assertion fails
                // instead of hanging.
                Assert.That(Task(device.StandardOutput.ReadLineAsync(), 20000), Does.StartWith("DeviceSimulator:"));

                var probe = Start("mono", $"\"{here}/DeviceProbe.exe\" {probeArgs}", run, p =>
                {
                    p.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(sim, "libptyshim.so");
                    p.EnvironmentVariables["MONO_IOMAP"] = "all";
                });
                started.Add(probe);
                // Both streams are drained asynchronously before WaitForExit so the probe cannot
                // block on a full pipe.
                var output = probe.StandardOutput.ReadToEndAsync();
                var errors = probe.StandardError.ReadToEndAsync();
                Assert.That(probe.WaitForExit(60000), Is.True, "probe did not finish");
                TestContext.Out.WriteLine(output.Result + errors.Result);
                Assert.That(probe.ExitCode, Is.EqualTo(0), errors.Result);
                // Output is split on '\n' with '\r' trimmed, so Does.Contain matches whole lines
                // exactly.
                return output.Result.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            }
            finally
            {
                // A process that exits between the HasExited check and Kill throws; those
                // exceptions are swallowed so cleanup still reaches the folder delete.
                foreach (var p in started) { try { if (!p.HasExited) p.Kill(); p.WaitForExit(5000); } catch (Exception e) when (e is InvalidOperationException || e is System.ComponentModel.Win32Exception) { } }
                Directory.Delete(run, true);
            }
        }

        /// <summary>
        /// On timeout the read task is left running and null is returned.
        /// </summary>
        static string Task(System.Threading.Tasks.Task<string> line, int ms) => line.Wait(ms) ? line.Result : null;

        static Process Start(string file, string args, string dir, Action<ProcessStartInfo> env = null)
        {
            var info = new ProcessStartInfo(file, args)
            {
                WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            // The optional callback adds environment variables before the process starts.
            env?.Invoke(info);
            return Process.Start(info);
        }
    }
}
