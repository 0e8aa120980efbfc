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
        [TestCase(typeof(DRASATOR.IFSE.DTM.DTM), "DRASATOR.IFSE")]
        [TestCase(typeof(DRASATOR.CL30.DTM.DTM), "DRASATOR.CL30")]
        [TestCase(typeof(DRASATOR.PD20E.DTM.DTM), "DRASATOR.PD20E")]
        [TestCase(typeof(DRASATOR.Cl80.DTM.DTM), "DRASATOR.Cl80")]
        [TestCase(typeof(DRASATOR.CommDTM.DTM.DTM), "DRASATOR.CommDTM")]
        public void AReleasedDtmNoLongerHandlesAssemblyResolve(Type dtmType, string part)
        {
            // The DTM finds its install path in the registry, as its installer's script writes it; Mono keeps the
            // registry under HOME, here a folder of this test, which is TEMP too.
            string home = Path.Combine(Path.GetTempPath(), part + "-release-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("TEMP", home);
            string bin = Path.GetDirectoryName(dtmType.Assembly.Location);
            var setup = new ProcessStartInfo("sh", $"\"{Path.Combine(bin, $"../../../../../{part}/bin/Debug/net48/Data/setup-registry.sh")}\"") { UseShellExecute = false };
            using (var p = Process.Start(setup)) p.WaitForExit();

            var dtm = Activator.CreateInstance(dtmType);
            ((Jigfdt.Fdt100.IDtm)dtm).PrepareToRelease();

            // Mono keeps the event's delegate in "AssemblyResolve", the .NET Framework in "_AssemblyResolve".
            var field = typeof(AppDomain).GetField("AssemblyResolve", BindingFlags.Instance | BindingFlags.NonPublic)
                ?? typeof(AppDomain).GetField("_AssemblyResolve", BindingFlags.Instance | BindingFlags.NonPublic);
            var handlers = ((Delegate)field.GetValue(AppDomain.CurrentDomain))?.GetInvocationList() ?? new Delegate[0];
            Assert.That(handlers.Select(h => h.Target), Has.None.SameAs(dtm));
        }
    }
}
