/*
 * Pairs a chart position with its text. Histogram2DControl plots PointF as a load-spectrum bar and
 * shows Label, the class percentage with one decimal, above the bar followed by " %".
 */
using System.Drawing;

namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// A point wit hthe label for the histogram curve.
    /// </summary>
    public struct Histogram2DCurvePoint
    {
        #region Fields

        private string mLabel;
        private PointF mPointF;

        #endregion

        #region Public Properties

        public string Label
        {
            get
            {
                return mLabel;
            }
        }

        public PointF PointF
        {
            get
            {
                return mPointF;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The fields are set only here, so a point cannot change after it is built.
        /// </summary>
        public Histogram2DCurvePoint(float x, float y, string label)
        {
            mPointF = new PointF(x, y);

            mLabel = label;
        }

        #endregion
    }
}
