/*
 * Shows one enumerated parameter as a name label, a drop-down list of enum texts, a unit label, a
 * status icon and two auto-refresh LEDs. The list is built from the enum keys available in the
 * edit data set, and it is rebuilt only when that key set changes, including when the parameter
 * raises its enum-changed event. Each list position maps back to a key through mEnumKeysAvailable.
 * A user selection sets the display value and the Modified flag, and that flag decides the status
 * icon. ShowContent and OnEnumValueChanged share mRecursive so that a selection made from code is
 * not taken as a user edit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmetia.Common.ExtensionMethods;
using Ixmetia.Common.Trace;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Helper;
using Ixmetia.DTMKit.Trace;
using DTMPrio = Ixmetia.DTMKit.Localisation.FDTStateIcon;

namespace DRASATOR.CommDTM.OCX.Parameter
{
	public class ParameterCombiControl : ParameterControl
	{
		/// <summary>
		/// Enum keys in the same order as the combo box items, so item i stands for key
		/// mEnumKeysAvailable[i]; starts empty before the first fill.
		/// </summary>
		private long[] mEnumKeysAvailable = new long[0]; 
		public System.Windows.Forms.PictureBox picStatusIcon;
        private System.Windows.Forms.Label lUnit;
		public System.Windows.Forms.Label lName;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox picAutoRefreshOnIcon;
		private System.Windows.Forms.PictureBox picAutoRefreshOffIcon;
		private System.Windows.Forms.ComboBox cbValue;
		/// <summary>
		/// Disposed in PrepareToRelease; the null check there covers instances built with the
		/// protected constructor.
		/// </summary>
		private readonly ComboBoxHelper mComboBoxHelper;

		/// <summary>
		/// True while ShowContent runs; ShowContent does not re-enter, and OnEnumValueChanged
		/// ignores selection changes during that time.
		/// </summary>
		bool mRecursive;

		/// <summary>
		/// Builds the child controls first, because the handlers and the helper below attach to
		/// cbValue; focus drives the search focus and opening the list widens it.
		/// </summary>
		public ParameterCombiControl(Kernel kernel, ParameterDataSet editDataSet, Ixmetia.DTMKit.DeviceDescription.Parameter parameter) : base(kernel, editDataSet, parameter)
		{
			components = new Container();
			InitializeComponent();
			InitAutoRefreshImages(this.picAutoRefreshOffIcon, this.picAutoRefreshOnIcon);
			RegisterForOnlineStateChangedEvent();

			cbValue.GotFocus += GotFocusEventHandler;
			cbValue.LostFocus += LostFocusEventHandler;
			cbValue.DropDown += DropDownEventHandler;

			this.mComboBoxHelper = new ComboBoxHelper(this.cbValue);
		}

		protected ParameterCombiControl()
		{			
		}

		/* We have to provide a readonly mode to disable the edit controls */
		protected override void ConfigControl()
		{
			FillComboBoxWithEnumValues();
			Parameter.ParameterEnumChanged += ParameterEnumChangedEventhandler;
			// A read-only parameter gets no visible or enabled list at all, only its labels and
			// icons.
			cbValue.Visible = cbValue.Enabled = ! Parameter.ReadOnly;
			lUnit.Text = "";
			picStatusIcon.SizeMode = PictureBoxSizeMode.StretchImage;
			picStatusIcon.BackColor = this.BackColor;

			string groupIdentifier = "";
			if (ShowGroupIdentifier)
			{
				Manager manager = (Kernel.Configuration.Parameters as Parameters).Manager;
				string paraId = Parameter.ID;
				manager.GetDisplayId(ref paraId);
				groupIdentifier = paraId;

				if (ShowInternalId)
				{
					// The slot address is appended in lowercase hex, e.g. display id "P1" with
					// slot address 26 gives "P1 (1a)".
					groupIdentifier = groupIdentifier + " (" + Parameter.SlotAddress.ToString("x") + ")";
				}
			}

			// Without a group identifier the label starts with a single space.
			lName.Text = groupIdentifier + " " + Parameter.Label.Text.Value;

			if ((this.mParameterValue.ParameterRef.Label.Help.Value != null) && (this.mParameterValue.ParameterRef.Label.Help.Value.Length > 0))
			{
				Tooltip.SetToolTip(lName, this.mParameterValue.ParameterRef.Label.Help.Value);
			}
		}

		public void ParameterEnumChangedEventhandler(object sender, ParameterEnumChangedEventArgs e)
		{
			// Enum changes may arrive on another thread, so the call is re-posted to the UI thread
			// and this invocation returns.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(() => ParameterEnumChangedEventhandler(sender, e)));
				return;
			}
			FillComboBoxWithEnumValues();
			// The value is checked again because the set of allowed keys may have changed.
			this.mParameterValue.Check();
			UpdateStateImage();
		}

		private void FillComboBoxWithEnumValues()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(FillComboBoxWithEnumValues));
				return;
			}

			try
			{
                // The handler is detached while items and the selection are replaced, so these
                // changes from code do not count as user edits; removing before the add in finally
                // leaves one subscription however often this runs, even after an error.
                this.cbValue.SelectedIndexChanged -= OnEnumValueChanged;

                var enumkeysAvailable = this.Parameter.Enum.GetAvailableKeys(this.EditDataSet);
                // Items are replaced only when the available key set differs from the stored one,
                // so an unchanged enum keeps the current list and selection.
                if (!Ixmetia.DTMKit.Util.Array.IsArrayContentEqual(this.mEnumKeysAvailable, enumkeysAvailable))
                {
                    this.mEnumKeysAvailable = this.Parameter.Enum.GetAvailableKeys(this.EditDataSet);
                    // Item texts are produced in key order, which keeps item indexes aligned with
                    // mEnumKeysAvailable.
                    this.cbValue.SetItems(this.mEnumKeysAvailable.Select(key => this.Parameter.Enum[key].Text.Value));

                    this.SelectComboBoxEntry(this.cbValue);
                }
			}
			catch (Exception ex)
			{
				// Errors are logged and not passed on; the finally block still reattaches the
				// selection handler.
				KitLogger.GetErrorLogger().Error("Error during filling a ComboBox with enumvalues!", ex);				
			}
			finally
			{
				this.cbValue.SelectedIndexChanged += OnEnumValueChanged;
			}
		}

		void LostFocusEventHandler(object sender, EventArgs e)
		{
			ReleaseSearchFocus();
		}

		void GotFocusEventHandler(object sender, EventArgs e)
		{
			SetSearchFocus();
		}

		void DropDownEventHandler(object sender, EventArgs e)
		{
			this.cbValue.UpdateDropDownWidth();
		}

		protected override void OnBackColorChanged(object obj, EventArgs args)
		{
			picStatusIcon.BackColor = this.BackColor;
			picAutoRefreshOffIcon.BackColor = this.BackColor;
			picAutoRefreshOnIcon.BackColor = this.BackColor;
		}

		protected override void ShowContent(bool changeText, bool changeValidity)
		{
			// Selecting an entry below can raise events that lead back here; the flag stops that
			// loop.
			if (mRecursive)
				return;
			try
			{
				mRecursive = true;

				UpdateStateImage();

				if (changeText)
				{
					SelectComboBoxEntry(cbValue);
				}

				// The list is enabled only when both the GUI group is enabled and the current user
				// rights allow editing this parameter.
				cbValue.Enabled = IsMyGUIGroupEnabled && Parameter.IsEditEnabled(EditDataSet, Kernel.UserInformation.Rights);

				// Only numeric parameters have a unit; for other parameters lUnit keeps the empty
				// text set in ConfigControl.
				ParameterNumber pNr = Parameter as ParameterNumber;
				if (pNr != null)
				{
					Ixmetia.Common.Localization.Label unit = pNr.GetUnit(EditDataSet);
					lUnit.Text = (unit == null) ? "" : unit.Text.Value;
					if (unit != null && unit.Help.Value != null && unit.Help.Value.Length > 0)
					{
						Tooltip.SetToolTip(lUnit, unit.Help.Value);
					}
				}
				cbValue.Show();
			}
			finally
			{
				mRecursive = false;
			}
		}

		/// <summary>
		/// The last assignment wins: the icon is cleared when unmodified, set to the error icon
		/// when invalid, and then replaced by the download icon when modified. For example, a
		/// modified and invalid value ends with the download icon.
		/// </summary>
		private void UpdateStateImage()
		{
			if (!mParameterValue.Modified)
				picStatusIcon.Image = null;

			if (!mParameterValue.Valid)
			{
				string name = Ixmetia.DTMKit.Config.DefaultImageResource + DTMPrio.EStatusDeviceError + ".ico";
				Bitmap bmp = Localization.GetResImage(name);
				picStatusIcon.Image = bmp;
			}

			RaiseParameterValidEvent("");

			if (mParameterValue.Modified)
			{
				string name = Ixmetia.DTMKit.Config.DefaultImageResource + DTMPrio.EStatusDownload + ".ico";
				Bitmap bmp = Localization.GetResImage(name);
				picStatusIcon.Image = bmp;
			}
		}

		protected override void SetAutoRefreshLED(bool imageOn, bool imageOff)
		{
			// May be called off the UI thread, so the call is re-posted with the same arguments.
			if (InvokeRequired)
			{
				BeginInvoke(new AutoRefreshSwitchDelegate(SetAutoRefreshLED), new object[] { imageOn, imageOff });
				return;
			}
			// Both LED pictures sit at the same position, so their visibility decides which LED
			// shows.
			picAutoRefreshOnIcon.Visible = imageOn;
			picAutoRefreshOffIcon.Visible = imageOff;
		}

		public override string ParameterSearchText
		{

			get
			{
				string name = this.lName == null ? "" : this.lName.Text;
				string val = this.cbValue == null ? "" : this.cbValue.Text;
				string unit = this.lUnit == null ? "" : this.lUnit.Text;

				// Joins name, selected text and unit with single spaces, e.g. "Mode", "Auto" and
				// an empty unit give "Mode Auto ".
				return string.Format("{0} {1} {2}", name, val, unit);
			}
		}

		protected override bool TabStopState
		{
			get
			{
				return this.cbValue.Enabled;
			}
		}

		/// <summary>
		/// Detaches the handlers this control added to cbValue and to the parameter before the base
		/// release, so later events cannot reach a released control.
		/// </summary>
		public override void PrepareToRelease()
		{
			this.cbValue.SelectedIndexChanged -= OnEnumValueChanged;

			this.cbValue.GotFocus -= GotFocusEventHandler;
			this.cbValue.LostFocus -= LostFocusEventHandler;

			if (Parameter != null)
			{
				this.Parameter.ParameterEnumChanged -= ParameterEnumChangedEventhandler;
			}

			mComboBoxHelper?.Dispose();

			base.PrepareToRelease();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The parameter value is converted to a long key, and its position in mEnumKeysAvailable
		/// is the item index. For example, keys {0, 2, 5} and value 5 select index 2; a key that is
		/// not available clears the selection, and conversion errors are logged.
		/// </summary>
		protected virtual void SelectComboBoxEntry(ComboBox comboBox)
		{
			try
			{
				long enumKey = Convert.ToInt64(mParameterValue.Value);
				if (this.mEnumKeysAvailable.Contains(enumKey))
				{
                    comboBox.SelectedIndex = Array.IndexOf(this.mEnumKeysAvailable, enumKey);
				}
				else
				{
					comboBox.SelectedItem = null; 
				}
			}
			catch (Exception ex)
			{
				Kernel.ErrorLogger.Error("Error during selecting a ComboBox value!", ex);
			}
		}

		protected override void ChangeValueInControl()
		{
			// After reselecting from the current value, this runs the user-edit path directly so
			// that Modified and the display value follow the new selection.
			SelectComboBoxEntry(this.cbValue);
			OnEnumValueChanged(this.cbValue, EventArgs.Empty);
		}

		/// <summary>
		/// Processes a command key.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Enter with the list closed is passed on to the base as ENTER_KEY_MESSAGE_ID and
			// reported as handled; with the list open, Enter is processed normally.
			if ((!this.cbValue.DroppedDown) && keyData == Keys.Return)
			{
				msg.Msg = ENTER_KEY_MESSAGE_ID;
				base.ProcessCmdKey(ref msg, keyData);
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}


		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.picStatusIcon = new System.Windows.Forms.PictureBox();
			this.lUnit = new System.Windows.Forms.Label();
			this.lName = new System.Windows.Forms.Label();
			this.picAutoRefreshOnIcon = new System.Windows.Forms.PictureBox();
			this.picAutoRefreshOffIcon = new System.Windows.Forms.PictureBox();
			this.cbValue = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.picStatusIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picAutoRefreshOnIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picAutoRefreshOffIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// picStatusIcon
			// 
			this.picStatusIcon.BackColor = System.Drawing.SystemColors.Control;
			this.picStatusIcon.Location = new System.Drawing.Point(204, 2);
			this.picStatusIcon.Name = "picStatusIcon";
			this.picStatusIcon.Size = new System.Drawing.Size(16, 16);
			this.picStatusIcon.TabIndex = 8;
			this.picStatusIcon.TabStop = false;
			// 
			// lUnit
			// 
			this.lUnit.AutoSize = true;
			this.lUnit.Location = new System.Drawing.Point(376, 2);
			this.lUnit.Name = "lUnit";
			this.lUnit.Size = new System.Drawing.Size(26, 13);
			this.lUnit.TabIndex = 6;
			this.lUnit.Text = "Unit";
			// 
			// lName
			// 
			this.lName.AutoSize = true;
			this.lName.Location = new System.Drawing.Point(8, 2);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(35, 13);
			this.lName.TabIndex = 5;
			this.lName.Text = "label1";
			// 
			// picAutoRefreshOnIcon
			// 
			this.picAutoRefreshOnIcon.BackColor = System.Drawing.SystemColors.Control;
			this.picAutoRefreshOnIcon.Location = new System.Drawing.Point(446, 2);
			this.picAutoRefreshOnIcon.Name = "picAutoRefreshOnIcon";
			this.picAutoRefreshOnIcon.Size = new System.Drawing.Size(24, 16);
			this.picAutoRefreshOnIcon.TabIndex = 9;
			this.picAutoRefreshOnIcon.TabStop = false;
			// 
			// picAutoRefreshOffIcon
			// 
			this.picAutoRefreshOffIcon.BackColor = System.Drawing.SystemColors.Control;
			this.picAutoRefreshOffIcon.Location = new System.Drawing.Point(446, 2);
			this.picAutoRefreshOffIcon.Name = "picAutoRefreshOffIcon";
			this.picAutoRefreshOffIcon.Size = new System.Drawing.Size(24, 16);
			this.picAutoRefreshOffIcon.TabIndex = 10;
			this.picAutoRefreshOffIcon.TabStop = false;
			// 
			// cbValue
			// 
			this.cbValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbValue.Location = new System.Drawing.Point(228, 2);
			this.cbValue.Name = "cbValue";
			this.cbValue.Size = new System.Drawing.Size(140, 21);
			this.cbValue.TabIndex = 7;
			// 
			// ParameterCombiControl
			// 
			this.Controls.Add(this.cbValue);
			this.Controls.Add(this.picAutoRefreshOffIcon);
			this.Controls.Add(this.picAutoRefreshOnIcon);
			this.Controls.Add(this.picStatusIcon);
			this.Controls.Add(this.lUnit);
			this.Controls.Add(this.lName);
			this.Name = "ParameterCombiControl";
			this.Size = new System.Drawing.Size(470, 49);
			((System.ComponentModel.ISupportInitialize)(this.picStatusIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picAutoRefreshOnIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picAutoRefreshOffIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		void OnEnumValueChanged(object sender, EventArgs e)
		{
			// mPartnerControlChanged comes from the base class; while it or mRecursive is set,
			// selection changes are not treated as edits.
			if (mRecursive || mPartnerControlChanged)
				return;

			string value = cbValue.SelectedItem as string;
			// Modified becomes true only when the selected text differs from the instance value,
			// so choosing the stored entry again clears it.
			if (EqualToInstanceValue(value))
				mParameterValue.Modified = false;
			else
				mParameterValue.Modified = true;

			mParameterValue.SetDisplayValue(value, false);

		}		
	}






}
