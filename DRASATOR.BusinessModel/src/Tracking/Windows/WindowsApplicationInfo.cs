/*
 * Gathers the client machine and host application details once, in the constructor: the hardware
 * UUID passed through Sha1String as the device id, the OS caption and version from WMI, and the
 * product name and version from the parent process's executable, falling back to "(unknown)" for
 * both when that executable cannot be found.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using Ixmetia.DTMKit.Helper;

namespace DRASATOR.BusinessModel.Tracking.Windows
{
	public class WindowsApplicationInfo : ApplicationInfo
	{
		public WindowsApplicationInfo ()
		{
			ClientDeviceId = GetClientDeviceId ();

			Tuple<string, string> operatingSystemWithVersion = GetOperatingSystemWithVersion ();
			OperatingSystem = operatingSystemWithVersion.Item1;
			OSVersion = operatingSystemWithVersion.Item2;

			Tuple<string, string> applicationNameWithVersion = GetApplicationNameWithVersion ();
			ApplicationName = applicationNameWithVersion.Item1;
			ApplicationVersion = applicationNameWithVersion.Item2;
		}

		public override string ApplicationName { get; }
		public override string ApplicationVersion { get; }
		public override string ClientDeviceId { get; }
		public override string OperatingSystem { get; }
		public override string OSVersion { get; }

		private static Tuple<string, string> GetApplicationNameWithVersion ()
		{
			// Name and version come from the parent process, not this one; a parent id of 0 or no
			// executable path gives the fallback pair.
			var parentProcessId = ProcessHelper.GetParentProcess (Process.GetCurrentProcess ().Id);
			if (parentProcessId != 0) {
				var executable = ProcessHelper.GetProcessExecutable (parentProcessId);
				if (executable != null) {
					var versionInfo = FileVersionInfo.GetVersionInfo (executable);
					return Tuple.Create (versionInfo.ProductName, versionInfo.ProductVersion);
				}
			}

			return Tuple.Create (Unknown, Unknown);
		}

		private static string GetClientDeviceId ()
		{
			var uuid = GetFirstWmiObject (@"Win32_ComputerSystemProduct")["uuid"].ToString ();
			return Sha1String (uuid);
		}

		private static ManagementObject GetFirstWmiObject (string path)
		{
			var objectInstances = new ManagementClass (path).GetInstances ();
			// First throws InvalidOperationException when the WMI class has no instances, so
			// construction then fails.
			return objectInstances.Cast<ManagementObject> ().First ();
		}

		private static Tuple<string, string> GetOperatingSystemWithVersion ()
		{
			var osInstance = GetFirstWmiObject (@"Win32_OperatingSystem");
			return Tuple.Create (osInstance["Caption"].ToString (), osInstance["Version"].ToString ());
		}

		private const string Unknown = "(unknown)";
	}
}
