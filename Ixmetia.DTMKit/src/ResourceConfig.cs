/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Ixmetia.DTMKit
{
	public class ResourceConfig
	{
		public ResourceConfig()
		{
		}		
	}


}
