using System.CodeDom.Compiler;
using System.Reflection;
using System.Resources;


namespace Ixmetia.DTMKit.Controls 
{
	// A resource class, for looking up localized strings, etc.
	internal class Resource 
	{
		private static global::System.Resources.ResourceManager LocRM = new global::System.Resources.ResourceManager("Ixmetia.DTMKit.Controls.Resource", typeof(Resource).Assembly);

		// Returns the localized string for the given name.
		public static string GetString(string name)
		{
			// Returns null for a name no culture in the fallback chain defines; throws if no
			// resource set exists for this base name.
			return LocRM.GetString(name);
		}
	}
}
