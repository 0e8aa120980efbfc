/*
 * Keeps the automatic scan settings as static state and copies them to and from HKEY_CURRENT_USER.
 * LoadSettingsFromRegistry reads the flags and default port, keeping current values for missing or
 * unparsable entries. It then rebuilds COMPorts from numbered values in a subkey.
 * SaveSettingsToRegistry writes everything back as strings, creating the keys if needed, and
 * DeleteCOMPortsRegistryKey removes the port subkey.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace DRASATOR.CommDTM.Controls
{
    /// <summary>
    /// The automatic scan settings the extension plug-in reads (its Configurations/AddInBase), kept
    /// in the same registry key so that this dialog and the plug-in share them.
    /// </summary>
    public static class AutomaticScanConfigurations
    {
        public const string DefaultResources = "DRASATOR.DTMLib|Resource|";
        private const string SettingsKey = @"Software\QuaneVel\QuaneVel 5.0\ExtensionSettings";
        private const string COMPortsKey = SettingsKey + @"\COMPorts";

        public static bool DoAutomaticScanAfterQuanevelStart { get; set; }
        public static bool StopAutomaticScanAfterFirstDetectedDevice { get; set; }
        /// <summary>
        /// Only this flag starts true; the other flags start false and the default port null until
        /// loaded.
        /// </summary>
        public static bool AutoDetectCOMPort { get; set; } = true;
        public static string DefaultCOMPort { get; set; }
        public static Dictionary<string, string> COMPorts { get; } = new Dictionary<string, string>();

        public static void LoadSettingsFromRegistry()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey))
            {
                if (key != null)
                {
                    // A missing or non-string value gives null, TryParse fails and the current
                    // value stays. Saved values are bool.ToString() output such as True, which
                    // TryParse reads back.
                    DoAutomaticScanAfterQuanevelStart = bool.TryParse(key.GetValue("AutoScanAtQuanevelStart") as string, out bool b) ? b : DoAutomaticScanAfterQuanevelStart;
                    StopAutomaticScanAfterFirstDetectedDevice = bool.TryParse(key.GetValue("StopAutoScanAfterFirstDetectedDevice") as string, out b) ? b : StopAutomaticScanAfterFirstDetectedDevice;
                    AutoDetectCOMPort = bool.TryParse(key.GetValue("AutoDetectCOMPort") as string, out b) ? b : AutoDetectCOMPort;
                    // A null port is saved as an empty string (688), which then loads back as
                    // empty rather than null.
                    DefaultCOMPort = key.GetValue("DefaultCOMPort") as string ?? DefaultCOMPort;
                }
            }

            // Cleared even when the subkey is missing, leaving an empty dictionary.
            COMPorts.Clear();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(COMPortsKey))
            {
                // COMPort1, COMPort2, ... up to the first missing one, as the plug-in reads them.
                for (int i = 1; key != null && !string.IsNullOrEmpty(key.GetValue("COMPort" + i) as string); i++)
                {
                    // For example, values COMPort1, COMPort2 and COMPort4 load only the first two,
                    // since the loop stops at the gap.
                    COMPorts.Add("COMPort" + i, (string)key.GetValue("COMPort" + i));
                }
            }
        }

        public static void SaveSettingsToRegistry()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                key.SetValue("AutoScanAtQuanevelStart", DoAutomaticScanAfterQuanevelStart.ToString());
                key.SetValue("StopAutoScanAfterFirstDetectedDevice", StopAutomaticScanAfterFirstDetectedDevice.ToString());
                key.SetValue("AutoDetectCOMPort", AutoDetectCOMPort.ToString());
                key.SetValue("DefaultCOMPort", DefaultCOMPort ?? string.Empty);
            }

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(COMPortsKey))
            {
                // Values already in the key but absent from the dictionary stay. If the key held
                // COMPort1 to COMPort3 and the dictionary two ports, COMPort3 remains and is
                // loaded again later.
                foreach (var comPort in COMPorts)
                {
                    key.SetValue(comPort.Key, comPort.Value);
                }
            }
        }

        public static void DeleteCOMPortsRegistryKey()
        {
            // False means no exception when the subkey does not exist.
            Registry.CurrentUser.DeleteSubKeyTree(COMPortsKey, false);
        }
    }
}
