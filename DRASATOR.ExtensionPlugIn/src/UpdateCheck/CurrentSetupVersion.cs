/*
 * Supplies the installed setup version read from the registry, or null.
 */
namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
	public class CurrentSetupVersion : ICurrentSetupVersion
	{

		System.Version ICurrentSetupVersion.Version => DrasatorRegistry.Version;
	}
}
