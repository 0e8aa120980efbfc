/*
 * Holds the result of a histogram read: the dimension count, the element type, the dimension
 * limits in the order they were added, and a two-dimensional value grid sized from the first two
 * limits. HistogramCommandManager fills it, and ReadHistogramDataModbusCommand reads single values
 * from it.
 */
using System;
using System.Linq;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class HistogramInfo
	{
		private ushort mNumberOfDimensions;
		private System.Collections.ArrayList mDimensionLimits = new System.Collections.ArrayList();
		private object[,] mHistogramData;
		private FileRecordElementType mElementType;

		public ushort NumberOfDimensions
		{
			get { return mNumberOfDimensions; }
			set { mNumberOfDimensions = value; }
		}

		public ushort[] DimensionLimits
		{
			get
			{
				if (mDimensionLimits.Count > 0)
				{
					// A new array is built on every call, so changing the returned array does not
					// change the stored limits.
					return (ushort[])mDimensionLimits.ToArray(typeof(ushort));
				}

				return new ushort[0];
			}
		}

		public FileRecordElementType ElementType
		{
			get { return mElementType; }
			set { mElementType = value; }
		}

		public void AddDimensionLimit(ushort dimensionLimit)
		{
			mDimensionLimits.Add(dimensionLimit);
		}

		public object[,] CreateHistogramDataArray()
		{
			ushort[] dimensionLimits = DimensionLimits;

			if (dimensionLimits.Length == 2)
			{
				mHistogramData = new object[dimensionLimits[0], dimensionLimits[1]];
			}
			else
			{
				throw new Exception("Histogram only supports 2 Dimensions at the moment.");
			}

			return mHistogramData;
		}

		public object GetHistogramValue(ushort indexDimension1, ushort indexDimension2)
		{
			// This throws NullReferenceException before CreateHistogramDataArray has run, and
			// IndexOutOfRangeException for indices beyond the limits.
			return mHistogramData[indexDimension1, indexDimension2];
		}
	}
}
