/*
 * Shows one device parameter as a single row with these parts: a name label, a status icon, a
 * regex-checked text box, a unit label, and two auto-refresh LED icons. Text the user types goes
 * through OnValueChanged into the ParameterValue, which sets its Modified flag and display value.
 * ShowContent pulls state back out, refreshing the icons, tooltips, unit and enabled state, and
 * guards itself against re-entry with mRecursive. When text fails the regex, the control announces
 * it through the ParameterValue's no-match event to partner and global sibling controls, and they
 * copy the rejected text. Handlers attached in the constructor and in ConfigControl are detached
 * in PrepareToRelease.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.Controls.Parameter;
using String = System.String;
using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;

namespace Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls
{
	/// <summary>
	/// Parameter control that shows and edits a parameter value in a text box.
	/// </summary>
	public class ParameterTextControl : ParameterControl
	{
		#region new Public Members
		/// <summary>
		/// Shows the invalid-value icon or the user-modified icon. Its tooltip holds the validity
		/// failure text.
		/// </summary>
		public System.Windows.Forms.PictureBox picStatusIcon;
		#endregion

		#region Private Properties
		private TextChecked	tValue;
		private System.Windows.Forms.Label lUnit;
		/// <summary>
		/// True while text from a partner or sibling is being copied into tValue. OnNoMatch checks
		/// it so the copied text is not broadcast again, which would bounce between controls.
		/// </summary>
		private bool mCalledByParameterValueNoRegExMatchEvent;
		/// <summary>
		/// Set while ShowContent runs. It stops nested ShowContent calls, and it makes
		/// OnValueChanged ignore text that ShowContent writes, so a refresh does not mark the value
		/// as modified.
		/// </summary>
		private bool mRecursive;
		#endregion

		#region new Protected Properties and Members
		public System.Windows.Forms.Label	lName;
		/// <summary>
		/// Both LED boxes sit at the same position. SetAutoRefreshLED chooses which one is visible.
		/// </summary>
		private System.Windows.Forms.PictureBox picAutoRefreshOnIcon;
		private System.Windows.Forms.PictureBox picAutoRefreshOffIcon;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Public Constructor
		public ParameterTextControl(Kernel kernel, ParameterDataSet editDataSet, DeviceDescription.Parameter parameter) : 
                                        base(kernel, editDataSet, parameter)
		{
			components = new System.ComponentModel.Container();
			InitializeComponent();

            InitAutoRefreshImages(picAutoRefreshOffIcon, picAutoRefreshOnIcon);

			RegisterForOnlineStateChangedEvent();

			// These focus handlers are removed again in PrepareToRelease.
			tValue.GotFocus += new EventHandler(GotFocusEventhandler);
			tValue.LostFocus += new EventHandler(LostFocusEventhandler);
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Prepares the  control
		/// </summary>
		protected override void ConfigControl()
		{
			// Initial enabled state only. ShowContent recomputes it from the GUI group's enabled
			// state and the user's rights.
			tValue.Enabled = !this.Parameter.ReadOnly;
			tValue.ShowErrors = true;

			// The regex is read from the edit data set. ShowContent reads it again whenever it
			// rewrites the text.
			tValue.RegEx = this.Parameter.GetRegularExpression(EditDataSet);

			// Both handlers are removed in PrepareToRelease.
			tValue.NoMatchEvent += new TextChecked.NoMatchHandler(OnNoMatch);
			tValue.ValueChangedEvent += new TextChecked.ValueChangedHandler(OnValueChanged);

            RegisterParameterValueOnNoRegExMatchEvents();

			lUnit.Text = "";

		    picStatusIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            picStatusIcon.BackColor = this.BackColor;

		    // Builds the name prefix. For example, a display ID "P1" with slot address 26 and both
		    // flags on gives "P1 (1a) Speed". With both flags off the label is " Speed", with a
		    // leading space.
		    string groupIdentifier = "";
            if (ShowGroupIdentifier)
		    {
                Manager deviceDescriptionManager = (Kernel.Configuration.Parameters as Parameters).Manager;
                string parameterSubindex = this.Parameter.ID;
                // GetDisplayId rewrites the parameter ID in place through ref.
                deviceDescriptionManager.GetDisplayId(ref parameterSubindex);
		        groupIdentifier = parameterSubindex;

                if (ShowInternalId)
                {
                    groupIdentifier += " (" + this.Parameter.SlotAddress.ToString("x") + ")";
                }
		    }

            lName.Text = groupIdentifier + " " + this.Parameter.Label.Text.Value;
		}

        /// <summary>
        /// Registers the OnNoRegExMatchPartnerControl and OnNoRegExMatchGlobalSiblingControl events 
        /// </summary>
        private void RegisterParameterValueOnNoRegExMatchEvents()
        {
            mParameterValue.OnNoRegExMatchPartnerControl += OnNoRegExMatchPartnerControl;
            // Also subscribes to each global sibling's value in the edit data set, so rejected
            // text typed in any sibling's control reaches this control.
            foreach (DeviceDescription.Parameter parameter in mParameterValue.ParameterRef.GlobalSiblingParameters)
            {
                mEditDataSet.Read(parameter).OnNoRegExMatchPartnerControl += OnNoRegExMatchGlobalSiblingControl;
            }
        }

		private void LostFocusEventhandler(object sender, EventArgs e)
		{
			ReleaseSearchFocus();
		}

		private void GotFocusEventhandler(object sender, EventArgs e)
		{
			SetSearchFocus();
		}

		protected override void OnBackColorChanged(object obj, EventArgs args)
		{
			picStatusIcon.BackColor = this.BackColor;
			picAutoRefreshOffIcon.BackColor = this.BackColor;
			picAutoRefreshOnIcon.BackColor = this.BackColor;
		}

		/// <summary>
		/// Returns the reasons of invalidity of a ParameterValue. 
		/// </summary>
		/// <param name="val">A <see cref="Ixmetia.DTMKit.DeviceDescription.ParameterValue"/> instance.</param>
		/// <returns>A string representing the locailzed description of all violations.</returns>
		private string GetValidityFailureText(ParameterValue val)
		{
			// Returns an empty string for a null value. A string parameter reports only "too long"
			// together with its maximum character count. A number parameter reports "too small" or
			// "too big", then a line break, then Min and Max lines. For example, a value of 150
			// with range 0..100 gives "<too big>\r\nMin: 0\r\nMax: 100".
			string res = "";

			if (val != null)
			{
				// string parameter
				ParameterString sp = val.ParameterRef as ParameterString;
				if (sp != null)
				{
					if (!val.Valid)
					{
						res += String.Format(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_PARAMETER_STRING_VALUE_TOO_LONG"), sp.MaxCharacterCount);
					}
				} 
				else
				{
					if (val.ValueIsLower)
					{
						res += Localization.GetResString(Config.DefaultResource + "ERR_TEXT_PARAMETER_VALUE_TOO_SMALL");
					}
					if (val.ValueIsHigher)
					{
						res += Localization.GetResString(Config.DefaultResource + "ERR_TEXT_PARAMETER_VALUE_TOO_BIG");
					}

					// This break is appended even when neither flag is set, so the text can start
					// with an empty line.
					res += '\r'.ToString() + '\n'.ToString();

					ParameterNumber num = val.ParameterRef as ParameterNumber;
					if (num != null)
					{
						if (num.HasMinimum)
						{
							res += "Min: ";
							// A non-null MinimumParam means the bound comes from another
							// parameter. That parameter's ID and label follow the value.
							if (num.MinimumParam != null)
							{
								res += num.GetMinimumAsDisplayValue(val.DataSetRef);
                                res += string.Format(" ({0} {1})", num.MinimumParam.ID, num.MinimumParam.Label.Text.Value);
							}
							else
							{
								res += num.Convert(num.GetMinimum(val.DataSetRef), val.DataSetRef);
							}
						}
				
						if (num.HasMinimum && num.HasMaximum)
						{
							res += '\r'.ToString() + '\n'.ToString();
						}
				
						if (num.HasMaximum)
						{
							res += "Max: ";
							if (num.MaximumParam != null)
							{
								res += num.GetMaximumAsDisplayValue(val.DataSetRef);
                                res += string.Format(" ({0} {1})", num.MaximumParam.ID, num.MaximumParam.Label.Text.Value);
							}
							else
							{
                                res += num.Convert(num.GetMaximum(val.DataSetRef), val.DataSetRef);
							}
						}
					}
				}
			}		
	
			return res; 
		}

		protected override void ShowContent(bool changeText, bool changeValidity)
		{	
			if (mRecursive)
			{
				return;
			}
    
			mRecursive = true;
            
			// The icon is cleared first. An invalid value then sets the invalid icon, and a
			// modified value can replace it with the modified icon, so modified wins over invalid.
			if (!mParameterValue.Modified)
			{
				picStatusIcon.Image = null;
			}

			// raise invalid value event
			if (!mParameterValue.Valid)
			{
				string invalidImage = Config.DefaultImageResource + Ixmetia.DTMKit.Localisation.FDTStateIcon.InvalidValue.ToString() + ".ico";
				picStatusIcon.Image = Localization.GetResImage(invalidImage);

				string msg = GetValidityFailureText(mParameterValue);
				Tooltip.SetToolTip(picStatusIcon, msg);
                // The message goes to subscribers; an empty string marks the value as valid.
                RaiseParameterValidEvent(msg);                               
			} 
			else 
			{
				Tooltip.SetToolTip(picStatusIcon, "");
                RaiseParameterValidEvent("");    
			}
            
			if (mParameterValue.Modified)
			{	
				// don't modify the icon on the online dataset
				if (!EditDataSet.IsOnlineData || !changeValidity)
				{
					string modifiedImage = Config.DefaultImageResource + Ixmetia.DTMKit.Localisation.FDTStateIcon.ValueIsChangedByUser.ToString() + ".ico";
					picStatusIcon.Image = Localization.GetResImage(modifiedImage);
				}
			}


            if (changeText)
			{
				tValue.RegEx = this.Parameter.GetRegularExpression(EditDataSet);
				// If this assignment raises ValueChangedEvent, OnValueChanged sees mRecursive set
				// and does not write back.
				tValue.Text = mParameterValue.DisplayValue;
			}

			tValue.Enabled = IsMyGUIGroupEnabled && this.Parameter.IsEditEnabled(EditDataSet, Kernel.UserInformation.Rights);


			ParameterNumber np = this.Parameter as ParameterNumber;
			if (np != null)
			{
				Ixmetia.Common.Localization.Label lab = np.GetUnit(EditDataSet);
				lUnit.Text = lab == null ? "" : lab.Text.Value;
                // The unit tooltip is set only for non-empty help text. Any earlier tooltip stays
                // as it was.
                if ((lab != null) && (lab.Help.Value != null) && (lab.Help.Value.Length > 0)) 
				{
					Tooltip.SetToolTip(this.lUnit, lab.Help.Value);
				}
		}
			// add a parameter help text
			if ((mParameterValue.ParameterRef.Label.Help.Value != null) && (mParameterValue.ParameterRef.Label.Help.Value.Length > 0))
			{
				Tooltip.SetToolTip(this.lName, mParameterValue.ParameterRef.Label.Help.Value);
			}

			tValue.Show();
            
			mRecursive = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Public Properties and Methods
		public override string ParameterSearchText
		{
			get
			{
				// Gives "name value unit" for search matching, with missing parts as empty
				// strings, for example "P1 Speed 12.5 rpm".
				string par = lName == null ? "" : lName.Text;
				string val = tValue == null ? "" : tValue.Text;
				string unit = lUnit == null ? "" : lUnit.Text;

				return string.Format("{0} {1} {2}", par, val, unit);
			}
		}

		protected override bool TabStopState
		{
			get 
			{
				// The row is a tab stop only while its text box is enabled.
				return tValue.Enabled;
			}
		}

		/// <summary>
		/// Prepares the ParameterControl to be disposed.
		/// </summary>
		public override void PrepareToRelease()
		{
            // Removal with new delegate instances works because delegates compare equal when their
            // target and method match.
            UnregisterParameterValueOnNoRegExMatchEvents();
			tValue.NoMatchEvent -= new TextChecked.NoMatchHandler(OnNoMatch);
			tValue.ValueChangedEvent -= new TextChecked.ValueChangedHandler(OnValueChanged);
            tValue.GotFocus -= new EventHandler(GotFocusEventhandler);
            tValue.LostFocus -= new EventHandler(LostFocusEventhandler);

			base.PrepareToRelease();
		}

        /// <summary>
        /// Unregisters the OnNoRegExMatchPartnerControl and OnNoRegExMatchGlobalSiblingControl events 
        /// </summary>
        private void UnregisterParameterValueOnNoRegExMatchEvents()
        {
            mParameterValue.OnNoRegExMatchPartnerControl -= OnNoRegExMatchPartnerControl;
            foreach (DeviceDescription.Parameter parameter in mParameterValue.ParameterRef.GlobalSiblingParameters)
            {
                mEditDataSet.Read(parameter).OnNoRegExMatchPartnerControl -= OnNoRegExMatchGlobalSiblingControl;
            }
        }

		private void InitializeComponent()
		{
			this.picStatusIcon = new System.Windows.Forms.PictureBox();
			this.tValue = new Ixmetia.DTMKit.Controls.BasicControls.TextChecked();
			this.lUnit = new System.Windows.Forms.Label();
			this.lName = new System.Windows.Forms.Label();
            this.picAutoRefreshOnIcon = new System.Windows.Forms.PictureBox();
            this.picAutoRefreshOffIcon = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// picStatusIcon
			// 
			this.picStatusIcon.BackColor = System.Drawing.SystemColors.Control;
			this.picStatusIcon.Location = new System.Drawing.Point(204, 3);
			this.picStatusIcon.Name = "picStatusIcon";
			this.picStatusIcon.Size = new System.Drawing.Size(16, 16);
			this.picStatusIcon.TabIndex = 8;
			this.picStatusIcon.TabStop = false;
			// 
			// tValue
			// 
			this.tValue.Location = new System.Drawing.Point(228, 2);
			this.tValue.Name = "tValue";
			this.tValue.RegEx = null;
			this.tValue.ShowErrors = false;
			this.tValue.Size = new System.Drawing.Size(140, 20);
			this.tValue.TabIndex = 6;
			this.tValue.Text = "";
			// 
			// lUnit
			// 
			this.lUnit.AutoSize = true;
			this.lUnit.Location = new System.Drawing.Point(376, 5);
			this.lUnit.Name = "lUnit";
			this.lUnit.Size = new System.Drawing.Size(26, 13);
			this.lUnit.TabIndex = 7;
			this.lUnit.Text = "Unit";
			// 
			// lName
			// 
			this.lName.AutoSize = true;
			this.lName.Location = new System.Drawing.Point(8, 5);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(35, 13);
			this.lName.TabIndex = 5;
			this.lName.Text = "label1";
            // 
            // picAutoRefreshOnIcon
            // 
            this.picAutoRefreshOnIcon.BackColor = System.Drawing.SystemColors.Control;
            this.picAutoRefreshOnIcon.Location = new System.Drawing.Point(446, 3);
            this.picAutoRefreshOnIcon.Name = "picAutoRefreshOnIcon";
            this.picAutoRefreshOnIcon.Size = new System.Drawing.Size(24, 16);
            this.picAutoRefreshOnIcon.TabIndex = 9;
            this.picAutoRefreshOnIcon.TabStop = false;
            // 
            // picAutoRefreshOffIcon
            // 
            this.picAutoRefreshOffIcon.BackColor = System.Drawing.SystemColors.Control;
            this.picAutoRefreshOffIcon.Location = new System.Drawing.Point(446, 3);
            this.picAutoRefreshOffIcon.Name = "picAutoRefreshOffIcon";
            this.picAutoRefreshOffIcon.Size = new System.Drawing.Size(24, 16);
            this.picAutoRefreshOffIcon.TabIndex = 10;
            this.picAutoRefreshOffIcon.TabStop = false;
			// 
			// ParameterTextControl
			// 
            this.Controls.Add(this.picAutoRefreshOffIcon);
            this.Controls.Add(this.picAutoRefreshOnIcon);
			this.Controls.Add(this.picStatusIcon);
			this.Controls.Add(this.tValue);
			this.Controls.Add(this.lUnit);
			this.Controls.Add(this.lName);
			this.Name = "ParameterTextControl";
			this.Size = new System.Drawing.Size(470, 24);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Private Event Handlers



        /// <summary>
        /// If the value does not match the regular expression, raise the OnNoRegExMatchPartnerControl event.
        /// </summary>
		private void OnNoMatch(TextChecked control, Match match)
		{
			// For packed strings, the tooltip lists the characters that are allowed.
			if (this.Parameter.DeviceDataType == ProtocolContract.ParameterDataType.PackedString)
			{
				Tooltip.SetToolTip(tValue, 
					String.Format(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_PACKED_STRING_VALID_CHARACTERS"), 
					PackedString.ValidCharacters));
			}

			// mark all relatted controls (partner, sibling) and its values
			if (!mCalledByParameterValueNoRegExMatchEvent)
			{
                // Only text the user typed is broadcast. Text copied from a partner sets the flag
                // and is skipped here.
                mParameterValue.RaiseOnNoRegExMatchPartnerControlEvent(this, tValue.Text);
			}
		}

        /// <summary>
        /// Handles the OnNoRegExMatchPartnerControl event of the ParameterValue.
        /// </summary>
        /// <param name="partnerControl">The partner control.</param>
        /// <param name="partnerTextBoxValue">The partner text box value.</param>
        private void OnNoRegExMatchPartnerControl(ParameterTextControl partnerControl, string partnerTextBoxValue)
        {
            UpdateTextBoxNoMatchRegEx(partnerControl, partnerTextBoxValue);
		}

        /// <summary>
        /// Handles the OnNoRegExMatchPartnerControl event of the sibling parameter values.
        /// </summary>
        /// <param name="siblingControl">The sibling control.</param>
        /// <param name="siblingTextBoxValue">The sibling text box value.</param>
        private void OnNoRegExMatchGlobalSiblingControl(ParameterTextControl siblingControl, string siblingTextBoxValue)
        {
            UpdateTextBoxNoMatchRegEx(siblingControl, siblingTextBoxValue);
        }


        /// <summary>
        /// Updates the text box value of the sibling/partner control which did not match the regex.
        /// </summary>
        /// <param name="partnerControl">The partner control.</param>
        /// <param name="partnerTextBoxValue">The partner text box value.</param>
        private void UpdateTextBoxNoMatchRegEx(ParameterTextControl partnerControl, string partnerTextBoxValue)
        {
            // only for partner controls (excluding this control)
            if (this != partnerControl)
            {
                // The finally block resets the flag even if setting Text throws, so later user
                // input is still broadcast.
                try
                {
                    mCalledByParameterValueNoRegExMatchEvent = true;
                    this.tValue.Text = partnerTextBoxValue;
                }
                finally
                {
                    mCalledByParameterValueNoRegExMatchEvent = false;
                }
            }
        }

        /// <summary>
        /// Changes the content of the edited value of the parameter.
		/// </summary>
		protected override void ChangeValueInControl()
		{
			// Writes the value's display text into the box without the re-entry guard.
			// OnValueChanged may therefore treat this text as an edit.
			tValue.Text = mParameterValue.DisplayValue;
		}

        /// <summary>
        /// Eventhandler to update the Parameter Value if the text in the control was changed.
        /// </summary>
		private void OnValueChanged(TextChecked control, string valstr)
		{
			ResetNoMatchTooltip(control);

			// Changes made during ShowContent, or while the base class flags a partner-control
			// change, are not written to the ParameterValue.
			if (!mRecursive && !mPartnerControlChanged)
			{
				// Modified is true only when the normalized text differs from the FDT instance
				// value.
				if (IsEqualToInstanceValue(valstr))
                {
                    mParameterValue.Modified = false;
				}
				else 
				{
                    mParameterValue.Modified = true;
				}

                mParameterValue.SetDisplayValue(valstr, false);
                // Notifies partner controls after the value is stored.
                RaisePartnerControlChangedEvent();
			}
		}

		private void ResetNoMatchTooltip(TextChecked textCheckedControl)
		{
			Tooltip.SetToolTip(textCheckedControl, "");
		}


		/// <summary>
		/// Checks, if the new value of the control is equal to the value of the parameter on the corresponding FDT instance.
		/// </summary>
		/// <param name="valstr"></param>
		/// <returns></returns>
		private bool IsEqualToInstanceValue(string valstr)
		{	
			string strNormValue = "";

			try
			{	
				// Normalizes the text by converting it to a value, then to a double, then back to
				// display text. For example, "1.50" and "1.5" can both become the same string
				// before the comparison.
				double doubleValue = System.Convert.ToDouble(this.Parameter.Convert(valstr, EditDataSet));
				strNormValue = this.Parameter.Convert(doubleValue, EditDataSet);

			}
			catch (Exception ex)
			{
				// If the text is not numeric, or the conversion fails for any other reason, the
				// error is logged and the raw text is compared instead.
				Kernel.ErrorLogger.Error(String.Format("Convert '{0}' to a double value failed", valstr), ex);
				strNormValue = valstr;
			}
			return EqualToInstanceValue(strNormValue);
		}

        protected override void SetAutoRefreshLED(bool imageOn, bool imageOff)
        {
            if (this.InvokeRequired)
            {
                // Calls from other threads are queued to the UI thread. BeginInvoke returns before
                // the icons change.
                this.BeginInvoke(new AutoRefreshSwitchDelegate(this.SetAutoRefreshLED), new object[] { imageOn, imageOff });
                return;
            }

            this.picAutoRefreshOnIcon.Visible = imageOn;
            this.picAutoRefreshOffIcon.Visible = imageOff;
            return;
        }

        // Adding Key handling for <Enter> Key Pressed Event
        /// <summary>
        /// Overridden to intercept [Enter] Key
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                // Enter is rewritten to ENTER_KEY_MESSAGE_ID and handed to the base class. The
                // method then returns true whatever the base returns, so Enter always counts as
                // handled.
                msg.Msg = ENTER_KEY_MESSAGE_ID;
                base.ProcessCmdKey(ref msg, keyData);

                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
		#endregion
	}
}
