/*
 * Event data carrying an I/O progress value and its maximum, which only the constructor sets.
 */
using System;

namespace DRASATOR.LevelControlLib.Communication
{
    public class AfterIOExecutedEventArgs : EventArgs
    {
        public int CurrentProgressValue { get; private set; }
        public int ProgressMax { get; private set; }

        public AfterIOExecutedEventArgs(int currentProgressValue, int progressMax)
            : base()
        {
            CurrentProgressValue = currentProgressValue;
            ProgressMax = progressMax;
        }

        /// <summary>
        /// Leaves both values at zero.
        /// </summary>
        public AfterIOExecutedEventArgs()
        {
        }
    }
}
