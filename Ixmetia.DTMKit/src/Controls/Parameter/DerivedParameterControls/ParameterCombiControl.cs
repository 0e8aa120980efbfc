namespace Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls
{
    using Ixmetia.Common;
    using Ixmetia.Common.Localization;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.DTMKit.Localisation;
    using Ixmetia.DTMKit.Trace;
    using Ixmetia.DTMKit.Util;
    using Ixmetia.GUILib;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using String = System.String;
    using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;
    using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;
    using Config = Ixmetia.DTMKit.Config;

    /// <summary>
    /// Control parameter of type enum.
    /// </summary>
    public class ParameterCombiControl : ParameterControl
    {
      public System.Windows.Forms.PictureBox picStatusIcon;
      private System.Windows.Forms.Label lUnit;
      public System.Windows.Forms.Label lName;
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.PictureBox picAutoRefreshOnIcon;
      private System.Windows.Forms.PictureBox picAutoRefreshOffIcon;
      private System.Windows.Forms.ComboBox cbValue;

      private Boolean mRecursive;
      private long[] mEnumKeysAvailable = new long[0];

      /// <summary>
      /// Construction of a parameter combi control object
      /// </summary>
      /// <param name="parameter"></param>
      /// <param name="kernel"></param>
      /// <param name="editDataSet"></param>
      public ParameterCombiControl(
          Kernel kernel,
          ParameterDataSet editDataSet,
          DeviceDescription.Parameter parameter)
          : base(kernel, editDataSet, parameter)
      {
        // This call is required by the Windows.Forms Designer.
        this.components = new System.ComponentModel.Container();
        InitializeComponent();
        // Called after InitializeComponent because the picture boxes must already exist.
        InitAutoRefreshImages(this.picAutoRefreshOffIcon, this.picAutoRefreshOnIcon);
        // Connect this control to the status event
        RegisterForOnlineStateChangedEvent();

        // Connect the cotrol to the search engine
        this.cbValue.GotFocus += new EventHandler(this.GotFocusEventhandler);
        this.cbValue.LostFocus += new EventHandler(this.LostFocusEventhandler);
      }

      /// <summary>
      /// The hidden type constructor. Only used by designers.
      /// </summary>
      protected ParameterCombiControl()
      {
      }

      protected override void ConfigControl()
      {
        FillComboBoxWithEnumValues();
        this.Parameter.ParameterEnumChanged += new ParameterEnumChangedHandler(this.ParameterEnumChangedEventhandler);
        // Read-only parameters hide the combo box entirely rather than only disabling it.
        this.cbValue.Visible = this.cbValue.Enabled = !this.Parameter.ReadOnly;

        this.lUnit.Text = "";
        this.picStatusIcon.SizeMode = PictureBoxSizeMode.StretchImage;
        this.picStatusIcon.BackColor = this.BackColor;

        // Add the display version of the id
        String wName = "";
        if (this.ShowGroupIdentifier)
        {
          Manager manager = (this.Kernel.Configuration.Parameters as Parameters).Manager;
          String parameterId = this.Parameter.ID;
          manager.GetDisplayId(ref parameterId);
          wName = parameterId;

          if (this.ShowInternalId)
          {
            // The slot address is shown in hex, for example 26 becomes "1a".
            wName = wName + " (" + this.Parameter.SlotAddress.ToString("x") + ")";
          }
        }
        lName.Text = wName + " " + this.Parameter.Label.Text.Value;

        // Add the toolTip to the name label, too.
        if (this.mParameterValue.ParameterRef.Label.Help.Value != null && this.mParameterValue.ParameterRef.Label.Help.Value.Length > 0)
        {
          this.Tooltip.SetToolTip(lName, this.mParameterValue.ParameterRef.Label.Help.Value);
        }
      }

      /// <summary>
      /// ParameterChangedEvenhandler: Execute updates if the enum has changed.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public void ParameterEnumChangedEventhandler(Object sender, ParameterEnumChangedEventArgs e)
      {
        if (this.InvokeRequired)
        {
          this.BeginInvoke(new MethodInvoker(() => ParameterEnumChangedEventhandler(sender, e)));
          return;
        }
        FillComboBoxWithEnumValues();
        this.mParameterValue.Check();
        UpdateStateImage();
      }

      /// <summary>
      /// Helper Function to fill the combobox from enum values.
      /// </summary>
      private void FillComboBoxWithEnumValues()
      {
        // The enum-changed event can arrive off the UI thread. BeginInvoke queues the fill on the
        // UI thread and returns at once, so a caller's next steps can run before the list is
        // rebuilt.
        if (this.InvokeRequired)
        {
          this.BeginInvoke(new MethodInvoker(this.FillComboBoxWithEnumValues));
          return;
        }

        try
        {
          // The handler is detached so that Clear, Add and the reselection below are not taken as
          // user choices that would set Modified. The finally block reattaches it, so one
          // subscription remains after every call, even after an exception.
          this.cbValue.SelectedValueChanged -= new System.EventHandler(this.OnEnumValueChanged);

          long[] wKeysAvailable = this.Parameter.Enum.GetAvailableKeys(this.EditDataSet);
          // The list is rebuilt only when the key set changes. Otherwise the items and the current
          // selection stay as they are.
          if (!DTMKit.Util.Array.IsArrayContentEqual(this.mEnumKeysAvailable, wKeysAvailable))
          {
            // Add elements to combo box only if they differ from the old elements
            this.cbValue.Items.Clear();

            this.mEnumKeysAvailable = this.Parameter.Enum.GetAvailableKeys(this.EditDataSet);
            cbValue.BeginUpdate();
            // Items are added in key order. SelectComboBoxEntry uses a key's position in
            // mEnumKeysAvailable as the item index.
            foreach (long enumKey in this.mEnumKeysAvailable)
            {
              Ixmetia.Common.Localization.Label label = this.Parameter.Enum[enumKey];

              if (label != null)
              {
                cbValue.Items.Add(label.Text.Value);
              }
            }
            cbValue.EndUpdate();

            // Set current value again, so that the focus will stay on the same value if possible
            this.SelectComboBoxEntry(this.cbValue);
          }
        }
        catch (Exception ex)
        {
          KitLogger.GetErrorLogger().Error("Error during filling a ComboBox with enumvalues!", ex);
        }
        finally
        {
          this.cbValue.SelectedValueChanged += new System.EventHandler(this.OnEnumValueChanged);
        }
      }

      /// <summary>
      /// To ensure that all focus are available in the search engine.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void LostFocusEventhandler(Object sender, EventArgs e)
      {
        this.ReleaseSearchFocus();
      }

      /// <summary>
      /// To ensure that all focus are available in the search engine.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void GotFocusEventhandler(Object sender, EventArgs e)
      {
        this.SetSearchFocus();
      }

      /// <summary>
      /// OnBackColorChanged: execute Picture Box backcolor update.
      /// </summary>
      /// <param name="obj"></param>
      /// <param name="args"></param>
      protected override void OnBackColorChanged(Object obj, EventArgs args)
      {
        this.picStatusIcon.BackColor = base.BackColor;
        this.picAutoRefreshOffIcon.BackColor = base.BackColor;
        this.picAutoRefreshOnIcon.BackColor = base.BackColor;
      }

      /// <summary>
      /// UpdateGUIParameterValue: implementation of update eg. develop event.
      /// </summary>
      /// <param name="changeText">Set to true if the instance value must be changed</param>
      /// <param name="changeValidity"></param>
      protected override void ShowContent(bool changeText, bool changeValidity)
      {
        // Selecting an entry below raises SelectedValueChanged. This flag, also checked in
        // OnEnumValueChanged, keeps that programmatic change from being treated as a user edit or
        // re-entering this method.
        if (this.mRecursive == true)
        {
          return;
        }

        try
        {
          // The flag is set inside the try so the finally block always clears it, even if a step
          // below throws.
          this.mRecursive = true;

          UpdateStateImage();
          if (changeText == true)
          {
            this.SelectComboBoxEntry(this.cbValue);
          }

          // Enablement is recomputed on every refresh from the group state and the current user's
          // rights.
          this.cbValue.Enabled = this.IsMyGUIGroupEnabled && this.Parameter.IsEditEnabled(this.EditDataSet, this.Kernel.UserInformation.Rights);

          // Only number parameters carry a unit. For other types lUnit keeps the empty text set in
          // ConfigControl.
          if (this.Parameter is ParameterNumber)
          {
            ParameterNumber parameter = this.Parameter as ParameterNumber;
            Ixmetia.Common.Localization.Label unit = parameter.GetUnit(this.EditDataSet);
            this.lUnit.Text = (unit == null) ? "" : unit.Text.Value;

            if (unit != null)
            {
              if (unit.Help.Value != null && unit.Help.Value.Length > 0)
              {
                this.Tooltip.SetToolTip(this.lUnit, unit.Help.Value);
              }
            }
          }
          cbValue.Show();
        }
        finally
        {
          this.mRecursive = false;
        }
      }

      private void UpdateStateImage()
      {
        // The order gives the user-changed icon priority over the invalid icon. An unmodified
        // valid value shows no icon, and an unmodified invalid value shows the invalid icon.
        if (!this.mParameterValue.Modified)
        {
          picStatusIcon.Image = null;
        }

        if (!this.mParameterValue.Valid)
        {
          string filename = Config.DefaultImageResource + FDTStateIcon.InvalidValue.ToString() + ".ico";
          picStatusIcon.Image = Kernel.Localization.GetResImage(filename);
        }

        // The validity event is raised on every call, whatever the state.
        this.RaiseParameterValidEvent("");

        if (this.mParameterValue.Modified)
        {
          string filename = Config.DefaultImageResource + FDTStateIcon.ValueIsChangedByUser.ToString() + ".ico";
          picStatusIcon.Image = Kernel.Localization.GetResImage(filename);
        }
      }

      /// <summary>
      /// Allows a derived class to implement their part for updating status indicator images.
      /// SetAutoRefreshLED uses the parameter configuration sent to this class to let it update the status lights
      /// </summary>
      /// <param name="imageOn">This will activate the display of the online status indicator.</param>
      /// <param name="imageOff">This will activate the display of the offline status indicator.</param>
      protected override void SetAutoRefreshLED(Boolean imageOn, Boolean imageOff)
      {
        // Auto-refresh state can change off the UI thread, so the call is re-posted to the UI
        // thread.
        if (this.InvokeRequired)
        {
          this.BeginInvoke(new AutoRefreshSwitchDelegate(this.SetAutoRefreshLED), imageOn, imageOff);
          return;
        }

        // Both icons sit at the same location, so the flags decide which one is seen.
        picAutoRefreshOnIcon.Visible = imageOn;
        picAutoRefreshOffIcon.Visible = imageOff;
      }

      public override string ParameterSearchText
      {
        get
        {
          String name = (this.lName == null) ? "" : this.lName.Text;
          String value = (this.cbValue == null) ? "" : this.cbValue.Text;
          String unit = (this.lUnit == null) ? "" : this.lUnit.Text;

          // For example, name "Mode", value "On" and an empty unit give "Mode On " with a trailing
          // space.
          return String.Format("{0} {1} {2}", name, value, unit);
        }
      }

      protected override Boolean TabStopState
      {
        get
        {
          return this.cbValue.Enabled;
        }
      }

      public override void PrepareToRelease()
      {
        // Unregister events:
        this.cbValue.SelectedValueChanged -= new System.EventHandler(this.OnEnumValueChanged);
        this.cbValue.GotFocus -= new EventHandler(this.GotFocusEventhandler);
        this.cbValue.LostFocus -= new EventHandler(this.LostFocusEventhandler);
        if (this.Parameter != null)
        {
          this.Parameter.ParameterEnumChanged -= new ParameterEnumChangedHandler(this.ParameterEnumChangedEventhandler);
        }
        base.PrepareToRelease(); // ServerConnection auto update events should be released in this method
      }

      /// <summary>
      /// Disposes up all resources allocated by the control. Releases all event handler registrations
      /// </summary>
      protected override void Dispose(Boolean disposing)
      {
        if (disposing && (this.components != null))
        {
          this.components.Dispose();
        }
        base.Dispose(disposing);
      }

      protected virtual void SelectComboBoxEntry(ComboBox comboBox)
      {
        try
        {
          // If the value cannot be converted, the exception is logged and the selection stays
          // unchanged.
          long comboBoxValue = Convert.ToInt64(this.mParameterValue.Value);

          Int32 index = 0;
          foreach (long enumKey in this.mEnumKeysAvailable)
          {
            if (enumKey == comboBoxValue)
            {
              comboBox.SelectedIndex = index;
              return;
            }
            index++;
          }
          // A value with no matching key clears the selection.
          comboBox.SelectedItem = null;
        }
        catch (Exception ex)
        {
          KitLogger.GetErrorLogger().Error("Error during selecting a ComboBox value!", ex);
        }
      }

      protected virtual Boolean IsEqualToInstanceValue(ComboBox comboBox)
      {
        // An item must be selected here, because SelectedItem is dereferenced without a check.
        String comboText = comboBox.SelectedItem.ToString();
        return EqualToInstanceValue(comboText);
      }

      protected override void ChangeValueInControl()
      {
        this.SelectComboBoxEntry(cbValue);
        // The new value goes through the same path as a user selection, so Modified and the
        // display value are updated.
        this.OnEnumValueChanged(cbValue, EventArgs.Empty);
      }

      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
        // Enter with the list closed is rewritten to the control's enter message and reported as
        // handled. With the list open, Enter commits the drop-down choice as usual.
        if ((!cbValue.DroppedDown) && keyData == Keys.Return)
        {
          msg.Msg = ParameterControl.ENTER_KEY_MESSAGE_ID;
          base.ProcessCmdKey(ref msg, keyData);
          return true;
        }
        else
        {
          return base.ProcessCmdKey(ref msg, keyData);
        }
      }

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
        this.picStatusIcon.Location = new System.Drawing.Point(204, 3);
        this.picStatusIcon.Name = "picStatusIcon";
        this.picStatusIcon.Size = new System.Drawing.Size(16, 16);
        this.picStatusIcon.TabIndex = 8;
        this.picStatusIcon.TabStop = false;
        // 
        // lUnit
        // 
        this.lUnit.AutoSize = true;
        this.lUnit.Location = new System.Drawing.Point(376, 5);
        this.lUnit.Name = "lUnit";
        this.lUnit.Size = new System.Drawing.Size(26, 13);
        this.lUnit.TabIndex = 6;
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
        this.Size = new System.Drawing.Size(470, 24);
        ((System.ComponentModel.ISupportInitialize)(this.picStatusIcon)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.picAutoRefreshOnIcon)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.picAutoRefreshOffIcon)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
      }

      /// <summary>
      /// Takes over the selected combobox entry as display value and marks the value as modified
      /// if it differs from the instance value.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnEnumValueChanged(Object sender, EventArgs e)
      {
        // Changes made during ShowContent, caused by a partner control, or leaving no selection are ignored.
        if (!this.mRecursive && !this.mPartnerControlChanged && this.cbValue.SelectedItem != null)
        {
          String selectedText = this.cbValue.SelectedItem as String;
          // Modified means the selection differs from the instance value. The display value is set
          // in both cases.
          if (IsEqualToInstanceValue(this.cbValue))
          {
            this.mParameterValue.Modified = false;
          }
          else
          {
            this.mParameterValue.Modified = true;
          }
          this.mParameterValue.SetDisplayValue(selectedText, false);
        }
      }
    }
}
