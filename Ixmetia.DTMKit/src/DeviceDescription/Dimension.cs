/*
 * Models a physical quantity whose possible units sit in a table keyed by integer, each unit
 * holding an identifier, scale factor, integer offset and format. The active unit is read from the
 * unit parameter's value in an edit data set, or chosen by the default rule when there is no unit
 * parameter.
 */
using System;
using System.Collections;

using Ixmetia.Common.Localization;

namespace Ixmetia.DTMKit.DeviceDescription
{
	/// <summary>
	/// <para>Data type: Physical measurement quantity.</para>
	///	<para>Example: Length of a pipe would have a length dimension.</para> 
	/// </summary>
	public class Dimension
	{
		string mID;
		string unitVariable;
		Parameter mUnitParameter;



		Hashtable mUnits = new Hashtable();
		ArrayList mDependentUnitParameters = new ArrayList();


		protected ILocalizationManager Localization { get; }

		public Dimension(ILocalizationManager localization)
		{
			this.Localization = localization ?? throw new ArgumentNullException(nameof(localization));
		}

		public string ID
		{
			get
			{
				return mID;
			}
			set
			{
				mID = value;
			}
		}

		public string UnitVariable
		{
			get
			{
				return unitVariable;
			}
			set
			{
				unitVariable = value;
			}
		}

		/// <summary>
		/// Possible units.
		/// </summary>
		public Hashtable Units
		{
			get
			{
				return mUnits;
			}
			set
			{
				mUnits = value;
			}
		}

		/// <summary>
		/// A single unit is the default whatever its key.
		/// </summary>
		public Unit DefaultUnit()
		{
            // If there is only one unit it is the default.
            if (mUnits != null && mUnits.Count == 1)
            {
                // The loop returns on its first pass, giving the lone unit, or null if that value
                // is not a Unit.
                foreach (object value in mUnits.Values)
                {
                    return value as Unit;
                }
            }
            else
            {
                // With zero or several units the keys are sorted and the first unit with factor 1
                // and offset 0 wins; e.g. keys 3 (factor 0.001) and 1 (factor 1, offset 0) return
                // key 1, and an empty table returns null. Keys are expected to be int, as the loop
                // casts each one.
                ArrayList indexes = new ArrayList(mUnits.Keys);
                indexes.Sort();
                foreach (int index in indexes)
                {
                    Unit unit = mUnits[index] as Unit;
                    if (unit != null && unit.Factor == 1.0 && unit.Offset == 0)
                    {
                        return unit;
                    }
                }
            }
			return null;
		}

		public Unit GetUnit(string unitId)
		{
            ArrayList indexes = new ArrayList(mUnits.Keys);
            // Scanning in ascending key order means that if two units share an identifier, the one
            // with the lower key is returned; the match ignores case.
            indexes.Sort();
            foreach (int index in indexes)
            {
                Unit unit = mUnits[index] as Unit;
                if (unit != null && string.Compare(unit.ID, unitId, true) == 0)
                {
                    return unit;
                }
            }
			return null;
		}

		public ArrayList DependentUnitParameters
		{
			get
			{
				return mDependentUnitParameters;
			}
		}

		/// <summary>
		/// The parameter that defines which unit is currently selected.
		/// </summary>
		public Parameter UnitParameter
		{
			get
			{
				return mUnitParameter;
			}
			set
			{
				mUnitParameter = value;
			}
		}

		public virtual Unit GetActiveUnit(ParameterDataSet editDataSet)
		{
			if (mUnitParameter != null)
			{
				ParameterValue pv = editDataSet.Read(mUnitParameter);
				// The parameter value is converted to int and used as the key; a value with no
				// matching key yields null.
				return mUnits[Convert.ToInt32(pv.Value)] as Unit;
			}
			else
			{
                return DefaultUnit();
			}
		}
	}

	public class Unit : ICloneable
	{
		string mID;
		double mFactor;
		int mOffset;
		int mFormat;

		public Unit(ILocalizationManager localization)
		{
			this.Localization = localization ?? throw new ArgumentNullException(nameof(localization));
		}

		public string ID
		{
			get
			{
				return mID;
			}
			set
			{
				mID = value;
			}
		}

		public double Factor
		{
			get
			{
				return mFactor;
			}
			set
			{
				mFactor = value;
			}
		}

		public int Offset
		{
			get
			{
				return mOffset;
			}
			set
			{
				mOffset = value;
			}
		}

		public int Format
		{
			get
			{
				return mFormat;
			}
			set
			{
				mFormat = value;
			}
		}
        protected ILocalizationManager Localization { get; }

		public object Clone()
		{
			// The copy shares the localization manager and copies all four values.
			return new Unit(this.Localization) { ID = this.ID, Factor = this.Factor, Offset = this.Offset, Format = this.Format };
		}
	}
}
