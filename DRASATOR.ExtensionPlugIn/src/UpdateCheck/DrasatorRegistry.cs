using System;
using Microsoft.Win32;

namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
	/// <summary>
	/// Allows retrieving and storing values in the current user registry. 
	/// </summary>
	public static class DrasatorRegistry
	{
		private const string DRASATORSection = @"Software\DRASATOR\ServiceTool";

		private const string VersionSubKey = "Version";
		private const string UpdateCheckOnStartup = "UpdateCheckOnStartup";

        /// <summary>
        /// Provides the version number of the ServiceTool from Registry, if available, else null.
        /// </summary>
        public static Version Version
        {
			get
			{
			    // A missing value reads as an empty string, which fails to parse and yields null
			    // rather than an exception.
			    bool parseSuccessful = Version.TryParse(DRASATORRegKey.GetValue(VersionSubKey, string.Empty).ToString(), out Version value);
				return parseSuccessful ? value : null;
            }
		}

        /// <summary>
        /// Indicates whether the auto update check feature is enabled on ServiceTool startup. Defaults to True.
        /// </summary>
	    public static bool UpdateCheckEnabled
	    {
	        // When the value is absent this defaults to true; a stored string that is not "True"
	        // or "False" makes bool.Parse throw.
	        get => bool.Parse((string)DRASATORRegKey.GetValue(UpdateCheckOnStartup, true.ToString()));
	        set => DRASATORRegKey.SetValue(UpdateCheckOnStartup, value.ToString());
	    }
		
        /// <summary>
        /// CreateSubKey opens the key or creates it, so each access works even on a first run.
        /// </summary>
        private static RegistryKey DRASATORRegKey => Registry.CurrentUser.CreateSubKey(DRASATORSection);
    }
}
