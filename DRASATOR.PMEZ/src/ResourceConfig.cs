/*
 * Empty class whose only member is a constructor that does nothing.
 */
namespace DRASATOR.PMEZ
{
    public class ResourceConfig
	{
		public ResourceConfig()
		{
		}
	}
}
