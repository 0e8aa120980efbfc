/*
 * Holds one histogram class: its Q boundaries and its raw time counters in hundredths.
 * HistogramData builds these for the standstill column, each operating column and the error
 * column. It then sums their Years, Months, Days, Hours or TotalOperatingTimeInHours to get totals
 * and segment times.
 */
namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// Presents the DataRow from the histogram data.
    /// </summary>
    public class HistogramClass
    {
        /// <summary>
        /// Each raw counter is divided by this, so a stored 250 reads as 2.5.
        /// </summary>
        private const float VALUE_FACTOR = 100.0f;

        private float mLeftBoundary;
        private float mRightBoundary;
        private readonly long mMinutes;
        private readonly long mHours;
        private readonly long mDays;
        private readonly long mMonths;
        private readonly long mYears;

        public float LeftBoundary
        {
            get { return this.mLeftBoundary; }
        }

        public float RightBoundary
        {
            get { return this.mRightBoundary; }
        }

        /// <summary>
        /// Gets the total operating time of the class in hours.
        /// </summary>
        public float TotalOperatingTimeInHours
        {
            get
            {
                // A month counts as 30 days and a year as 12 months, and the minutes counter is
                // not included. For example, Hours 1.5, Days 2 and Months 0.5 give 1.5 + 48 + 360
                // = 409.5 hours.
                float hoursPure = this.Hours;
                float hours = this.Days * 24;
                float days = this.Months * 30 * 24;
                float months = this.Years * 12 * 30 * 24;

                return hoursPure + hours + days + months;
            }

        }
        public float Months
        {
            get
            {
                return this.mMonths / VALUE_FACTOR;
            }
        }

        public float Years
        {
            get
            {
                return this.mYears / VALUE_FACTOR;
            }
        }

        public float Days
        {
            get
            {
                return this.mDays / VALUE_FACTOR;
            }
        }

        /// <summary>
        /// Gets the hours without the decimal places.
        /// </summary>
        public float Hours
        {
            get
            {
                return this.mHours / VALUE_FACTOR;
            }
        }

        /// <summary>
        /// The boundaries are not checked. HistogramData gives the standstill class 0 to 0 and the
        /// error class QMax to float.MaxValue.
        /// </summary>
        public HistogramClass(float leftBoundary, float rightBoundary, long minutes,
                                long hours, long days, long months, long years)
        {
            this.mLeftBoundary = leftBoundary;
            this.mRightBoundary = rightBoundary;
            this.mMinutes = minutes;
            this.mHours = hours;
            this.mDays = days;
            this.mMonths = months;
            this.mYears = years;
        }
    }
}
