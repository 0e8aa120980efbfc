/*
 * Wraps a drive status word and derives from it whether the pump drive is running. The
 * parameterless constructor marks the state unavailable.
 */
namespace DRASATOR.IDTMLib.DeviceInformation
{
    public class DriveStates
    {
        public DriveStates()
        {
            mIsDriveStateAvailable = false;
        }

        public DriveStates(int statusWord)
        {
            mStatusWord = statusWord;
            mIsDriveStateAvailable = true;
            // PumpDriveOnOff is 4, so only that bit counts. A status word of 0x0C gives 0x0C & 4 =
            // 4, which means running; 0x0B gives 0, which means stopped.
            mIsRunning = (statusWord & (int)StatusWordBits.PumpDriveOnOff) != 0;
        }

        #region fields

        private bool mIsDriveStateAvailable;
        private bool mIsRunning;
        private int mStatusWord = -1;
        #endregion

        #region public properties

        public bool IsRunning
        {
            get { return mIsRunning; }
        }

        public bool IsDriveStateAvailable
        {
            get { return mIsDriveStateAvailable; }
        }

        #endregion

        #region public functions

        /// <summary>
        /// Rebuilds from the status word; a clone of an unavailable state stays unavailable.
        /// </summary>
        public DriveStates Clone()
        {
            return mIsDriveStateAvailable ? new DriveStates(mStatusWord) : new DriveStates();
        }

        public bool IsEqualTo(DriveStates states)
        {
            // Compares the status words alone. Two unavailable states match, since both keep -1.
            return mStatusWord == states.mStatusWord;
        }
        #endregion
    }
}
