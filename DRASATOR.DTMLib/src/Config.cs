/*
 * Static settings shared by the library: channel indexes forwarded from ChannelConfig, resource
 * key prefixes, brand colours, a lazily created registry accessor, the IO results logger name, and
 * user folder details. Resource prefixes are joined with a key name, for example DefaultResource +
 * "ERR_TEXT_WRONG_DEVICE_FAMILY_CONNECTED", to form the lookup string.
 */
using DRASATOR.GUILib;
using Ixmetia.DTMKit.Util;
using System.Drawing;

namespace DRASATOR.DTMLib
{
    public class Config
    {
        public static int HIGHLEVEL_CHANNEL_INDEX
        {
            get { return DRASATOR.IDTMLib.Channels.ChannelConfig.HIGHLEVEL_CHANNEL_INDEX; }
        }

        /// <summary>
        /// The pump-control channel is the low-level channel in ChannelConfig.
        /// </summary>
        public static int PUMP_CONTROL_CHANNEL_INDEX
        {
            get { return DRASATOR.IDTMLib.Channels.ChannelConfig.LOWLEVEL_CHANNEL_INDEX; }
        }

        public static string Vendor
        {
            get
            {
                return "DRASATOR";
            }
        }

        public static string DefaultResource
        {
            get
            {
                return "DRASATOR.DTMLib|Resource|";
            }
        }

        public static string DefaultIconResource
        {
            get
            {
                return "DRASATOR.DTMLib|OCX.Icons|";
            }
        }

        public static Color DRASATORBlue = KSBUIStyles.DRASATORBlue;
        public static Color DRASATORGray = KSBUIStyles.DRASATORGray;
        public static Color DRASATORWhite = KSBUIStyles.DRASATORWhite;

        /// <summary>
        /// Created on the first read of Registry for the Software\DRASATOR key and reused
        /// afterwards.
        /// </summary>
        private static Ixmetia.DTMKit.Util.Registry mRegistry = null;
        public static Registry Registry
        {
            get
            {
                if (mRegistry == null)
                {
                    mRegistry = new Registry(@"Software\DRASATOR");
                }
                return mRegistry;
            }
        }

        public static string IOResultsLoggerName
        {
            get { return "IOResults"; }
        }

        public static string PathToUserFolderDirectory
        {
            // Sits under the roaming application data folder of the current user.
            get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\DRASATOR\Servicetool"; }
        }

        public static string PrefixForUserSettingsFiles
        {
            get { return "UserConfig"; }
        }
    }
}
