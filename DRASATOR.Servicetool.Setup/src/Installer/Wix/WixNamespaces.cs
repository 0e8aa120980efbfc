/*
 * Holds the XML namespace that the manifest's bootstrapper-application elements use.
 */
using System.Xml.Linq;

namespace DRASATOR.Servicetool.Setup.Installer.Wix
{
	public static class WixNamespaces
	{
		public static readonly XNamespace Bal = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";
	}
}
