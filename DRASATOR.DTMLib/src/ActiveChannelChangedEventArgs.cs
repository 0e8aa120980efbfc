using System;

namespace DRASATOR.DTMLib
{
    /// <summary>
    /// Names the channel that became the active one.
    /// </summary>
    public class ActiveChannelChangedEventArgs : EventArgs
    {
        public ActiveChannelChangedEventArgs(int activeChannelIndex)
        {
            ActiveChannelIndex = activeChannelIndex;
        }

        public int ActiveChannelIndex { get; }
    }
}
