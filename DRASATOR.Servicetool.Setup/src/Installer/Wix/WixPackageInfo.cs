/*
 * Extracts one package's attributes from a manifest element. Vital and Permanent are true only
 * when their attribute is exactly "yes", and a missing Version attribute leaves Version null.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace DRASATOR.Servicetool.Setup.Installer.Wix
{
	public class WixPackageInfo
	{
		public WixPackageInfo(XElement node)
		{
			if (node == null) throw new ArgumentNullException(nameof(node));

			PackageId = (string)node.Attribute("Package");
			Vital = (string)node.Attribute("Vital") == "yes";
			Permanent = (string)node.Attribute("Permanent") == "yes";
			DisplayName = (string)node.Attribute("DisplayName");

			var version = (string)node.Attribute("Version");
			// A malformed version string makes the Version constructor throw.
			if (version != null) Version = new Version(version);

			// Searches the whole owning document, so the element must belong to one. The package
			// counts as a prerequisite when any prerequisite element names its id.
			IsPrerequisite = node.Document.Root.Elements(WixNamespaces.Bal + "WixMbaPrereqInformation")
				.Any(x => (string)x.Attribute("PackageId") == PackageId);
		}

		public string DisplayName { get; }

		public bool IsPrerequisite { get; }

		public string PackageId { get; }

		public bool Permanent { get; set; }

		public Version Version { get; }

		public bool Vital { get; }
	}
}
