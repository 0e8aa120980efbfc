/*
 * An empty class with only a parameterless constructor and no configuration data.
 */
using DRATEREX.MC15;

namespace DRATEREX.MC15
{
	public class ResourceConfig
	{
		public ResourceConfig()
		{
		}
	}
}
