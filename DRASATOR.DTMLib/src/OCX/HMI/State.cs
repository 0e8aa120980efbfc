/*
 * Holds the navigation and editing state behind a menu-driven device display. A stack of chosen
 * line indices goes to the Parser, which resolves it into the current menu, subdevice group,
 * parameter and value; the Display then asks for the mode, the visible lines and the value text.
 * Select, Enter, Escape, Next and Previous change the stack or the cursor and then call update,
 * which reloads the item, moves the change-event subscription, recounts lines and scrolls the
 * window. Numbers are edited one digit at a time, and the value is written back once every digit
 * has been confirmed. Destroy drops the event subscription.
 */
using System;
using System.Windows.Forms;

namespace DRASATOR.DTMLib.OCX.HMI
{
	internal class State
	{
		/// <summary>
		/// Values returned by GetMode; None means neither a menu nor a parameter is loaded.
		/// </summary>
		public enum Mode
		{
			None,
			Choice,
			String,
			Value,
			Enum,
			Function
		}

		private Display mDisplay;
		private Parser mParser;
		private string mDeviceName;
		/// <summary>
		/// Holds ints, one per menu level: the cursor index chosen at that level. Select sets a
		/// single root entry, Enter pushes and Escape pops.
		/// </summary>
		private System.Collections.ArrayList mSelectionStack;
		private int mCurrentCount;                              // Number of lines in current menu
		private int mCurrentFirst;                              // Position of first line in display
		private int mCurrentActive;                             // Position of active (cursor) line
		private double mCurrentValue;							// Current value when editing
		/// <summary>
		/// In practice holds the value from before the last step, so a step clamped to the minimum
		/// or maximum can be undone by the opposite step.
		/// </summary>
		private double mCurrentOld;							    // Offset when modifying a digit
		/// <summary>
		/// Place value of the digit being edited, e.g. 100 for hundreds; reaching 0 in editValue
		/// commits the value.
		/// </summary>
		private int mCurrentPower;							    // Current change factor when editing
		private double mCurrentMin;							    // Minimum value of current parameter
		private double mCurrentMax;							    // Maximum value of current parameter
		private Ixmetia.DTMKit.DTMBObase mBO;
		private Ixmetia.DTMKit.DeviceDescription.ParameterGroup mParent;   // Current menu
		private Ixmetia.DTMKit.DeviceDescription.ParameterGroup mGroup;    // Selected subdevice
		private Ixmetia.DTMKit.DeviceDescription.Parameter mParam;         // Selected parameter
		private Ixmetia.DTMKit.DeviceDescription.ParameterValue mValue;    // Currently selected value
		private Ixmetia.DTMKit.DeviceDescription.ParameterValue mHookedValue; // Value with hooked change event

		public State(Display display, Parser parser, string name, Ixmetia.DTMKit.DTMBObase bo)
		{
			mDisplay = display;
			mParser = parser;
			mDeviceName = name;
			mBO = bo;
			
			mSelectionStack = new System.Collections.ArrayList();
			mCurrentCount = 0;
			mCurrentFirst = 0;
			mCurrentActive = 0;
			mCurrentValue = 0;
			mCurrentPower = 0;
			mCurrentMin = 0;
			// A maximum below the minimum marks "no limits known"; GetPortion and Previous treat a
			// negative maximum as unbounded.
			mCurrentMax = -1;
			mGroup = null;
			mParam = null;
			mValue = null;
		}

		/// <summary>
		/// Clearing mValue first makes HookValue unsubscribe from the old value and subscribe to
		/// nothing.
		/// </summary>
		public void Destroy()
		{
			mValue = null;
			HookValue();
		}

		public int GetActive()
		{
			return mCurrentActive;
		}

		public string GetFooterLeft()
		{
			return "AUTO";
		}

		public string GetFooterRight()
		{
			return "STOP";
		}

		public string GetSubdeviceName()
		{
			if (mParam != null)  return mParser.GetSubdeviceName(mParam);
			if (mGroup != null)  return mParser.GetSubdeviceName(mGroup);
			return string.Empty;
		}

		// Path: pfad=OS.SW_FREEZE
		public string GetSelectedPath()
		{
			if (mParam != null)  return mParam.ID;
			if (mGroup != null)  return mGroup.Identifier.Text.Value;
			return string.Empty;
		}

		public string GetSelectedName()
		{
			if (mParent != null)     return mParent.Label.Text.Value;
			if (mParam != null)      return mParam.Label.Text.Value;
			return "";
		}

		/// <summary>
		/// A loaded menu takes precedence over a parameter, and functions are recognised before the
		/// number type is checked.
		/// </summary>
		public Mode GetMode()
		{
			if (mParent != null)			// Menu
				return Mode.Choice;
			
			if (mParam != null)				// Parameter
			{
				if (mParam.IsFunction)
					return Mode.Function;

				if (!(mParam is Ixmetia.DTMKit.DeviceDescription.ParameterNumber))	// includes StringParameter, DateParameter, TimeParameter and IPAddressParameter
					return Mode.String;

				if (((Ixmetia.DTMKit.DeviceDescription.ParameterNumber)mParam).Enum != null)
					return Mode.Enum;

				return Mode.Value;
			}
			return Mode.None;
		}

		/// <summary>
		/// In Value mode this shows the in-progress edit value through the parameter's conversion,
		/// not the stored display text.
		/// </summary>
		public string GetValue()
		{
			if (mValue == null )
				return "";

			if (GetMode() == Mode.Value)	
			{
				DRASATOR.DTMLib.Parameter.ValueParameter param = mParam as DRASATOR.DTMLib.Parameter.ValueParameter;
				if( param != null )
				{
					return param.Convert(mCurrentValue, mValue.DataSetRef);
				}
			}

			return mValue.DisplayValue;
		}

		private bool IsReadOnly()
		{
			if (mParam != null)
			{
				if (mParam.ReadOnly)
					return true;
				
				if (!mParser.IsEditEnabled(mParam))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Resets to the no-limits state first, so a number lacking either bound leaves max at -1
		/// and returns false.
		/// </summary>
		private bool GetLimits()
		{
			mCurrentMin = 0;
			mCurrentMax = -1;
			
			Ixmetia.DTMKit.DeviceDescription.ParameterNumber pnum = mParam as Ixmetia.DTMKit.DeviceDescription.ParameterNumber;
			if (pnum == null)
				return false;

			if (!pnum.HasMinimum || !pnum.HasMaximum)
				return false;

			Ixmetia.DTMKit.DeviceDescription.ParameterDataSet dataSet = mValue.DataSetRef;
			mCurrentMin = pnum.GetMinimum(dataSet);
			mCurrentMax = pnum.GetMaximum(dataSet);
            
			return true;
		}

		/// <summary>
		/// Returns the current value's position scaled to full, -1 without a positive maximum or
		/// with a negative value, and 0 for an empty range. Example: min 0, max 250, value 42, full
		/// 100 gives hasdigits 2, maxdigits 3 and 4200 / 250 = 16.8, cast to 16.
		/// </summary>
		public int GetPortion(int full, out int maxdigits, out int precision, out int hasdigits)
		{
			precision = 0;
			maxdigits = 0;
			hasdigits = 0;
			
            precision = 0;
            DRASATOR.DTMLib.Parameter.FactorValueParameter param = mParam as DRASATOR.DTMLib.Parameter.FactorValueParameter;
            if( param != null )
            {
                double factor = param.Factor;
                // Counts decimal places from the factor; the 0.99 bound tolerates rounding, so
                // factor 0.01 yields precision 2.
                while( factor < 0.99 )
                {
                    factor *= 10;
                    ++precision;
                }
            }

			long l = 10;
			hasdigits = 1;
			while (mCurrentValue >= l)
			{
				++hasdigits;
				l *= 10;
			}
			// Leaves room for a leading digit before the decimal places: with precision 2, a raw 5
			// counts as 3 digits.
			if (hasdigits <= precision)
				hasdigits = precision + 1;
			
			if (mCurrentMax <= 0 || mCurrentValue < 0)
				return -1;
			
			l = 10;
			maxdigits = 1;
			// Counts the digits of the maximum; the l2 check stops the loop if multiplying l by
			// ten overflows long.
			while (mCurrentMax >= l)
			{
				long l2 = l;
				++maxdigits;
				l *= 10;
				if (l < l2)
					break;
			}

			if (mCurrentMax <= mCurrentMin)
				return 0;

			return (int)((long)((mCurrentValue - mCurrentMin) * full) / (mCurrentMax - mCurrentMin));
		}

		public string GetUnit()
		{
			Ixmetia.DTMKit.DeviceDescription.ParameterNumber pnum = mParam as Ixmetia.DTMKit.DeviceDescription.ParameterNumber;
			if (pnum == null)
				return "";

			Ixmetia.DTMKit.DeviceDescription.ParameterDataSet dataSet = mValue.DataSetRef;
			Ixmetia.Common.Localization.Label unit = pnum.GetUnit(dataSet);
			if( unit != null )
				return unit.Text.Value;

			return string.Empty;
		}

		/// <summary>
		/// Same window output as GetChoice, but the lines come from the parameter's enum; active is
		/// relative to the first visible line and is -1 for an empty list.
		/// </summary>
		public string[] GetEnumChoice(int viscount, out int pos, out int count, out int active)
		{
			pos = mCurrentFirst;
			count = mCurrentCount;
			active = mCurrentActive - mCurrentFirst;
			if (count == 0)
				active = -1;

			return mParser.GetEnumSequence(mParam.Enum, mCurrentFirst, viscount);
		}

		public string[] GetChoice(int viscount, out int pos, out int count, out int active)
		{
			pos = mCurrentFirst;
			count = mCurrentCount;
			active = mCurrentActive - mCurrentFirst;
			if (count == 0)
				active = -1;

			return mParser.GetSequence(mParent, mCurrentFirst, viscount);
		}

		public void Clear()
		{
			mSelectionStack.Clear();
			update();
		}

		/// <summary>
		/// Restarts navigation at a single root entry with the cursor on the first line.
		/// </summary>
		public bool Select(int iSelect)
		{
			mSelectionStack.Clear();
			mSelectionStack.Add(iSelect);
			mCurrentActive = 0;
			update();
		
			return true;
		}

		/// <summary>
		/// The root level cannot be left. The popped index becomes the cursor again, placed on the
		/// window's second line (adjust clamps first to 0).
		/// </summary>
		public bool Escape()
		{
			if (mSelectionStack.Count <= 1)
				return false;

			mCurrentActive = (int) mSelectionStack[mSelectionStack.Count-1];
			mCurrentFirst = mCurrentActive - 1;
			mSelectionStack.RemoveAt(mSelectionStack.Count-1);
			update();
			
			return true;
		}

		/// <summary>
		/// With no menu loaded, Enter acts on the parameter instead. Otherwise it pushes the
		/// cursor, resets the editing fields, loads the chosen item and prepares its value; passing
		/// true lets a function run.
		/// </summary>
		public bool Enter()
		{
			if (mParent == null)
				return editValue();
			
			mSelectionStack.Add(mCurrentActive);
			mCurrentFirst = 0;
			mCurrentActive = 0;
			mCurrentValue = -1;
			mCurrentOld = -1;
			mCurrentMin = 0;
			mCurrentMax = -1;
			update();
			return prepareValue(true);
		}

		/// <summary>
		/// Read-only parameters just return to the previous level. In Value mode each Enter moves
		/// the cursor right and divides the power by ten; with max 250 the power goes 100, 10, 1,
		/// 0, so the third Enter writes and accepts the value. In Enum mode the entry under the
		/// cursor is written.
		/// </summary>
		private bool editValue()
		{
			if (IsReadOnly())
			{
				Escape();
				return true;
			}
			if (GetMode() == Mode.Value)
			{
				mCurrentActive++;
				mCurrentPower /= 10;
				if (mCurrentPower == 0)
				{
					mValue.SetValue(mCurrentValue, false, true, false);
					mValue.Modified = true;
					mParser.AcceptValue(mParam);
					Escape();		// Back to display
				}
				mCurrentOld = mCurrentValue;
				return true;	// Stay in options
			}

			if (GetMode() == Mode.Enum && mCurrentActive>=0)
			{
				long val = mParser.GetEnumValue(mParam.Enum, mCurrentActive);
				mValue.SetValue(val, false, true, false);
				mValue.Modified = true;
				mParser.AcceptValue(mParam);
				Escape();		// back to display
				return true;
			}

			return false;
		}

		/// <summary>
		/// Also called from OnParameterChanged with false, so functions run only on Enter.
		/// </summary>
		private bool prepareValue(bool bEnter)
		{
			if (GetMode() == Mode.Function)
			{
				if (bEnter)
				{
					mParser.PerformFunction(mParam);
					Escape();
				}
				return true;
			}

			if (mValue != null && mParam != null && mParam.Enum != null)
			{
				// get the index in the enum and store it
				try
				{
					// Opens the enum list on the current value's entry; adjust then scrolls it
					// into view.
					mCurrentActive = mParser.GetEnumIndex(mParam.Enum, mValue);
				}
				catch (System.InvalidCastException e)
				{
					MessageBox.Show(e.Message);
				}
				adjust();
			}

			if (mParent == null && GetMode() == Mode.Value)
			{
				mCurrentValue = System.Convert.ToDouble(mValue.Value);
				mCurrentOld = mCurrentValue;

				GetLimits();

				int maxdigits;
				int precision;
				int hasdigits;

				GetPortion(1, out maxdigits, out precision, out hasdigits);

				// A cursor of -1 disables editing, and Next/Previous then refuse. Otherwise the
				// cursor is right-aligned in five places, e.g. maxdigits 3 gives 2; from five
				// digits up it is left unchanged.
				if (IsReadOnly())
                    //if the device is offline you cannot change a value
					mCurrentActive = -1;

				else if (maxdigits < 5)
					mCurrentActive = 5 - maxdigits;

				// Starts at 10^(maxdigits-1), e.g. 100 for max 250. Without limits GetPortion
				// returns before counting, maxdigits stays 0 and the power is 1.
				mCurrentPower = 1;
				for (int i=1;i<maxdigits;i++)
					mCurrentPower *= 10;
				
				return true;
			}
			return true;
		}

		/// <summary>
		/// In Value mode Next lowers the value by one power. Example: min 0, power 100, value 42
		/// clamps to 0; if the value sits at max after a clamp, it returns to the previous value.
		/// </summary>
		public bool Next()
		{
			if (mParent == null && GetMode() == Mode.Value)
			{
				if (mCurrentActive < 0)
					return false;
				
				if (mCurrentValue <= mCurrentMin)
					return false;
				
				if (mCurrentValue < mCurrentMin + mCurrentPower)			// if smaller than "value portion"
					mCurrentValue = mCurrentMin;								//    make min
				else if (mCurrentValue == mCurrentMax && mCurrentOld != mCurrentMax)
					mCurrentValue = mCurrentOld;
				else
				{
					mCurrentOld = mCurrentValue;
					mCurrentValue -= mCurrentPower;
				}
				
				return true;
			}

			// Outside value editing Next moves the cursor one line down.
			bool bLoad = true;

			if (mParent == null && GetMode() == Mode.Enum)
			{
				if (IsReadOnly())
					return false;

				bLoad = false;				// Don't load parameters, while adjusting them
			}
			
			if (mCurrentActive >= mCurrentCount-1)
				return false;

			mCurrentActive ++;

			update(bLoad);
			
			return true;
		}

		/// <summary>
		/// In Value mode Previous raises the value. Example: max 250, power 100, value 180 clamps
		/// to 250 and leaves old at 180, so a following Next returns to 180.
		/// </summary>
		public bool Previous()
		{
			if (mParent == null && GetMode() == Mode.Value)
			{
				if (mCurrentActive < 0)
					return false;
				
				// Stops before the value would pass int.MaxValue.
				if (mCurrentValue >= int.MaxValue -mCurrentPower)
					return false;

				if (mCurrentMax >= 0 && mCurrentValue >= mCurrentMax)
					return false;

				if (mCurrentMax >= 0 && mCurrentValue > mCurrentMax - mCurrentPower)	// if smaller than "value portion"
					mCurrentValue = mCurrentMax;											//    make max
				else if (mCurrentValue == mCurrentMin && mCurrentOld != mCurrentMin)
					mCurrentValue = mCurrentOld;
				else
				{
					mCurrentValue += mCurrentPower;
					mCurrentOld = mCurrentValue;
				}

				return true;
			}

			bool bLoad = true;
			
			if (mParent == null && GetMode() == Mode.Enum)
			{
				if (mParam != null && mParam.ReadOnly)
					return false;

				bLoad = false;				// Don't load parameters, while adjusting them
			}

			if (mCurrentActive <= 0)
				return false;

			mCurrentActive --;

			update(bLoad);
			
			return true;
		}

		public void update()
		{
			update(true);
		}

		/// <summary>
		/// With bLoad false the loaded parent, parameter and value stay as they are and only the
		/// cursor moves. A menu counts its visible entries; a value counts its enum entries, or 0
		/// if it has none.
		/// </summary>
		private void update(bool bLoad)
		{
			if (bLoad)
			{
				mParser.LoadItem(mSelectionStack, mCurrentActive, out mParent, out mGroup, out mParam, out mValue);
			}
			
			// Hook ParameterValue changed event
			HookValue();

			if (mValue == null)
				mCurrentCount = mParser.GetVisibleCount(mParent);
			else
			{
				mCurrentCount = 0;
				if (mParam != null && mParam.Enum != null)
					mCurrentCount = mParam.Enum.Values.Count;
			}
			
			adjust();
		}

		/// <summary>
		/// Keeps the cursor on at most the third line of the window and never above it: first stays
		/// within [active-2, active] and not below 0. Example: active 5 with first 0 sets first to
		/// 3. A negative cursor is left alone.
		/// </summary>
		private void adjust()
		{
			if (mCurrentActive >= 0)
			{
				if (mCurrentFirst < mCurrentActive - 2)
					mCurrentFirst = mCurrentActive - 2;

				if (mCurrentFirst > mCurrentActive)
					mCurrentFirst = mCurrentActive;
				
				if (mCurrentFirst < 0)
					mCurrentFirst = 0;
			}
		}

		/// <summary>
		/// Moves the subscription from the previously hooked value to mValue. Returning early when
		/// both are the same keeps repeated updates from subscribing twice.
		/// </summary>
		private void HookValue()
		{
			if (mValue == mHookedValue)
				return;

			if (mHookedValue != null)
				mHookedValue.ParameterChangedEvent -= new Ixmetia.DTMKit.DeviceDescription.ParameterValue.ParameterChangedHandler(OnParameterChanged);

			mHookedValue = mValue;

			if (mHookedValue != null)
				mHookedValue.ParameterChangedEvent += new Ixmetia.DTMKit.DeviceDescription.ParameterValue.ParameterChangedHandler(OnParameterChanged);
		}

		/// <summary>
		/// Re-reads the changed value without running functions, then redraws.
		/// </summary>
		private void OnParameterChanged(Ixmetia.DTMKit.DeviceDescription.ParameterChangedEventArgs e)
		{
			prepareValue(false);
            mDisplay.Invalidate();
		}

		public bool IsOnline()
		{
			return mParser.IsOnline();
		}
	}
}
