using System.IO;
using NUnit.Framework;

namespace DRASATOR.Tests
{
    [TestFixture]
    public class WixDPInstTests
    {
        [Test]
        public void RunsTheToolInItsOwnFolderAndMapsItsExitCode()
        {
            string exe = typeof(WixDPInst.Program).Assembly.Location;
            string folder = Path.GetDirectoryName(exe);
            string tool = Path.Combine(Path.GetTempPath(), "dpinst-tool-" + System.Guid.NewGuid().ToString("N") + ".sh");
            File.WriteAllText(tool, "#!/bin/sh\npwd > \"$0.cwd\"\nprintf '%s|' \"$@\" > \"$0.args\"\nexit 3\n");
            File.SetAttributes(tool, FileAttributes.Normal);
            System.Diagnostics.Process.Start("chmod", "+x " + tool).WaitForExit();

            var (exitCode, output) = MonoRun.Run(exe, "\"" + tool + "\" /q /path \"a b\"");

            StringAssert.Contains("Working directory: " + folder, output);
            StringAssert.Contains("Starting: " + tool + " /q /path \"a b\"", output);
            StringAssert.Contains("DPInstall returned: 0x00000003", output);
            StringAssert.Contains("Our return code: OK", output);
            Assert.AreEqual(0, exitCode);
            Assert.AreEqual(folder, File.ReadAllText(tool + ".cwd").Trim());
            Assert.AreEqual("/q|/path|a b|", File.ReadAllText(tool + ".args").Trim());
        }
    }
}
