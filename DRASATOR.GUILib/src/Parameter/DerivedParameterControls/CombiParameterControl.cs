/*
 * Provides a WinForms row control that edits an enumerated parameter through a drop-down list,
 * with a name label, invalid and modified icons, and a ComboBox. The constructor fills the list
 * with all enumeration items and subscribes to view-model and combo events. Init must then be
 * called to bind the controls to the view model and set tooltips. On drop-down and on a committed
 * selection, the list is narrowed to the view model's visible items, and the chosen string is
 * written back to DisplayValue. View-model events that reset or re-reference the items are
 * marshalled to the UI thread and rebuild the list, and PrepareToReleaseDTM2 detaches the five
 * handlers.
 */
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmetia.Common.ExtensionMethods;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Helper;

namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    /// <summary>
    /// T must be an editable view model that also supplies the full and visible enumeration items.
    /// </summary>
    public class CombiParameterControl<T> : EditableParameterControl where T : EditableParameterViewModel, IEnumParameterViewModel
    {
        #region Members
        private readonly T mEditableParameterViewModel;
        private readonly ComboBoxHelper mComboBoxHelper;
        #endregion

        #region Public interface
        /// <summary>
        /// InitializeComponent has to run before AdjustSubControls and the image assignments,
        /// because it creates the sub-controls they touch.
        /// </summary>
        public CombiParameterControl(T editableParameterViewModel, IKernel kernel, Color backColor, int additionalOffsetDueToWidestParameterName)
          : base(editableParameterViewModel, kernel)
        {
            if (editableParameterViewModel == null)
            {
                throw new ArgumentNullException("editableParameterViewModel");
            }
            mEditableParameterViewModel = editableParameterViewModel;
            InitializeComponent();
            AdjustSubControls(this, mParameterNameLabel, additionalOffsetDueToWidestParameterName);
            BackColor = backColor;
            picBoxParamInvalid.Image = InvalidIconImage;
            picBoxParamModified.Image = ModifiedIconImage;

            // The list starts with every enumeration item, not the visible subset; it is narrowed
            // on the first drop-down or commit.
            mComboBoxParameterValue.SetItems(mEditableParameterViewModel.EnumerationItems);
            mEditableParameterViewModel.ResetEnumerationItemsToDefault += ResetEnumerationItemsToDefaultEventHandler;
            mEditableParameterViewModel.EnumerationItemStringDataObjectReferenceChanged += EnumerationItemStringDataObjectReferenceChangedEventHandler;
            mComboBoxParameterValue.DropDown += ComboBoxDropDownEventHandler;
            mComboBoxParameterValue.SelectionChangeCommitted += ComboBoxSelectionChangeCommittedEventHandler;
            // The helper wraps the combo and is disposed in PrepareToReleaseDTM2.
            mComboBoxHelper = new ComboBoxHelper(mComboBoxParameterValue);
        }

        /// <summary>
        /// While the list is open, Return only closes it, so its message ID is replaced by
        /// SKIP_SAVE_MESSAGE_ID before the base class handles it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (mComboBoxParameterValue.DroppedDown && keyData == Keys.Return)
            {
                msg.Msg = SKIP_SAVE_MESSAGE_ID;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// SelectedItem is bound two-way to DisplayValue and pushes on each change, while the label
        /// text and icon visibility follow the view model one-way. PropertyChanged is subscribed
        /// here, so these reactions start only after Init.
        /// </summary>
        private void InitDataBinding()
        {
            if (mEditableParameterViewModel != null)
            {
                // This replaces the designer's type-only data source with the live view-model
                // instance.
                bindingParameterViewModel.DataSource = mEditableParameterViewModel;
                mComboBoxParameterValue.DataBindings.Add(new Binding("SelectedItem", bindingParameterViewModel, "DisplayValue", true, DataSourceUpdateMode.OnPropertyChanged));
                mComboBoxParameterValue.DataBindings.Add(new Binding("Enabled", bindingParameterViewModel, "Enabled", true, DataSourceUpdateMode.OnPropertyChanged));
                mParameterNameLabel.DataBindings.Add(new Binding("Text", bindingParameterViewModel, "ParameterName", true));
                picBoxParamModified.DataBindings.Add(new Binding("Visible", bindingParameterViewModel, "IsModified", true));
                picBoxParamInvalid.DataBindings.Add(new Binding("Visible", bindingParameterViewModel, "IsInvalid", true));
                mEditableParameterViewModel.PropertyChanged += ParameterViewModelPropertyChangedEventHandler;
            }
        }

        private void InitToolTipInfos()
        {
            if (mEditableParameterViewModel != null)
            {
                Tooltip.SetToolTip(mParameterNameLabel, mEditableParameterViewModel.TooltipInfo);
                string invalidValueText = mEditableParameterViewModel.InvalidValueText;
                if (!string.IsNullOrEmpty(invalidValueText))
                {
                    Tooltip.SetToolTip(picBoxParamInvalid, invalidValueText);
                }
            }
        }

        /// <summary>
        /// Compares the current items with the visible items in order and rebuilds only on a
        /// difference. Example: items [A,B,C] with C selected and visible [A,B] gives a rebuild, C
        /// is not found, and A (index 0) becomes selected. Callers ignore the returned flag.
        /// </summary>
        private bool UpdateEnumerationItems()
        {
            var oldEnumerationItems = mComboBoxParameterValue.Items.Cast<string>().ToList();
            var newEnumerationItems = mEditableParameterViewModel.GetVisibleEnumerationItems().ToList();
            bool hasChanged = !newEnumerationItems.SequenceEqual(oldEnumerationItems);
            if (hasChanged)
            {
                ReplaceEnumerationItems(newEnumerationItems, true);
            }
            return hasChanged;
        }

        /// <summary>
        /// The previous selection is looked up in the new items by equality. With the flag false, a
        /// missing item gives SelectedIndex -1, which clears the selection.
        /// </summary>
        private void ReplaceEnumerationItems(System.Collections.Generic.IEnumerable<string> newEnumerationItems, bool selectFirstItemIfPreviousSelectedItemWasNotFound)
        {
            object selectedItem = mComboBoxParameterValue.SelectedItem;
            mComboBoxParameterValue.SetItems(newEnumerationItems);
            int indexOfSelectedItem = mComboBoxParameterValue.Items.IndexOf(selectedItem);
            if (indexOfSelectedItem == -1 && selectFirstItemIfPreviousSelectedItemWasNotFound)
            {
                indexOfSelectedItem = 0;
            }
            mComboBoxParameterValue.SelectedIndex = indexOfSelectedItem;
        }
        #endregion

        #region Event handler
        /// <summary>
        /// The drop-down width is updated after the refresh so that it works on the new items.
        /// </summary>
        private void ComboBoxDropDownEventHandler(object sender, EventArgs eventArgs)
        {
            UpdateEnumerationItems();
            mComboBoxParameterValue.UpdateDropDownWidth();
        }

        /// <summary>
        /// Refreshing first can move the selection to index 0 when the committed item is no longer
        /// visible, so DisplayValue receives what is actually shown. With no selection the cast
        /// yields null.
        /// </summary>
        private void ComboBoxSelectionChangeCommittedEventHandler(object sender, EventArgs eventArgs)
        {
            UpdateEnumerationItems();
            mEditableParameterViewModel.DisplayValue = (string)mComboBoxParameterValue.SelectedItem;
        }

        /// <summary>
        /// Raised possibly off the UI thread, so the call is re-invoked on it. A hidden control
        /// skips the rebuild and catches up on its next drop-down.
        /// </summary>
        private void ResetEnumerationItemsToDefaultEventHandler(object sender, EventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, EventArgs>(ResetEnumerationItemsToDefaultEventHandler), sender, eventArgs);
            }
            else
            {
                if (Visible)
                {
                    // Restores the full item list and keeps the selection only if the selected
                    // string is among the defaults.
                    ReplaceEnumerationItems(mEditableParameterViewModel.EnumerationItems, false);
                }
            }
        }

        /// <summary>
        /// The item strings may have changed, so the selection is kept by index rather than by
        /// value.
        /// </summary>
        private void EnumerationItemStringDataObjectReferenceChangedEventHandler(object sender, EventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, EventArgs>(EnumerationItemStringDataObjectReferenceChangedEventHandler), sender, eventArgs);
            }
            else
            {
                if (Visible)
                {
                    int selectedIndex = mComboBoxParameterValue.SelectedIndex;
                    var enumerationItems = mEditableParameterViewModel.EnumerationItems.ToList();
                    // Differing counts mean the combo shows the visible subset. Example: full
                    // [A,B,C,D], visible [A,C,D], selected index 1 (C) maps to full index 2. An
                    // index past the visible count becomes -1. Equal counts reuse the index
                    // unchanged.
                    if (selectedIndex >= 0 && mComboBoxParameterValue.Items.Count != enumerationItems.Count)
                    {
                        // The list holds the visible subset, so its index is mapped to the full list.
                        var visibleItems = mEditableParameterViewModel.GetVisibleEnumerationItems().ToList();
                        selectedIndex = selectedIndex < visibleItems.Count ? enumerationItems.IndexOf(visibleItems[selectedIndex]) : -1;
                    }
                    // The list is refilled with all items, matching the index that was mapped to
                    // the full list.
                    mComboBoxParameterValue.SetItems(mEditableParameterViewModel.EnumerationItems);
                    mComboBoxParameterValue.SelectedIndex = selectedIndex;
                }
            }
        }

        private void ParameterViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case ("Enabled"):
                    UpdateTabStopState();
                    break;
                case ("HasSearchFocus"):
                    UpdateThisBackColor(mEditableParameterViewModel);
                    break;
                // An empty text leaves the previous tooltip in place.
                case ("InvalidValueText"):
                    string invalidValueText = mEditableParameterViewModel.InvalidValueText;
                    if (!string.IsNullOrEmpty(invalidValueText))
                    {
                        Tooltip.SetToolTip(picBoxParamInvalid, mEditableParameterViewModel.InvalidValueText);
                    }
                    break;
            }
        }
        #endregion

        #region DTM IEParameterControl implementation
        /// <summary>
        /// Completes the setup the constructor leaves out. The base Init is not called.
        /// </summary>
        public override void Init()
        {
            InitDataBinding();
            InitToolTipInfos();
        }

        public override void PrepareToReleaseDTM2()
        {
            // This also removes the PropertyChanged handler, which only Init attached.
            if (mEditableParameterViewModel != null)
            {
                mComboBoxParameterValue.DropDown -= ComboBoxDropDownEventHandler;
                mComboBoxParameterValue.SelectionChangeCommitted -= ComboBoxSelectionChangeCommittedEventHandler;
                mEditableParameterViewModel.PropertyChanged -= ParameterViewModelPropertyChangedEventHandler;
                mEditableParameterViewModel.ResetEnumerationItemsToDefault -= ResetEnumerationItemsToDefaultEventHandler;
                mEditableParameterViewModel.EnumerationItemStringDataObjectReferenceChanged -= EnumerationItemStringDataObjectReferenceChangedEventHandler;
            }
            mComboBoxHelper?.Dispose();

            base.PrepareToReleaseDTM2();
        }
        #endregion

        #region InitializeComponent

        /// <summary>
        /// Holds the BindingSource, so it is disposed together with it in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label mParameterNameLabel;
        private System.Windows.Forms.BindingSource bindingParameterViewModel;
        private System.Windows.Forms.PictureBox picBoxParamInvalid;
        private System.Windows.Forms.PictureBox picBoxParamModified;
        /// <summary>
        /// The designer sets DropDownList style, so the user can pick only listed items and
        /// SelectedItem is always one of them or null.
        /// </summary>
        private System.Windows.Forms.ComboBox mComboBoxParameterValue;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.mParameterNameLabel = new System.Windows.Forms.Label();
            this.picBoxParamInvalid = new System.Windows.Forms.PictureBox();
            this.picBoxParamModified = new System.Windows.Forms.PictureBox();
            this.mComboBoxParameterValue = new System.Windows.Forms.ComboBox();
            this.bindingParameterViewModel = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxParamInvalid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxParamModified)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingParameterViewModel)).BeginInit();
            this.SuspendLayout();
            // 
            // mParameterNameLabel
            // 
            this.mParameterNameLabel.AutoSize = true;
            this.mParameterNameLabel.Location = new System.Drawing.Point(8, 5);
            this.mParameterNameLabel.Name = "mParameterNameLabel";
            this.mParameterNameLabel.Size = new System.Drawing.Size(45, 13);
            this.mParameterNameLabel.TabIndex = 0;
            this.mParameterNameLabel.Text = "lblName";
            // 
            // picBoxParamInvalid
            // 
            this.picBoxParamInvalid.Location = new System.Drawing.Point(192, 4);
            this.picBoxParamInvalid.Name = "picBoxParamInvalid";
            this.picBoxParamInvalid.Size = new System.Drawing.Size(16, 16);
            this.picBoxParamInvalid.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxParamInvalid.TabIndex = 3;
            this.picBoxParamInvalid.TabStop = false;
            // 
            // picBoxParamModified
            // 
            this.picBoxParamModified.Location = new System.Drawing.Point(208, 4);
            this.picBoxParamModified.Name = "picBoxParamModified";
            this.picBoxParamModified.Size = new System.Drawing.Size(16, 16);
            this.picBoxParamModified.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxParamModified.TabIndex = 4;
            this.picBoxParamModified.TabStop = false;
            // 
            // mComboBoxParameterValue
            // 
            this.mComboBoxParameterValue.Location = new System.Drawing.Point(228, 1);
            this.mComboBoxParameterValue.Name = "mComboBoxParameterValue";
            this.mComboBoxParameterValue.Size = new System.Drawing.Size(140, 21);
            this.mComboBoxParameterValue.TabIndex = 5;
            this.mComboBoxParameterValue.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // bindingParameterViewModel
            // 
            this.bindingParameterViewModel.DataSource = typeof(DRASATOR.BusinessModel.ViewModels.ParameterViewModels.FloatParameterViewModel);
            // 
            // CombiParameterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.Controls.Add(this.mComboBoxParameterValue);
            this.Controls.Add(this.picBoxParamModified);
            this.Controls.Add(this.picBoxParamInvalid);
            this.Controls.Add(this.mParameterNameLabel);
            this.Name = "CombiParameterControl";
            this.Size = new System.Drawing.Size(420, 23);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxParamInvalid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxParamModified)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingParameterViewModel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}
