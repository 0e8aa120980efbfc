/*
 * Finds the next or previous parameter control whose search text contains a filter string, within
 * a fixed array handed in at construction, and moves keyboard focus to it. A search starts from
 * the control that currently has focus, wraps around the end of the array, and marks the hit with
 * HasSearchFocus before focusing it. Filter and IgnoreCase are state shared by every search call.
 * A static key handler maps Ctrl+F to the search dialog and Ctrl+F3 and Shift+F3 to SearchNext and
 * SearchPrevious.
 */
using System;
using System.Windows.Forms;
using Ixmetia.Common.Localization;

namespace Ixmetia.DTMKit.Controls.Parameter
{
	/// <summary>
	/// Description of ParameterSearch.
	/// </summary>
	public class ParameterSearch
	{
		#region Member variables

		/// <summary>
		/// Fixed at construction; controls added to a list later are not searched.
		/// </summary>
		private ParameterControl[] mParameterControls;
		/// <summary>
		/// An empty filter matches every control, since IndexOf with an empty string returns 0.
		/// </summary>
		private string mFilter = "";
		private bool mIgnoreCase = true;

		#endregion

		#region Constructor

		public ParameterSearch(ParameterControl[] parameterControls)
		{
			mParameterControls = parameterControls;
		}

		#endregion // Constructur

		#region Properties

		public string Filter
		{
			get { return mFilter; }
			set { mFilter = value; }
		}

		public bool IgnoreCase
		{
			get { return mIgnoreCase; }
			set { mIgnoreCase = value; }
		}

		#endregion

		#region Public search methods

		/// <summary>
		/// Starts a forward search from index 0; SearchNext and SearchPrevious fall back to it when
		/// no control has focus.
		/// </summary>
		public bool SearchFirst()
		{
			// search is performed, if:
			// - parameterControls are available
			return Search(mFilter, mIgnoreCase, 0, true);
		}

		public bool SearchPrevious()
		{
		    // Without a focused control, a previous search becomes a forward search from the
		    // start.
		    int hasFocus = CurrentParameterControlIndex;
			if (hasFocus == -1)
			{
				return SearchFirst();
			}

			return Search(mFilter, mIgnoreCase, hasFocus, false);
		}

		public bool SearchNext()
		{
			int hasFocus = CurrentParameterControlIndex;

			if (hasFocus == -1)
			{
				return SearchFirst();
			}

			return Search(mFilter, mIgnoreCase, hasFocus, true);
		}

		public bool SearchLast()
		{
			// On an empty array this passes -1, and Search returns false.
			return Search(mFilter, mIgnoreCase, mParameterControls.Length - 1, false);
		}

		/// <summary>
		/// Focuses the current <see cref="Ixmetia.DTMKit.Controls.Parameter.ParameterControl"/>.
		/// </summary>
		public void SelectCurrent()
		{
			// With no focus the first control gets it; an empty array leaves focus unchanged.
			int index = CurrentParameterControlIndex;

			if (index == -1)
			{
				if (mParameterControls.Length > 0)
				{
					SetSearchFocus(mParameterControls[0]);
				}
			}
			else
			{
				SetSearchFocus(mParameterControls[index]);
			}
		}

 		#endregion

		#region Matching and searching

		private bool Match(string searchText, string filter, bool ignoreCase)
		{
			// Both strings are upper-cased so the containment test ignores case; a null search
			// text or filter throws.
			if (ignoreCase)
			{
				searchText = searchText.ToUpper();
				filter = filter.ToUpper();
			}

			if (searchText.IndexOf(filter) == -1)
			{
				return false;
			}

			return true;
		}


		private bool Search(string filter, bool ignoreCase, int currentIndex, bool searchDirectionForward)
		{
			// Returns false for an empty array or a negative start index.
			if ( (mParameterControls.Length > 0) && (currentIndex >= 0) )
			{
				ParameterControl searchControl;

				if (searchDirectionForward)
				{
					// Forward order runs from after the start to the end, then wraps from 0
					// through the start itself; with 5 controls and start 3 it visits 4, 0, 1, 2,
					// 3.
					for (int index = currentIndex + 1; index < mParameterControls.Length; index++)
					{
						searchControl = mParameterControls[index];
						if (Match(searchControl.ParameterSearchText, filter, ignoreCase))
						{
							SetSearchFocus(searchControl);
							return true;
						}
					}

					for (int index = 0; index <= currentIndex; index++)
					{
						searchControl = mParameterControls[index];
						if (Match(searchControl.ParameterSearchText, filter, ignoreCase))
						{
							SetSearchFocus(searchControl);
							return true;
						}
					}
				}
				else
				{
					// Backward order mirrors it: start 3 of 5 visits 2, 1, 0, 4, 3.
					for (int index = currentIndex - 1; index >= 0; index--)
					{
						searchControl = mParameterControls[index];
						if (Match(searchControl.ParameterSearchText, filter, ignoreCase))
						{
							SetSearchFocus(searchControl);
							return true;
						}
					}

					for (int index = mParameterControls.Length - 1; index >= currentIndex; index--)
					{
						searchControl = mParameterControls[index];
						if (Match(searchControl.ParameterSearchText, filter, ignoreCase))
						{
							SetSearchFocus(searchControl);
							return true;
						}
					}
				}
			}

			return false;
		}


		#endregion // matching and searching

		/// <summary>
		/// Gets the index of the current parameter control.
		/// </summary>
		/// <value>
		/// The index of the current parameter control.
		/// </value>
		/// <remarks>
		/// Returns -1 if no parameter respectively none of the parameter controls has the keyboard focus.
		/// </remarks>
		private int CurrentParameterControlIndex
		{
			get
			{
				// First index for which SpecialControlFunctions.IsFocused returns true; -1
				// otherwise, including for an empty array.
				if (mParameterControls.Length > 0)
				{
					for (int index = 0; index < mParameterControls.Length; index++)
					{
						if (SpecialControlFunctions.IsFocused(mParameterControls[index]))
						{
							return index;
						}
					}
				}
				return -1;
			}
		}

		private bool SetSearchFocus(ParameterControl parameterControl)
		{
			// HasSearchFocus is set before focus is requested; the result of Focus is returned.
			parameterControl.HasSearchFocus = true;
			return parameterControl.Focus();
		}

		/// <summary>
		/// Processes the parameter search key pressed.
		/// </summary>
		/// <param name="keyData">The key data.</param>
		/// <param name="currentParameterSearch">The current parameter search.</param>
		/// <remarks>
		/// Call this from Override ProcessDialogKey of your parent control.
		/// </remarks>
		/// <returns>
		/// Return true if Ctrl+F3 has been pressed. Return false if not.
		/// </returns>
        public static bool ProcessPressedParameterSearchKeys(ILocalizationManager localization, Keys keyData, ParameterSearch currentParameterSearch, ref ParameterSearchDialog parameterSearchDialog)
		{
			switch (keyData)
			{
				// Search parameter Ctrl+F
				case (Keys.Control | Keys.F):
					// The dialog is created once and handed back through the ref parameter; later
					// presses point the same instance at the current search and show it again.
					if (parameterSearchDialog == null)
					{
                        parameterSearchDialog = new ParameterSearchDialog(currentParameterSearch, localization);
					}
					else
					{
						parameterSearchDialog.CurrentParameterSearch = currentParameterSearch;
					}

					parameterSearchDialog.Show();
					break;

				// Only this key combination returns true; Ctrl+F and Shift+F3 are handled but
				// still return false.
				case (Keys.Control | Keys.F3):
					if (currentParameterSearch != null)
					{
						currentParameterSearch.SearchNext();
					}
					return true;

				case (Keys.Shift | Keys.F3):
					if (currentParameterSearch != null)
					{
						currentParameterSearch.SearchPrevious();
					}
					break;
			}

			return false;
		}
	}
}
