using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using DTMSetup;
using DTMSetup.ArgumentParser;
using DTMSetup.Configuration;
using DTMSetup.InformationLogger;
using NUnit.Framework;

namespace DTMSetup.Tests
{
    [TestFixture]
    public class DTMSetupTests
    {
        private string mFolder;
        private string mOldDirectory;

        [SetUp]
        public void MakeFolder()
        {
            mFolder = Path.Combine(Path.GetTempPath(), "dtmsetup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mFolder);
            // RunInOwnDomain changes the process-wide current directory, so the old one is kept
            // for TearDown.
            mOldDirectory = Environment.CurrentDirectory;
        }

        [TearDown]
        public void RemoveFolder()
        {
            // Switch back before deleting the folder, which RunInOwnDomain made the current
            // directory.
            Environment.CurrentDirectory = mOldDirectory;
            Directory.Delete(mFolder, true);
        }

        private string Log { get { return File.ReadAllText(Path.Combine(mFolder, "SetupLogger.txt")); } }

        // Config keeps one static writer per process and never reopens it, so each in-process
        // run of the logger gets its own AppDomain (the log goes to the current directory).
        private void RunInOwnDomain(CrossAppDomainDelegate job)
        {
            // The new domain reuses this domain's setup so it resolves the same assemblies.
            AppDomain domain = AppDomain.CreateDomain("DTMSetup", null, AppDomain.CurrentDomain.SetupInformation);
            try {
                // This is set before the callback because the logger writes to the current
                // directory, which both domains share.
                Environment.CurrentDirectory = mFolder;
                domain.DoCallBack(job);
            } finally {
                // Unloading drops that domain's static writer, so the next run opens a fresh one.
                AppDomain.Unload(domain);
            }
        }

        [Test]
        public void ParsesEverySwitchForm()
        {
            var args = new Arguments(new[] {
                "-quiet", "--targetDir", "\"My Folder\"", "/languageCode:1031",
                "-uninstall=yes", "--help:'no'", "/quiet:again", "stray", "/last" });

            // "-quiet" is followed by a switch, so it becomes "true", and the later "/quiet:again"
            // does not replace it.
            Assert.AreEqual("true", args["QUIET"]);                  // -x, then flag, first value wins
            Assert.AreEqual("My Folder", args["targetDir"]);        // --x value, quotes stripped
            Assert.AreEqual("1031", args["languageCode"]);           // /x:v
            Assert.AreEqual("yes", args["uninstall"]);               // -x=v
            Assert.AreEqual("no", args["help"]);                     // --x:v, quotes stripped
            Assert.AreEqual("true", args["last"]);                   // trailing switch
            Assert.IsNull(args["stray"]);
            // The six keys are quiet, targetDir, languageCode, uninstall, help and last; "stray"
            // follows no switch and is dropped.
            Assert.AreEqual(6, args.ParameterKeys.Length);
            // Only the first colon splits name from value, so a drive path stays whole in either
            // form.
            Assert.AreEqual("C:\\x", new Arguments(new[] { "/targetDir:C:\\x" })["targetDir"]);
            Assert.AreEqual("C:\\x", new Arguments(new[] { "/targetDir", "C:\\x" })["targetDir"]);
        }

        [Test]
        public void LoggerAppendsLevelledLinesToSetupLoggerTxt()
        {
            File.WriteAllText(Path.Combine(mFolder, "SetupLogger.txt"), "earlier run\r\n");

            RunInOwnDomain(WriteTwoLines);

            string[] lines = File.ReadAllLines(Path.Combine(mFolder, "SetupLogger.txt"));
            Assert.AreEqual(3, lines.Length);
            Assert.AreEqual("earlier run", lines[0]);
            StringAssert.IsMatch(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}  \[INFO\] Message: started$", lines[1]);
            StringAssert.EndsWith("  [ERROR] Message: failed", lines[2]);
        }

        /// <summary>
        /// This is static so the delegate carries no fixture instance into the other domain.
        /// </summary>
        private static void WriteTwoLines()
        {
            Config.LoggerOpen();
            LoggerHandler.Info("started");
            LoggerHandler.Error("failed");
            Config.LoggerClose();
        }

        [Test]
        public void HelpAndUnknownOptionsLogTheUsage()
        {
            RunInOwnDomain(RunHelpAndUnknownOption);

            StringAssert.Contains("[INFO] Message: Syntax: Setup.exe [Options]", Log);
            StringAssert.Contains("[ERROR] Message: Option 'bogus' not known.", Log);
            // Both /help and the unknown option print the usage, so the syntax line appears
            // exactly twice.
            Assert.AreEqual(2, Log.Split(new[] { "Syntax: Setup.exe" }, StringSplitOptions.None).Length - 1);
            StringAssert.DoesNotContain("msi", Log);   // help ends before any package is looked for
        }

        private static void RunHelpAndUnknownOption()
        {
            // The private static entry point is called through reflection, with the argument array
            // wrapped as its one parameter.
            MethodInfo withoutGui = typeof(SetupDialog).GetMethod("StartSetupWithoutGUI", BindingFlags.NonPublic | BindingFlags.Static);
            Config.LoggerOpen();
            withoutGui.Invoke(null, new object[] { new[] { "/help" } });
            withoutGui.Invoke(null, new object[] { new[] { "--bogus" } });
            Config.LoggerClose();
        }

        [Test]
        public void ProgramUnderMonoLogsThatTheInstallerCannotBeCreated()
        {
            // Main creates the installer by ProgId before it reads its arguments; Mono has no
            // unmanaged activation, so the run ends in Main's catch and /help is never reached.
            var info = new ProcessStartInfo("mono", "\"" + typeof(SetupDialog).Assembly.Location + "\" /help") {
                UseShellExecute = false,
                WorkingDirectory = mFolder
            };
            // MONO_IOMAP=all makes Mono map Windows-style paths onto the file system.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info)) {
                Assert.IsTrue(process.WaitForExit(60000));
                // The exit code stays 0 even though the run failed; the failure shows only in the
                // log.
                Assert.AreEqual(0, process.ExitCode);
            }

            // The whole log is this one error line.
            StringAssert.IsMatch(@"^\S+ \S+  \[ERROR\] Message: Unmanaged activation is not supported\r?\n$", Log);
        }
    }
}
