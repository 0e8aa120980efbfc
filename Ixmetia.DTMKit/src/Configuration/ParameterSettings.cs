/*
 * Holds parameter-handling settings that are fixed once the object is built: reset-after-change
 * value, wait before reload, clock availability, offline and online dependency comparison,
 * encryption and scaling. It also holds one settable flag for zipping the pump status CSV. The
 * parameterless constructor keeps the field defaults. The five-argument constructor sets every
 * field and turns zipping on. The seven-argument constructor chains to it and adds the two auto
 * properties.
 */
namespace Ixmetia.DTMKit.Configuration
{
    public class ParameterSettings
    {
        /// <summary>
        /// Defaults to 20 when the parameterless constructor is used.
        /// </summary>
        private int mResetAfterChangeVal = 20;
        /// <summary>
        /// Defaults to true, unlike the other boolean settings, which start false.
        /// </summary>
        private bool mClockAvailability = true;
        /// <summary>
        /// Stays 0 unless one of the argument-taking constructors sets it.
        /// </summary>
        private int mWaitBeforeReloadData;
        private bool mDoCompareDependenciesOffline;
        private bool mDoCompareDependenciesOnline;

        public ParameterSettings()
        {
        }

        /// <summary>
        /// Only this constructor turns on zipping of the pump status CSV; the parameterless one
        /// leaves it false.
        /// </summary>
        public ParameterSettings(int resetAfterChangeVal, int waitBeforeReloadData, bool clockAvailability, bool doCompareDependenciesOffline, bool doCompareDependenciesOnline)
        {
            mResetAfterChangeVal = resetAfterChangeVal;
            mWaitBeforeReloadData = waitBeforeReloadData;
            mClockAvailability = clockAvailability;
            mDoCompareDependenciesOffline = doCompareDependenciesOffline;
            mDoCompareDependenciesOnline = doCompareDependenciesOnline;
            ZipCsvFileForPumpStatusAnalysis = true;
        }

        public ParameterSettings(int resetAfterChangeVal, int waitBeforeReloadData, bool clockAvailability, bool doCompareDependenciesOffline, bool doCompareDependenciesOnline, bool encryptionActivated, bool autoScalingToAbsolute)
            : this(resetAfterChangeVal, waitBeforeReloadData, clockAvailability, doCompareDependenciesOffline, doCompareDependenciesOnline)
        {
            // This runs after the chained constructor, so zipping is already on for this
            // constructor too.
            EncryptionActivated = encryptionActivated;
            AutoScalingToAbsolute = autoScalingToAbsolute;
        }

        /// <summary>
        /// Get-only auto properties can be set only in a constructor. Only the seven-argument
        /// constructor sets these two, so they are false otherwise.
        /// </summary>
        public bool EncryptionActivated { get; }

        public bool AutoScalingToAbsolute { get; }

        public int ResetAfterChangeVal
        {
            get { return mResetAfterChangeVal; }
        }

        public int WaitBeforeReloadData
        {
            get { return mWaitBeforeReloadData; }
        }

        public bool ClockAvailability
        {
            get { return mClockAvailability; }
        }

        public bool DoCompareDependenciesOffline
        {
            get { return mDoCompareDependenciesOffline; }
        }

        public bool DoCompareDependenciesOnline
        {
            get { return mDoCompareDependenciesOnline; }
        }

        /// <summary>
        /// The only settable member; everything else is fixed when the object is built.
        /// </summary>
        public bool ZipCsvFileForPumpStatusAnalysis { get; set; }
    }
}
