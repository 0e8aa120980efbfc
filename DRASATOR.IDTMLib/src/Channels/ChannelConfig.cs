using System;

namespace DRASATOR.IDTMLib.Channels
{
    /// <summary>
    /// This class contains the necesariy channel Information.
    /// </summary>
    public class ChannelConfig
    {
        public ChannelConfig()
        {
        }

        /// <summary>
        /// Public static fields, so any caller can change these names and indexes for the whole
        /// process.
        /// </summary>
        public static String LowLevelChannelName = "COMPORT";
        public static String HighLevelChannelName = "Pump Drive Channel";
        public static int HIGHLEVEL_CHANNEL_INDEX = 0;
        public static int LOWLEVEL_CHANNEL_INDEX = 1;
    }
}
