namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// Presents Segment that is used to build histogram chart for including and displaying a pumps operating hours of the pump between two boundaries.
    /// </summary>
    public class HistogramSegment
    {
        #region Fields

        /// <summary>
        /// Boundaries in Q units, compared against the class boundaries in
        /// GetOperatingTimeOfSegment.
        /// </summary>
        private float mLeftBoundary;
        private float mRightBoundary;

        #endregion

        #region Constructor

        public HistogramSegment(float leftBoundary, float rightBoundary)
        {
            this.mRightBoundary = rightBoundary;
            this.mLeftBoundary = leftBoundary;
        }

        public float LeftBoundary
        {
            get
            {
                return this.mLeftBoundary;
            }
        }

        public float RightBoundary
        {
            get
            {
                return this.mRightBoundary;
            }
        }
        #endregion
    }
}
