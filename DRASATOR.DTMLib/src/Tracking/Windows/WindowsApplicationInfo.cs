/*
 * Collects identifying data synchronously through WMI when constructed. The client device id comes
 * from the system UUID of Win32_ComputerSystemProduct passed through Sha1String. The OS caption
 * and version come from Win32_OperatingSystem. Application name and version come from
 * GetApplicationNameWithVersion. Each value is computed once and exposed through read-only
 * overrides.
 */
using System;
using System.Linq;
using System.Management;
using System.Reflection;

namespace DRASATOR.DTMLib.Tracking.Windows
{
	public class WindowsApplicationInfo : ApplicationInfo
	{
		public WindowsApplicationInfo( )
		{
			ClientDeviceId = GetClientDeviceId( );

			Tuple<string, string> osWithVersion = GetOperatingSystemWithVersion( );
			OperatingSystem = osWithVersion.Item1;
			OSVersion = osWithVersion.Item2;

			Tuple<string, string> appWithVersion = GetApplicationNameWithVersion( );
			ApplicationName = appWithVersion.Item1;
			ApplicationVersion = appWithVersion.Item2;
		}

		/// <summary>
		/// The initializer runs first, but the constructor then overwrites it with the name from
		/// GetApplicationNameWithVersion.
		/// </summary>
		public override string ApplicationName { get; } = "QuaneVel";

		public override string ApplicationVersion { get; }

		public override string ClientDeviceId { get; }

		public override string OperatingSystem { get; }

		public override string OSVersion { get; }

		static ManagementObject GetFirstWmiObject( string path )
		{
			// First throws InvalidOperationException when WMI returns no instances of the class.
			return new ManagementClass( path ).GetInstances( ).Cast<ManagementObject>( ).First( );
		}

		static Tuple<string,string> GetApplicationNameWithVersion( )
		{
			Assembly app = Assembly.GetEntryAssembly( );
			return Tuple.Create<string,string>( "Application", "ApplicationVersion" );
		}

		static Tuple<string, string> GetOperatingSystemWithVersion( )
		{
			// https://msdn.microsoft.com/en-us/library/aa394239(v=vs.85).aspx
			ManagementObject os = GetFirstWmiObject( "Win32_OperatingSystem" );
			return Tuple.Create( os["Caption"].ToString( ), os["Version"].ToString( ) );
		}

		/// <summary>
		/// Computes the SHA1 hash of the system UUID reported by WMI.
		/// </summary>
		/// <returns>A string containing the SHA1 hash computed from the system UUID.</returns>
		static string GetClientDeviceId( )
		{
			// https://msdn.microsoft.com/en-us/library/aa394105(v=vs.85).aspx
			ManagementObject compInfo = GetFirstWmiObject( "Win32_ComputerSystemProduct" );
			// Only the result of Sha1String, not the UUID itself, becomes ClientDeviceId.
			string uuid = compInfo["uuid"].ToString( );
			return Sha1String( uuid );
		}
	}
}
