using System;

namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
	public class SetupVersion : IComparable<SetupVersion>
	{
		public SetupVersion(Uri uri, Version version)
		{
			DownloadUri = uri;
			Version = version;
		}
		
		public Uri DownloadUri { get; private set; }

		/// <summary>
		/// Number, that identifies uniquely a released software version. 
		/// </summary>
		public Version Version { get; private set; }

		/// <summary>
		/// Ordering is by version only; the download URI does not take part. A null other throws.
		/// </summary>
		int IComparable<SetupVersion>.CompareTo(SetupVersion other) => Version.CompareTo(other.Version);
	}
}
