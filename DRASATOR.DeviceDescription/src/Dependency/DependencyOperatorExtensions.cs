/*
 * Evaluates a DependencyOperator against a dataset value and a compare value, with overloads for
 * uint, int, double and string. The uint overload handles the bit operators itself and passes the
 * ordering and equality operators to the int overload. Double equality uses a fixed tolerance,
 * while strings support only Equal and ExclusiveOr. Any operator that an overload does not handle
 * returns false.
 */
using System;

namespace DRASATOR.DeviceDescription.Dependency
{
	public static class DependencyOperatorExtensions
	{
		/// <summary>
		/// This is an absolute tolerance: two doubles closer than 0.0000001 count as equal,
		/// whatever their size.
		/// </summary>
		private const double TOLERANCE = 0.0000001; // Has to be in sync with Defaults.Tolerance

		#region uint -> uint

		public static bool CompareValues(this DependencyOperator dependencyOperator, uint datasetValue, uint valueToCompare)
		{
			switch(dependencyOperator)
			{
				case DependencyOperator.Equal:
				case DependencyOperator.Less:
				case DependencyOperator.More:
				case DependencyOperator.ExclusiveOr:
				case DependencyOperator.MoreOrEqual:
				case DependencyOperator.LessOrEqual:
					return CompareValues(dependencyOperator, (int)datasetValue, (int)valueToCompare);
				case DependencyOperator.Set:
				case DependencyOperator.BitwiseAnd:
					// Every bit of the compare value must be set. For example, 5 (0101) with 1
					// (0001) gives 0001, which is true; 5 with 3 (0011) gives 0001, not 0011,
					// which is false.
					return (datasetValue & valueToCompare) == valueToCompare;
				case DependencyOperator.NotSet:
				case DependencyOperator.BitwiseNot:
					// Every bit of the compare value must be clear. For example, 4 (0100) with 3
					// (0011) gives ~4 & 3 = 3, which is true.
					return (~datasetValue & valueToCompare) == valueToCompare;
				case DependencyOperator.BitwiseOr:
					// True when at least one compare bit is set; for example, 5 with 3 gives 1,
					// which is true.
					return (datasetValue & valueToCompare) != 0;
				case DependencyOperator.BitwiseXOr:
					// True when no compare bit is set, so a compare value of 0 always passes.
					return (datasetValue & valueToCompare) == 0;
				default:
					return false;
			}
		}

		#endregion

		#region int -> int

		/// <summary>
		/// Handles only the six ordering and equality operators, with ExclusiveOr meaning
		/// not-equal. Bit operators reach the default and return false.
		/// </summary>
		public static bool CompareValues(this DependencyOperator dependencyOperator, int datasetValue, int valueToCompare)
		{
			switch (dependencyOperator)
			{
				case DependencyOperator.Equal:
					return datasetValue == valueToCompare;

				case DependencyOperator.Less:
					return datasetValue < valueToCompare;

				case DependencyOperator.LessOrEqual:
					return datasetValue <= valueToCompare;

				case DependencyOperator.More:
					return datasetValue > valueToCompare;

				case DependencyOperator.MoreOrEqual:
					return datasetValue >= valueToCompare;

				case DependencyOperator.ExclusiveOr:
					return datasetValue != valueToCompare;

				default:
					return false;
			}
		}

		#endregion

		#region double -> double

		public static bool CompareValues(this DependencyOperator dependencyOperator, double datasetValue, double valueToCompare)
		{
			// Use tolerance for comparison, because values as floats in the device are different for same strings
			switch (dependencyOperator)
			{
				case DependencyOperator.Equal:
					// For example, 1.00000005 and 1.0 differ by 5e-8, which is below TOLERANCE, so
					// they count as equal. NaN is never equal to anything.
					return Math.Abs(datasetValue - valueToCompare) < TOLERANCE;

				case DependencyOperator.Less:
					// The ordering operators compare exactly, without TOLERANCE, so 1.00000005 is
					// both Equal to and More than 1.0.
					return datasetValue < valueToCompare;

				case DependencyOperator.LessOrEqual:
					return datasetValue <= valueToCompare;

				case DependencyOperator.More:
					return datasetValue > valueToCompare;

				case DependencyOperator.MoreOrEqual:
					return datasetValue >= valueToCompare;

				case DependencyOperator.ExclusiveOr:
					// Because this uses a strict greater-than, a difference of exactly TOLERANCE
					// is neither Equal nor ExclusiveOr.
					return Math.Abs(datasetValue - valueToCompare) > TOLERANCE;

				default:
					return false;
			}
		}

		#endregion

		#region string -> string

		/// <summary>
		/// The == operator on strings is ordinal and case-sensitive, and two nulls count as equal.
		/// Every other operator returns false.
		/// </summary>
		public static bool CompareValues(this DependencyOperator dependencyOperator, string datasetValue, string valueToCompare)
		{
			switch (dependencyOperator)
			{
				case DependencyOperator.Equal:
					return datasetValue == valueToCompare;

				case DependencyOperator.ExclusiveOr:
					return datasetValue != valueToCompare;

				default:
					return false;
			}
		}

		#endregion
	}
}
