/*
 * Collects the points of one characteristic curve and keeps the largest X and Y seen.
 * Histogram2DControl.CreateChart2DCharacteristicCurve sizes its axes from XMaximum and YMaximum
 * and then plots Data.
 */
using System.Collections;
using System.Drawing;

namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// Represents the common characteristic curve.
    /// </summary>
    public class Histogram2DCharacteristicCurve
    {
		#region Fields

		private double mXMaximum;
		private double mYMaximum;

		private ArrayList mData = new ArrayList();

		#endregion

		#region Properties

		public double XMaximum
		{
			get
			{
				return mXMaximum;
			}
			set
			{
				mXMaximum = value;
			}
		}

		public double YMaximum
		{
			get
			{
				return mYMaximum;
			}
			set
			{
				mYMaximum = value;
			}
		}

		public ArrayList Data
		{
			get
			{
				return mData;
			}
		}

		public int DataPointCount
		{
			get
			{
				// Data i a PointF
				return mData.Count;
			}
		}

		#endregion


        /// <summary>
        /// Initializes an instance of the Histogram2DCharacteristicCurve class.
        /// </summary>
        public Histogram2DCharacteristicCurve()
        {
        }

		public void Add(PointF point)
		{
			mData.Add(point);
			// Both maxima start at 0 and only grow, so a curve with only negative points keeps
			// maxima of 0. Setting XMaximum or YMaximum directly can still lower them.
			if (point.Y > YMaximum)
			{
				YMaximum = point.Y;
			}
			if (point.X > XMaximum)
			{
				XMaximum = point.X;
			}
		}

    }
}
