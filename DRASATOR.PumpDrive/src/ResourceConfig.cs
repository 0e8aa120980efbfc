namespace DRASATOR.PumpDrive
{
	/// <summary>
	/// Summary description for ResourceConfig.
	/// </summary>
	public class ResourceConfig
	{
		/// <summary>
		/// Holds no state or members.
		/// </summary>
		public ResourceConfig()
		{
		}
	}
}
