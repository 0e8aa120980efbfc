/*
 * Runs ComReg.exe as a child mono process against a fresh temporary folder that serves both as
 * HOME and as Mono's emulated machine registry, then checks the registry by reading Mono's
 * values.xml files directly. SetUp creates a randomly named folder and TearDown deletes it, so no
 * registry state carries from one test to the next. Run fails the test on any non-zero exit code
 * and returns stdout followed by stderr. KeyDir, Value and SetValue map hive-qualified key paths
 * onto that folder layout, to seed keys before a run and check them after. The version tests
 * depend on this assembly's AssemblyProduct attribute, which supplies the name, version and date.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using NUnit.Framework;

// ComReg reads "name, version, date" from the product attribute of the assembly it registers.
[assembly: AssemblyProduct("ComReg Tests, 1.2.3, 2024-05-06")]

namespace ComReg.Tests
{
	/// <summary>Runs ComReg.exe under Mono on a temporary emulated registry (HOME, MONO_REGISTRY_PATH).</summary>
	[TestFixture]
	public class ComRegTests
	{
		string root;
		string Machine => Path.Combine(root, "machine");
		static string BinDir => TestContext.CurrentContext.TestDirectory;
		static string ThisDll => Path.Combine(BinDir, "ComReg.Tests.dll");
		const string Fdt = @"LocalMachine\Software\DRASATOR\FDT";
		const string Host = @"LocalMachine\Software\QuaneVel Edition 2";

		[SetUp] public void SetUp() { root = Path.Combine(Path.GetTempPath(), "comreg-" + Path.GetRandomFileName()); Directory.CreateDirectory(root); }
		[TearDown] public void TearDown() { Directory.Delete(root, true); }

		string Run(params string[] args)
		{
			// Every argument is wrapped in double quotes, so a path that contains spaces still
			// reaches ComReg as a single argument.
			var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(BinDir, "ComReg.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
			{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			psi.EnvironmentVariables["HOME"] = root;
			psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Machine;
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (var p = Process.Start(psi))
			{
				// Both pipes are read to the end before WaitForExit, and the combined text becomes
				// the assertion message when the exit code is not 0.
				string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
				p.WaitForExit();
				Assert.That(p.ExitCode, Is.EqualTo(0), output);
				return output;
			}
		}

		// Mono keeps a key as a lower-case folder under its hive's folder, with its values in values.xml.
		string KeyDir(string key)
		{
			int i = key.IndexOf('\\');
			// Example: LocalMachine\Software\DRASATOR\FDT becomes
			// root/machine/LocalMachine/software/drasator/fdt. The hive name keeps its case, the
			// rest is lower-cased, and its backslashes become slashes.
			return Path.Combine(Machine, key.Substring(0, i), key.Substring(i + 1).ToLowerInvariant().Replace('\\', '/'));
		}

		string Value(string key, string name)
		{
			string file = Path.Combine(KeyDir(key), "values.xml");
			if (!File.Exists(file)) return null;
			// Returns null both when the key has no values.xml and when no value element has that
			// name, and the removal tests assert exactly that with Is.Null.
			return XDocument.Load(file).Root.Elements("value").Where(v => (string)v.Attribute("name") == name).Select(v => v.Value).FirstOrDefault();
		}

		void SetValue(string key, string name, string value)
		{
			Directory.CreateDirectory(KeyDir(key));
			// Overwrites the key's whole values.xml, so only the last value written to a key
			// survives; each call in these tests uses a different key.
			File.WriteAllText(Path.Combine(KeyDir(key), "values.xml"),
				new XElement("values", new XElement("value", new XAttribute("name", name), new XAttribute("type", "string"), value)).ToString());
		}

		[Test]
		public void RvThenUv_WritesThenRemovesVersionKeys()
		{
			Run("-rv", ThisDll);
			Assert.That(Value(Fdt, "VersionNumberComRegTests"), Is.EqualTo("1.2.3"));
			Assert.That(Value(Fdt, "VersionDateComRegTests"), Is.EqualTo("2024-05-06"));

			// The host key must already exist before -uv can set REGISTRYCHANGED, because
			// Rc_WithoutHostKey_CreatesNothing shows the tool never creates it.
			Directory.CreateDirectory(KeyDir(Host));
			Run("-uv", ThisDll);
			Assert.That(Value(Fdt, "VersionNumberComRegTests"), Is.Null);
			Assert.That(Value(Fdt, "VersionDateComRegTests"), Is.Null);
			Assert.That(Value(Host, "REGISTRYCHANGED"), Is.EqualTo("1"));
		}

		[Test]
		public void Rv_AssemblyWithoutProductAttribute_WritesNothing()
		{
			// This assembly lacks the product attribute, so -rv must not create the FDT key folder
			// at all.
			Run("-rv", Path.Combine(BinDir, "Ixmetia.ProtocolContract.dll"));
			Assert.That(Directory.Exists(KeyDir(Fdt)), Is.False);
		}

		[Test]
		public void Uv_NotRegistered_ReportsError()
		{
			Assert.That(Run("-uv", ThisDll), Does.Contain("Fehler beim Registrieren der Versions-Informationen"));
		}

		[Test]
		public void R_ComRegistrationFailingUnderMono_WritesNoVersionOrFlag()
		{
			Directory.CreateDirectory(KeyDir(Host));
			// Under Mono the COM step throws NotImplementedException, yet the process still exits
			// with 0 and prints the exception. Neither the version values nor the flag may be
			// written afterwards.
			Assert.That(Run("-r", ThisDll), Does.Contain("NotImplementedException"));
			Assert.That(Value(Fdt, "VersionNumberComRegTests"), Is.Null);
			Assert.That(Value(Host, "REGISTRYCHANGED"), Is.Null);
		}

		[Test]
		public void Rc_WithHostKey_SetsFlag()
		{
			Directory.CreateDirectory(KeyDir(Host));
			Run("-rc");
			Assert.That(Value(Host, "REGISTRYCHANGED"), Is.EqualTo("1"));
		}

		[Test]
		public void Rc_WithoutHostKey_CreatesNothing()
		{
			Assert.That(Run("-rc"), Does.Contain("not found"));
			Assert.That(Directory.Exists(KeyDir(Host)), Is.False);
		}

		[Test]
		public void D_RemovesDrasatorEntryWithoutCodeBaseAndOrphanedProgIdOnly()
		{
			// Only bad must be removed. It has a DRASATOR ProgID and an InprocServer32 key but no
			// CodeBase, while good has a CodeBase and other lacks a CodeBase but carries a
			// non-DRASATOR ProgID.
			const string bad = @"ClassesRoot\CLSID\{11111111-0000-0000-0000-000000000001}";
			const string good = @"ClassesRoot\CLSID\{11111111-0000-0000-0000-000000000002}";
			const string other = @"ClassesRoot\CLSID\{11111111-0000-0000-0000-000000000003}";
			SetValue(bad + @"\ProgID", "", "DRASATOR.Incomplete.1");
			Directory.CreateDirectory(KeyDir(bad + @"\InprocServer32"));
			SetValue(good + @"\ProgID", "", "DRASATOR.Complete.1");
			SetValue(good + @"\InprocServer32", "CodeBase", "file:///opt/x.dll");
			SetValue(other + @"\ProgID", "", "Other.Thing.1");
			Directory.CreateDirectory(KeyDir(other + @"\InprocServer32"));
			// ProgIDs: one whose class the first pass removes, one whose class stays.
			const string orphan = @"ClassesRoot\DRASATOR.Incomplete.1", kept = @"ClassesRoot\DRASATOR.Complete.1";
			SetValue(orphan + @"\CLSID", "", "{11111111-0000-0000-0000-000000000001}");
			SetValue(kept + @"\CLSID", "", "{11111111-0000-0000-0000-000000000002}");

			Run("-d");

			Assert.That(Directory.Exists(KeyDir(bad)), Is.False);
			Assert.That(Value(good + @"\InprocServer32", "CodeBase"), Is.EqualTo("file:///opt/x.dll"));
			Assert.That(Value(other + @"\ProgID", ""), Is.EqualTo("Other.Thing.1"));
			Assert.That(Directory.Exists(KeyDir(orphan)), Is.False);
			Assert.That(Value(kept + @"\CLSID", ""), Is.EqualTo("{11111111-0000-0000-0000-000000000002}"));
		}

		[Test]
		public void UnknownSwitch_DoesNothing()
		{
			// An unknown switch prints nothing, and it must not even create the HOME or registry
			// folders under root.
			Assert.That(Run("-bogus"), Is.Empty);
			Assert.That(Directory.GetFileSystemEntries(root), Is.Empty);
		}

		[Test]
		public void SetComPort_UnknownLanguage_ReportsErrorWithoutDialog()
		{
			// zz-qq-bad names no known culture, so the exception's name appears in the output
			// while the exit code stays 0.
			Assert.That(Run("-setcomport:zz-qq-bad"), Does.Contain("CultureNotFoundException"));
		}
	}
}
