/*
 * Holds fixed resource prefix strings and a set of public static device identifier strings;
 * neither class carries instance state, so every value is read through the type itself.
 */
namespace DRASATOR.LevelControlLib
{
    public class Config
    {
        static Config()
        {
        }
        public static string DefaultResource
        {
            get { return "DRASATOR.DTMLib|Resource|"; }
        }

        public static string DefaultIconResource
        {
            get { return "DRASATOR.DTMLib|OCX.Icons|"; }
        }
    }

    public class DeviceIdentifications
    {
        public DeviceIdentifications()
        {
        }

        /// <summary>
        /// These identifiers are plain static fields, not constants or readonly, so any code can
        /// reassign them at runtime and every later reader sees the new value.
        /// </summary>
        public static string LevelControlDeviceId = "LC_I/O-CPU-Powsupply-Modul";
        public static string BoosterControlAdvancedDeviceId = "MCIII Module";
        public static string BoosterControlBasicDeviceId = "DPCII Module";
        public static string HMIDeviceId = "01108574";
        public static string MFPumpDTM = string.Empty;
        public static string HebeanlageAdvancedDTMId = string.Empty;
        public static string PumpensensorDeviceId = string.Empty;
        public static string LevelControlBasic2DeviceId = string.Empty;

    }
}
