/*
 * Immutable event data carrying a progress value, its maximum and a description. The constructor
 * stores the values as given; nothing relates the value to the maximum or computes a percentage
 * from them.
 */
using System;

namespace DRASATOR.IDTMLib.ProgressBar
{
    public class ProgressBarEventArgs : EventArgs
    {
        #region private members

        private int mPercentValue;
        private int mProgressbarMax;
        private string mDescription;

        #endregion

        #region constructor

        public ProgressBarEventArgs( int value, int max, string description )
        {
            mPercentValue = value;
            mProgressbarMax = max;
            mDescription = description;
        }

        #endregion

        #region properties

        public int PercentValue { get { return mPercentValue; } }
        public int ProgressbarMax { get { return mProgressbarMax; } }
        public string Description { get { return mDescription; } }

        #endregion
    }
}
