// Stand-in for WMI (System.Management), which Mono doesn't implement. It answers the WMI classes
// the project asks for from this machine's own facts (/proc, the machine id, the OS version and
// serial ports); "SELECT ... FROM class [WHERE property = value]" is understood. No device-change
// events are reported here, so event watchers start and never fire.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ManagementException : Exception
	{
		public ManagementException (string message) : base (message)
		{
		}
	}

	public class ManagementObject
	{
		/// <summary>
		/// Each property value is computed anew whenever it is read, so a process that has ended
		/// since the query throws on access; WMI instead returns the values fetched when the query
		/// ran.
		/// </summary>
		private readonly Dictionary<string, Func<object>> mProperties;

		internal ManagementObject (Dictionary<string, Func<object>> properties) => mProperties = properties;

		public object this [string propertyName] =>
			mProperties.TryGetValue (propertyName, out var value) ? value () : throw new ManagementException ("Not found: " + propertyName);

		public IEnumerable<PropertyData> Properties => mProperties.Select (p => new PropertyData (p.Key, p.Value ()));
	}

	public class PropertyData
	{
		internal PropertyData (string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }
		public object Value { get; }
	}

	public class ManagementObjectCollection : IEnumerable<ManagementObject>
	{
		private readonly IEnumerable<ManagementObject> mObjects;

		internal ManagementObjectCollection (IEnumerable<ManagementObject> objects) => mObjects = objects;

		public int Count => mObjects.Count ();

		public IEnumerator<ManagementObject> GetEnumerator () => mObjects.GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	public class ManagementClass
	{
		private readonly string mPath;

		public ManagementClass (string path) => mPath = path;

		public ManagementObjectCollection GetInstances () => new ManagementObjectCollection (Wmi.Instances (mPath));
	}

	public class ManagementObjectSearcher : IDisposable
	{
		/// <summary>
		/// Only a single WHERE equality is understood, compared as text ignoring case; AND, OR and
		/// LIKE make the query fail with "Invalid query", whereas WQL accepts them.
		/// </summary>
		private static readonly Regex Query = new Regex (@"^\s*SELECT\s+.+?\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'?([^']*?)'?\s*)?$", RegexOptions.IgnoreCase);
		private readonly string mQuery;

		public ManagementObjectSearcher (string queryString) => mQuery = queryString;

		/// <summary>
		/// The scope is ignored, unlike in WMI, which runs the query in the named namespace.
		/// </summary>
		public ManagementObjectSearcher (string scope, string queryString) => mQuery = queryString;

		public ManagementObjectCollection Get ()
		{
			var match = Query.Match (mQuery);
			if (!match.Success)
				throw new ManagementException ("Invalid query");
			var instances = Wmi.Instances (match.Groups [1].Value);
			if (match.Groups [2].Success)
				instances = instances.Where (o => string.Equals (Convert.ToString (o [match.Groups [2].Value]), match.Groups [3].Value, StringComparison.OrdinalIgnoreCase));
			return new ManagementObjectCollection (instances.ToList ());
		}

		public void Dispose ()
		{
		}
	}

	public class WqlEventQuery
	{
		public WqlEventQuery (string queryOrEventClassName)
		{
		}
	}

	public class EventArrivedEventArgs : EventArgs
	{
	}

	public delegate void EventArrivedEventHandler (object sender, EventArrivedEventArgs e);

	public class ManagementEventWatcher
	{
		public ManagementEventWatcher (WqlEventQuery query)
		{
		}

		public event EventArrivedEventHandler EventArrived { add { } remove { } }

		public void Start ()
		{
		}

		public void Stop ()
		{
		}
	}

	internal static class Wmi
	{
		internal static IEnumerable<ManagementObject> Instances (string className)
		{
			switch (className) {
			case "Win32_Process":
				return Directory.GetDirectories ("/proc").Select (Path.GetFileName).Where (n => n.All (char.IsDigit)).Select (n => Process (int.Parse (n)));
			case "Win32_ComputerSystemProduct":
				return new [] { Object (("UUID", () => File.ReadAllText ("/etc/machine-id").Trim ())) };
			case "Win32_OperatingSystem":
				return new [] { Object (("Caption", () => Environment.OSVersion.Platform.ToString ()), ("Version", () => Environment.OSVersion.Version.ToString ())) };
			case "Win32_SerialPort":
			case "Win32_SerialPortConfiguration":
				return SerialPort.GetPortNames ().Select (p => Object (("DeviceID", () => p), ("Name", () => p))).ToList ();
			default:
				throw new ManagementException ("Invalid class: " + className);
			}
		}

		private static ManagementObject Process (int processId) => Object (
			("ProcessId", () => processId),
			// /proc/<pid>/stat: "pid (name) state ppid ..."; the name may hold spaces and brackets.
			("ParentProcessId", () => int.Parse (File.ReadAllText ($"/proc/{processId}/stat").Split (')').Last ().Split (' ') [2])),
			("ExecutablePath", () => Diagnostics.Process.GetProcessById (processId).MainModule?.FileName));

		private static ManagementObject Object (params (string Name, Func<object> Value) [] properties) =>
			new ManagementObject (properties.ToDictionary (p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase));
	}
}
