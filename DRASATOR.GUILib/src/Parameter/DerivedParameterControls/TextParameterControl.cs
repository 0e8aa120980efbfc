/*
 * Base class for editable parameter rows that show a name label, a value text box, a unit label
 * and icons for the invalid and modified states. The constructor builds the child controls, shifts
 * them by the offset for the widest parameter name and sets the icons. Init then binds the
 * controls to the view model, sets tooltips and subscribes to PropertyChanged, and
 * PrepareToReleaseDTM2 removes that subscription. View model changes are routed by property name
 * to tooltip, tab stop and back color updates.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib.Parameter.DerivedParameterControls {
    public abstract class TextParameterControl : EditableParameterControl
    {
        #region private fields

        readonly EditableParameterViewModel mEditableParameterViewModel;

        private IContainer components;
        private Label mParameterNameLabel;
        private BindingSource bindingParameterViewModel;
        private PictureBox picBoxParamInvalid;
        private PictureBox picBoxParamModified;

        #endregion

        #region protected fields

        protected Label mParameterUnitLabel;
        protected TextBox textBoxParamValue;

        #endregion

        #region constructors

        /// <summary>
        /// Basic BusinessObject Constructor
        /// </summary>
        /// <param name="editableParameterViewModel">BusinessObject for a parameter</param>
        /// <param name="kernel">kernel instance</param>
        /// <param name="additionalOffsetDueToWidestParameterName">Additional offset to adjust the control. Parameter Name Label might get wider than the minimum size.</param>
        protected TextParameterControl(EditableParameterViewModel editableParameterViewModel, IKernel kernel, int additionalOffsetDueToWidestParameterName)
            :base(editableParameterViewModel, kernel)
        {
            // A null view model fails here with ArgumentNullException, before any child control
            // exists.
            this.mEditableParameterViewModel = editableParameterViewModel ?? throw new ArgumentNullException(nameof(editableParameterViewModel));

            // Must come before AdjustSubControls and the image assignments, because both use the
            // child controls created here.
            this.InitializeComponent();

            // Adjust all sub-controls to the optimal position accordingly.
            this.AdjustSubControls(this, this.mParameterNameLabel, additionalOffsetDueToWidestParameterName);

            // Set Image
            this.picBoxParamInvalid.Image = InvalidIconImage;
            this.picBoxParamModified.Image = ModifiedIconImage;
        }

        #endregion
        
        #region private methods

        private void InitDataBinding()
        {
            if (this.mEditableParameterViewModel != null)
            {
                // Replaces the design-time type set in InitializeComponent with the actual view
                // model instance.
                this.bindingParameterViewModel.DataSource = this.mEditableParameterViewModel;
                // OnPropertyChanged writes DisplayValue back on every text change, not only when
                // the text box validates.
                this.textBoxParamValue.DataBindings.Add(new Binding("Text", this.bindingParameterViewModel, "DisplayValue",
                    true, DataSourceUpdateMode.OnPropertyChanged));

                this.textBoxParamValue.DataBindings.Add(new Binding("Enabled", this.bindingParameterViewModel, "Enabled",
                    true, DataSourceUpdateMode.OnPropertyChanged));

                // Never: the name label only displays ParameterName and writes nothing back.
                this.mParameterNameLabel.DataBindings.Add(new Binding("Text", this.bindingParameterViewModel, "ParameterName",
                    true, DataSourceUpdateMode.Never));

                // Only float parameters get a bound unit; for other types the unit label keeps its
                // current text.
                if (this.mEditableParameterViewModel is FloatParameterViewModel)
                {
                    this.mParameterUnitLabel.DataBindings.Add(new Binding("Text", this.bindingParameterViewModel, "Unit", true));
                }

                // The visibility of both icons follows IsInvalid and IsModified on the view model.
                this.picBoxParamInvalid.DataBindings.Add(new Binding("Visible", this.bindingParameterViewModel, "IsInvalid",
                    true));

                this.picBoxParamModified.DataBindings.Add(new Binding("Visible", this.bindingParameterViewModel, "IsModified",
                    true));

                // Calling Init a second time would add bindings to properties that are already
                // bound, which ControlBindingsCollection rejects with an exception, and would
                // subscribe this handler twice.
                this.mEditableParameterViewModel.PropertyChanged += OnParameterViewModel_PropertyChanged;
            }
        }

        private void InitToolTipInfos()
        {
            if (this.mEditableParameterViewModel != null)
            {
                Tooltip.SetToolTip(this.mParameterNameLabel, this.mEditableParameterViewModel.TooltipInfo);

                string invalidValueText = this.mEditableParameterViewModel.InvalidValueText;
                // At init the invalid icon gets a tooltip only for non-empty text; later changes
                // arrive through OnParameterViewModel_PropertyChanged, which sets it whatever the
                // text is.
                if (!string.IsNullOrEmpty(invalidValueText))
                {
                    Tooltip.SetToolTip(this.picBoxParamInvalid, invalidValueText);
                }

                // Runs after the base tooltips are set, so subclasses can add their own.
                OnInitToolTipInfos();
            }
        }

        private void UpdateTextBoxBackColor()
        {
            // Color.Empty resets the text box to its default back color; red marks text that fails
            // the regular expression check.
            this.textBoxParamValue.BackColor = this.mEditableParameterViewModel.RegExpressionIsValid
                ? Color.Empty
                : Color.Red;
        }

        private void OnParameterViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names not listed here are ignored; the bound properties are kept current by
            // the data bindings instead.
            switch (e.PropertyName)
            {
                case nameof(this.mEditableParameterViewModel.InvalidValueText):
                    Tooltip.SetToolTip(this.picBoxParamInvalid, this.mEditableParameterViewModel.InvalidValueText);
                    // Passes the new invalid-value text on to listeners after the icon tooltip has
                    // been updated.
                    RaiseParameterValidEvent(this.mEditableParameterViewModel.InvalidValueText);
                    break;
                case nameof(this.mEditableParameterViewModel.Enabled):
                    UpdateTabStopState();
                    break;
                case nameof(this.mEditableParameterViewModel.RegExpressionIsValid):
                    UpdateTextBoxBackColor();
                    break;
                case nameof(this.mEditableParameterViewModel.HasSearchFocus):
                    UpdateThisBackColor(this.mEditableParameterViewModel);
                    break;
            }
        }

        #endregion

        #region public methods

        public override void Init()
        {
            InitDataBinding();
            InitToolTipInfos();
        }

        /// <summary>
        /// Detaches the handler added in InitDataBinding before the base release, so the view model
        /// no longer calls into this control through it.
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            if (this.mEditableParameterViewModel != null)
            {
                this.mEditableParameterViewModel.PropertyChanged -= OnParameterViewModel_PropertyChanged;
            }
            base.PrepareToReleaseDTM2();
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Empty by default; it is called once for each InitToolTipInfos call.
        /// </summary>
        protected virtual void OnInitToolTipInfos(){}

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region designer

        private void InitializeComponent()
        {
            this.components = new Container();
            this.mParameterNameLabel = new Label();
            this.mParameterUnitLabel = new Label();
            this.textBoxParamValue = new TextBox();
            this.bindingParameterViewModel = new BindingSource(this.components);
            this.picBoxParamInvalid = new PictureBox();
            this.picBoxParamModified = new PictureBox();
            ((ISupportInitialize)this.bindingParameterViewModel).BeginInit();
            ((ISupportInitialize)this.picBoxParamInvalid).BeginInit();
            ((ISupportInitialize)this.picBoxParamModified).BeginInit();
            this.SuspendLayout();
            // 
            // mParameterNameLabel
            // 
            this.mParameterNameLabel.AutoSize = true;
            this.mParameterNameLabel.Location = new Point(8, 5);
            this.mParameterNameLabel.Name = "mParameterNameLabel";
            this.mParameterNameLabel.Size = new Size(45, 13);
            this.mParameterNameLabel.TabIndex = 0;
            this.mParameterNameLabel.Text = "lblName";
            // 
            // mParameterUnitLabel
            // 
            this.mParameterUnitLabel.AutoSize = true;
            this.mParameterUnitLabel.Location = new Point(376, 5);
            this.mParameterUnitLabel.Name = "mParameterUnitLabel";
            this.mParameterUnitLabel.Size = new Size(36, 13);
            this.mParameterUnitLabel.TabIndex = 1;
            this.mParameterUnitLabel.Text = "lblUnit";
            // 
            // textBoxParamValue
            // 
            this.textBoxParamValue.Location = new Point(228, 2);
            this.textBoxParamValue.Name = "textBoxParamValue";
            this.textBoxParamValue.Size = new Size(140, 20);
            this.textBoxParamValue.TabIndex = 2;
            // 
            // bindingParameterViewModel
            // 
            this.bindingParameterViewModel.DataSource = typeof(FloatParameterViewModel);
            // 
            // picBoxParamInvalid
            // 
            this.picBoxParamInvalid.Location = new Point(192, 4);
            this.picBoxParamInvalid.Name = "picBoxParamInvalid";
            this.picBoxParamInvalid.Size = new Size(16, 16);
            this.picBoxParamInvalid.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picBoxParamInvalid.TabIndex = 3;
            this.picBoxParamInvalid.TabStop = false;
            // 
            // picBoxParamModified
            // 
            this.picBoxParamModified.Location = new Point(208, 4);
            this.picBoxParamModified.Name = "picBoxParamModified";
            this.picBoxParamModified.Size = new Size(16, 16);
            this.picBoxParamModified.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picBoxParamModified.TabIndex = 4;
            this.picBoxParamModified.TabStop = false;
            // 
            // TextParameterControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ScrollBar;
            this.Controls.Add(this.picBoxParamModified);
            this.Controls.Add(this.picBoxParamInvalid);
            this.Controls.Add(this.textBoxParamValue);
            this.Controls.Add(this.mParameterUnitLabel);
            this.Controls.Add(this.mParameterNameLabel);
            this.Name = "TextParameterControl";
            this.Size = new Size(420, 23);
            ((ISupportInitialize)this.bindingParameterViewModel).EndInit();
            ((ISupportInitialize)this.picBoxParamInvalid).EndInit();
            ((ISupportInitialize)this.picBoxParamModified).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
