using System.Reflection;

namespace DRASATOR.VdmaImport
{
    /// <summary>
	/// Provide access all configuration (file) information.
	/// </summary>
	public class Config
	{
		/// <summary>
		/// Get the path where resource files are located, although some resources may not even be files but e.g. in own assemblies.
		/// </summary>
		public static string DefaultResource
		{
			get
			{
				// The value is three pipe-separated fields, the assembly file location, the
				// assembly name and "Resource", and it ends with a trailing pipe.
				return $"{Assembly.GetExecutingAssembly().Location}|{Assembly.GetExecutingAssembly().GetName().Name}|Resource|";
			}
		}
    }
}
