/*
 * Shows one enumeration parameter as a name label, two status icons and a drop-down list whose
 * choices come from an EnumParameterViewModel. The constructor fills the list with the full item
 * set and hooks view-model and combo events. Init then binds the display value, enabled state,
 * name and icon visibility, and starts listening for PropertyChanged. Opening the list or
 * committing a choice refreshes it against the view model's visible items, while the view model's
 * reset and item-replaced events rebuild it from the full set on the UI thread.
 * PrepareToReleaseDTM2 removes the event hookups before the base class runs its own release.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    public partial class CombiParameterControl : EditableParameterControl
    {
        #region Private Member

        /// <summary>
        /// Set once in the constructor after the null check; the later null checks in Init and
        /// release code guard the same reference.
        /// </summary>
        private readonly EnumParameterViewModel mEnumParameterViewModel;

        #endregion

        #region Constructor

        public CombiParameterControl(EnumParameterViewModel enumParameterViewModel, IKernel kernel, Color backColor,
                                        int additionalOffsetDueToWidestParameterName)
            : base(enumParameterViewModel, kernel)
        {
            // The base constructor has already received this value, so this check runs only after
            // base construction.
            if (enumParameterViewModel == null) {
                throw new ArgumentNullException("enumParameterViewModel");
            }

            InitializeComponent();
            // Must follow InitializeComponent, because the label it is given is created there.
            AdjustSubControls(this, mParameterNameLabel, additionalOffsetDueToWidestParameterName);
            BackColor = backColor;
            mEnumParameterViewModel = enumParameterViewModel;
            picBoxParamInvalid.Image = InvalidIconImage;
            picBoxParamModified.Image = ModifiedIconImage;
            // The list starts with the full item set; the first drop-down replaces it with the
            // visible subset if the two differ.
            mComboBoxParameterValue.Items.AddRange(mEnumParameterViewModel.EnumerationItems.Cast<Object>().ToArray());

            mEnumParameterViewModel.ResetEnumerationItemsToDefault += ResetEnumerationItemsToDefaultEventHandler;
            mEnumParameterViewModel.EnumerationItemStringDataObjectReferenceChanged +=
                EnumerationItemStringDataObjectReferenceChangedEventHandler;

            mComboBoxParameterValue.DropDown += ComboBoxDropDownEventHandler;
            mComboBoxParameterValue.SelectionChangeCommitted += ComboBoxSelectionChangeCommittedEventHandler;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Bindings and the PropertyChanged subscription are made here rather than in the
        /// constructor, so no view-model property changes reach the control until Init runs. The
        /// designer's type-only DataSource is replaced with the live instance first.
        /// </summary>
        private void InitDataBinding()
        {
            if (mEnumParameterViewModel != null)
            {
                bindingParameterViewModel.DataSource = mEnumParameterViewModel;

                // OnPropertyChanged pushes each change of the combo text straight to DisplayValue,
                // rather than waiting for validation.
                mComboBoxParameterValue.DataBindings.Add("Text", bindingParameterViewModel,
                                                   PropertyName.For(() => mEnumParameterViewModel, m => m.DisplayValue),
                                                   true, DataSourceUpdateMode.OnPropertyChanged);

                mComboBoxParameterValue.DataBindings.Add("Enabled", bindingParameterViewModel,
                                                   PropertyName.For(() => mEnumParameterViewModel, m => m.Enabled), true,
                                                   DataSourceUpdateMode.OnPropertyChanged);

                mParameterNameLabel.DataBindings.Add("Text", bindingParameterViewModel,
                                                   PropertyName.For(() => mEnumParameterViewModel, m => m.ParameterName),
                                                   true);

                picBoxParamModified.DataBindings.Add("Visible", bindingParameterViewModel, PropertyName.For(
                () => mEnumParameterViewModel, m => m.IsModified), true);
                picBoxParamInvalid.DataBindings.Add("Visible", bindingParameterViewModel,
                                                    PropertyName.For(() => mEnumParameterViewModel, m => m.IsInvalid),
                                                    true);

                mEnumParameterViewModel.PropertyChanged += ParameterViewModelPropertyChangedEventHandler;
             }
         }

        private void InitToolTipInfos() {
            if (mEnumParameterViewModel != null) {
                Tooltip.SetToolTip(mParameterNameLabel, mEnumParameterViewModel.TooltipInfo);
                string tooltipText = mEnumParameterViewModel.InvalidValueText;
                // An empty invalid-value text sets no tooltip on the icon.
                if (!String.IsNullOrEmpty(tooltipText)) {
                    Tooltip.SetToolTip(picBoxParamInvalid, tooltipText);
                }
            }
        }

        private bool UpdateEnumerationItems() {
            // Every combo item must be a string here, or Cast throws.
            var oldEnumerationItems = mComboBoxParameterValue.Items.Cast<string>().ToList();
            var newEnumerationItems = mEnumParameterViewModel.GetVisibleEnumerationItems().ToList();
            // The comparison is order-sensitive: the same items in another order count as a
            // change. It returns true only when the list was rebuilt.
            if (!newEnumerationItems.SequenceEqual(oldEnumerationItems)) {
                ReplaceEnumerationItems(newEnumerationItems, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reselection uses Equals, so string items are matched by value. If the old item is gone
        /// and the flag is set, the first new item is chosen, so the new list must not be empty,
        /// since First throws on an empty sequence. With the flag clear, the combo is left without
        /// a selection.
        /// </summary>
        private void ReplaceEnumerationItems(IEnumerable<string> newEnumerationItems, bool selectFirstItemIfPreviousSelectedItemWasNotFound) {
            object previousSelectedItem = mComboBoxParameterValue.SelectedItem;
            mComboBoxParameterValue.Items.Clear();
            mComboBoxParameterValue.Items.AddRange(newEnumerationItems.Cast<Object>().ToArray());
            if (mComboBoxParameterValue.Items.Contains(previousSelectedItem)) {
                mComboBoxParameterValue.SelectedItem = previousSelectedItem;
            } else if (selectFirstItemIfPreviousSelectedItemWasNotFound) {
                mComboBoxParameterValue.SelectedItem = mComboBoxParameterValue.Items.Cast<Object>().First();
            }
        }

        /// <summary>
        /// Measures each item with the control's font and returns the widest width in pixels, or 0
        /// for an empty list.
        /// </summary>
        private int GetMaxEnumerationItemWidth(ComboBox comboBox) {
            int maxItemWidth = 0;
            foreach (var item in comboBox.Items) {
                var itemWidth = TextRenderer.MeasureText(item.ToString(), Font).Width;
                if (itemWidth > maxItemWidth) {
                    maxItemWidth = itemWidth;
                }
            }
            return maxItemWidth;
        }

        #region EventHandling

        private void ComboBoxDropDownEventHandler(object sender, EventArgs eventArgs) {
            // Prior to expanding the ComboBox, update the enumeration items to make sure the displayed items are up-to-date.
            UpdateEnumerationItems();

            // After updating the enumeration items, update the drop-down width to make sure all items are displayed.
            int comboBoxMaxItemWidth = GetMaxEnumerationItemWidth(mComboBoxParameterValue);
            // The drop-down is only ever widened, never shrunk. For example, items measuring 90
            // and 160 with a width of 140 raise it to 160, and a later list of narrower items
            // keeps 160.
            if (comboBoxMaxItemWidth > mComboBoxParameterValue.DropDownWidth) {
                mComboBoxParameterValue.DropDownWidth = comboBoxMaxItemWidth;

            } 
        }

        private void ComboBoxSelectionChangeCommittedEventHandler(object sender, EventArgs eventArgs) {
            // If an enumeration item was selected, the displayed items seemed to be up-to-date.
            // Otherwise the enumeration items are updated now.
            if (!UpdateEnumerationItems()) {
                // Update also the combo box text value in the case the drop-down style is set to DropDown instead of DropDownList.
                object select = mComboBoxParameterValue.SelectedItem;
                // Clearing first makes the next assignment a real text change even when the text
                // is unchanged, so the OnPropertyChanged text binding sends the value to
                // DisplayValue.
                mComboBoxParameterValue.Text = null;
                mComboBoxParameterValue.Text = select.ToString();
            }
        }

        private void ResetEnumerationItemsToDefaultEventHandler(object sender, EventArgs eventArgs) {
            // The view model may raise this event off the UI thread; Invoke re-runs the handler
            // synchronously on the control's thread before any combo access.
            if (InvokeRequired) {
                Invoke(new Action<object, EventArgs>(ResetEnumerationItemsToDefaultEventHandler), sender, eventArgs);
                return;   
            }
            if (Visible) {
                // Restores the full item list; a previous selection that is not in it is cleared
                // rather than replaced by the first item.
                ReplaceEnumerationItems(mEnumParameterViewModel.EnumerationItems, false);
            }
        }

        private void EnumerationItemStringDataObjectReferenceChangedEventHandler(object sender, EventArgs eventArgs) {
            if (InvokeRequired) {
                Invoke(new Action<object, EventArgs>(EnumerationItemStringDataObjectReferenceChangedEventHandler), sender, eventArgs);
                return;
            }
            if (Visible) {
                // The selection is kept by position rather than by value because the item strings
                // themselves may have been replaced. The position is taken in the list that was
                // shown (full or visible subset) and mapped into the full list.
                int selectedIndex = mComboBoxParameterValue.SelectedIndex;
                // Example: 3 of 5 items were shown with index 2 selected; the counts differ, so
                // shownItems is the new visible list, and if its third entry is the fourth full
                // item, SelectedIndex becomes 3.
                int oldItemCount = mComboBoxParameterValue.Items.Count;
                var allItems = mEnumParameterViewModel.EnumerationItems.ToList();
                var shownItems = oldItemCount == allItems.Count
                    ? allItems
                    : mEnumParameterViewModel.GetVisibleEnumerationItems().ToList();
                mComboBoxParameterValue.Items.Clear();
                mComboBoxParameterValue.Items.AddRange(allItems.Cast<Object>().ToArray());
                // The count check keeps selectedIndex inside shownItems. If the visible count
                // changed, no selection is restored, and IndexOf returning -1 also leaves none.
                if (selectedIndex >= 0 && shownItems.Count == oldItemCount) {
                    mComboBoxParameterValue.SelectedIndex = allItems.IndexOf(shownItems[selectedIndex]);
                }
            }
        }

        private void ParameterViewModelPropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (PropertyName.For(() => mEnumParameterViewModel, m => m.Enabled) == e.PropertyName) {
                // Handled here rather than by binding, because tab stop and back colour are not
                // bound properties.
                UpdateTabStopState();                
            } else if (PropertyName.For(() => mEnumParameterViewModel, m => m.HasSearchFocus) == e.PropertyName) {
                UpdateThisBackColor(mEnumParameterViewModel);
            } else if (PropertyName.For(() => mEnumParameterViewModel, m => m.InvalidValueText) == e.PropertyName) {
                string tooltipText = mEnumParameterViewModel.InvalidValueText;
                if (!String.IsNullOrEmpty(tooltipText)) {
                    Tooltip.SetToolTip(picBoxParamInvalid, tooltipText);
                }
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Call once after construction. Bindings first, then tooltips.
        /// </summary>
        public override void Init() {
            InitDataBinding();
            InitToolTipInfos();
        }

        /// <summary>
        /// Removes the five handlers attached in the constructor and in InitDataBinding, then lets
        /// the base release run. The data bindings themselves stay in place.
        /// </summary>
        public override void PrepareToReleaseDTM2() {
            if (mEnumParameterViewModel != null) {
                mComboBoxParameterValue.DropDown -= ComboBoxDropDownEventHandler;
                mComboBoxParameterValue.SelectionChangeCommitted -= ComboBoxSelectionChangeCommittedEventHandler;
                mEnumParameterViewModel.PropertyChanged -= ParameterViewModelPropertyChangedEventHandler;
                mEnumParameterViewModel.ResetEnumerationItemsToDefault -= ResetEnumerationItemsToDefaultEventHandler;
                mEnumParameterViewModel.EnumerationItemStringDataObjectReferenceChanged -=
                    EnumerationItemStringDataObjectReferenceChangedEventHandler;
            } 
            base.PrepareToReleaseDTM2();
        }

        #endregion
    }
}
