using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using NUnit.Framework;

namespace DeviceDTMs.Tests
{
    /// <summary>
    /// A frame creates and releases DTMs many times in one process; a released DTM must leave no
    /// handler behind on the process-wide events.
    /// </summary>
    public class ReleaseTests
    {
        [TestCase(typeof(DRASATOR.IFSE.DTM.DTM))]
        [TestCase(typeof(DRASATOR.CL30.DTM.DTM))]
        [TestCase(typeof(DRASATOR.PD20E.DTM.DTM))]
        [TestCase(typeof(DRASATOR.Cl80.DTM.DTM))]
        [TestCase(typeof(DRASATOR.CommDTM.DTM.DTM))]
        public void AReleasedDtmNoLongerHandlesAssemblyResolve(Type dtmType)
        {
            // The DTM finds its install path in the registry, as its installer's script wrote it (RegistrySetUp).
            var dtm = Activator.CreateInstance(dtmType);
            ((Jigfdt.Fdt100.IDtm)dtm).PrepareToRelease();

            // Mono keeps the event's delegate in "AssemblyResolve", the .NET Framework in "_AssemblyResolve".
            var field = typeof(AppDomain).GetField("AssemblyResolve", BindingFlags.Instance | BindingFlags.NonPublic)
                ?? typeof(AppDomain).GetField("_AssemblyResolve", BindingFlags.Instance | BindingFlags.NonPublic);
            var handlers = ((Delegate)field.GetValue(AppDomain.CurrentDomain))?.GetInvocationList() ?? new Delegate[0];
            Assert.That(handlers.Select(h => h.Target), Has.None.SameAs(dtm));
        }
    }

    /// <summary>
    /// Mono keeps the machine registry in MONO_REGISTRY_PATH and reads a key once: a folder of this run, where the
    /// DTMs' installer scripts write before any test; the DTMs unpack their descriptions under TEMP, the same folder.
    /// </summary>
    [SetUpFixture]
    public class RegistrySetUp
    {
        [OneTimeSetUp]
        public void RunTheInstallerScripts()
        {
            string run = Path.Combine(Path.GetTempPath(), "device-dtms-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", run);
            Environment.SetEnvironmentVariable("TEMP", run);
            foreach (string part in new[] { "DRASATOR.IFSE", "DRASATOR.CL30", "DRASATOR.PD20E", "DRASATOR.Cl80", "DRASATOR.CommDTM" })
            {
                string script = Path.Combine(TestContext.CurrentContext.TestDirectory, $"../../../../../{part}/bin/Debug/net48/Data/setup-registry.sh");
                using (var p = Process.Start(new ProcessStartInfo("sh", $"\"{script}\"") { UseShellExecute = false })) p.WaitForExit();
            }
        }
    }
}
