// Stand-in for the frame's plug-in utility library (PWUtil5.clsRegistry): settings in the registry
// (Microsoft.Win32; under Mono its emulated registry).
using Microsoft.Win32;

namespace PWUtil5
{
    public static class clsRegistry
    {
        /// <summary>Reads HKEY_CURRENT_USER\path\section, value key; the default when it is missing.</summary>
        public static string GetSettingExt(string path, string section, string key, string defaultValue)
        {
            object value = GetRegValue(Registry.CurrentUser, path, section, key, defaultValue);
            return value == null ? defaultValue : value.ToString();
        }

        public static object GetRegValue(RegistryKey root, string mainSection, string section, string key, object defaultValue)
        {
            using (RegistryKey regKey = root.OpenSubKey(KeyPath(mainSection, section)))
            {
                return regKey == null ? defaultValue : regKey.GetValue(key, defaultValue);
            }
        }

        public static void SetRegValue(RegistryKey root, string mainSection, string section, string key, object value)
        {
            using (RegistryKey regKey = root.CreateSubKey(KeyPath(mainSection, section)))
            {
                regKey.SetValue(key, value);
            }
        }

        private static string KeyPath(string mainSection, string section)
        {
            return mainSection.TrimEnd('\\') + "\\" + section;
        }
    }
}
