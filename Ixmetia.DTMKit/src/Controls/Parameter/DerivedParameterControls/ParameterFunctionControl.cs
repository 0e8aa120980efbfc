/*
 * Shows a parameter as a button with a name label, and a click on the button runs the parameter's
 * action. The layout and texts come from localized resources, and ConfigControl attaches the click
 * handler and builds the label text. A click either forwards to a menu command named by the
 * parameter's link function id, or asks the user to confirm if required, marks the value modified
 * and requests parameter I/O on the edit data set.
 */
namespace Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls
{
    using Ixmetia.Common;
    using Ixmetia.Common.Localization;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.DTMKit.Localisation;
    using Ixmetia.DTMKit.Trace;
    using Ixmetia.DTMKit.XML;
    using Ixmetia.GUILib;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using String = System.String;
    using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;
    using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;
    using Config = Ixmetia.DTMKit.Config;


    /// <summary>
    /// Control parameter of type Action.
    /// </summary>
    public class ParameterFunctionControl : ParameterControl
    {
      public System.Windows.Forms.Button cmdName;
      private ResourceManagerSetter resourceManagerSetter1;
      public System.Windows.Forms.Label lName;

      private System.ComponentModel.IContainer components;
      /// <summary>
      /// Localization manager taken from the kernel; it supplies the resource manager for the
      /// layout and the error and confirmation texts.
      /// </summary>
      private Ixmetia.Common.Localization.ILocalizationManager mLocalization;

      /// <summary>
      /// Guards ShowContent against re-entry while it updates the button.
      /// </summary>
      private Boolean mRecursive;

      public ParameterFunctionControl(
          Kernel kernel,
          ParameterDataSet editDataSet,
          DeviceDescription.Parameter parameter)
          : base(kernel, editDataSet, parameter)
      {
        // Must be set before InitializeComponent, which builds its resource manager from this
        // field.
        mLocalization = kernel.Localization;

        // Required by the Windows.Forms Designer.
        this.components = new System.ComponentModel.Container();
        InitializeComponent();

        // Connect the cotrol to the search engine
        this.cmdName.GotFocus += new EventHandler(this.GotFocusEventhandler);
        this.cmdName.LostFocus += new EventHandler(this.LostFocusEventhandler);
      }
      private void LostFocusEventhandler(Object sender, EventArgs e)
      {
        this.ReleaseSearchFocus();
      }

      private void GotFocusEventhandler(Object sender, EventArgs e)
      {
        this.SetSearchFocus();
      }

      protected override void ConfigControl()
      {
        // Each call adds another click handler, so this must run once per control or one click
        // starts the action several times.
        this.cmdName.Click += new System.EventHandler(this.OnActionStarted);
        String wName = "";
        // Optionally prefixes the label with the display form of the parameter id, plus the slot
        // address in hex; for example, slot address 26 appears as "(1a)".
        if (this.ShowGroupIdentifier)
        {
          Manager manager = (this.Kernel.Configuration.Parameters as Parameters).Manager;
          String parameterId = this.Parameter.ID;
          manager.GetDisplayId(ref parameterId);
          wName = parameterId;

          if (this.ShowInternalId)
          {
            wName = wName + " (" + this.Parameter.SlotAddress.ToString("x") + ")";
          }
        }
        // Without a prefix the label text starts with a space.
        lName.Text = wName + " " + this.Parameter.Label.Text.Value;
      }

      /// <param name="changeText">Set to true if wanted to change display value</param>
      /// <param name="changeValidity">Set to true if validity GUI marker should be switched to true</param>
      protected override void ShowContent(Boolean changeText, Boolean changeValidity)
      {
        if (this.mRecursive == true)
        {
          return;
        }

        // Tooltips are set only when help text exists; empty help leaves any earlier tooltip in
        // place.
        if (this.Parameter.Label.Help.Value != null && this.Parameter.Label.Help.Value.Length > 0)
        {
          this.Tooltip.SetToolTip(this.cmdName, this.Parameter.Label.Help.Value);
          this.Tooltip.SetToolTip(lName, this.Parameter.Label.Help.Value);
        }
        this.mRecursive = true;

        // The button is usable only when its GUI group is enabled and the user's rights allow
        // editing the parameter in the edit data set.
        this.cmdName.Enabled = this.IsMyGUIGroupEnabled && this.Parameter.IsEditEnabled(this.EditDataSet, this.Kernel.UserInformation.Rights);

        this.cmdName.Show();

        this.mRecursive = false;
      }

      /// <summary>
      /// Search text is just the name label text, or empty when the label is missing.
      /// </summary>
      public override string ParameterSearchText
      {
        get
        {
          if (this.lName != null)
          {
            return this.lName.Text;

          }
          return "";
        }
      }

      /// <summary>
      /// The control is a tab stop exactly when the button is enabled.
      /// </summary>
      protected override Boolean TabStopState
      {
        get
        {
          return this.cmdName.Enabled;
        }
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
      /// <summary>
      /// Position, text and size of the button, the label and the control itself are applied from
      /// resources resolved through the localization manager, keyed by "cmdName", "lName" and
      /// "$this".
      /// </summary>
      private void InitializeComponent()
      {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Controls.Parameter.DerivedParameterControls.ParameterFunctionControl));
        this.cmdName = new System.Windows.Forms.Button();
        this.lName = new System.Windows.Forms.Label();
        this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
        System.ComponentModel.ComponentResourceManager resources1 = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(this.mLocalization, typeof (Controls.Parameter.DerivedParameterControls.ParameterFunctionControl));
        this.SuspendLayout();
        // 
        // cmdName
        // 
        resources1.ApplyResources(this.cmdName, "cmdName");
        this.cmdName.Name = "cmdName";
        // 
        // lName
        // 
        resources1.ApplyResources(this.lName, "lName");
        this.lName.Name = "lName";
        // 
        // ParameterFunctionControl
        // 
        this.Controls.Add(this.cmdName);
        this.Controls.Add(this.lName);
        this.Name = "ParameterFunctionControl";
        resources1.ApplyResources(this, "$this");
        this.ResumeLayout(false);
        this.PerformLayout();
      }

      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnActionStarted(Object sender, EventArgs e)
      {

        // Note: Usability bugfix: The function link has higher priority then
        //       the confirm dialog, because if there is a function widget available
        //       then forwarding  the call to the widget is reasonable.
        // Manual execution
        if(!String.IsNullOrEmpty(this.Parameter.LinkFunctionId))
        {
          // Forward the call to the architecture
          if(mIGui.MenuManager.ExecuteCommandByName(this.Parameter.LinkFunctionId, null) == false)
          {
            // If the menu manager reports that the command did not run, the kernel gets a
            // localized error that names the link function id.
            this.Kernel.OnError(String.Format(
              this.mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_SHOW_FUNCTION_VIEW_NOT_EXECUTED"),
              this.Parameter.LinkFunctionId));
          }
        }
        else
        {
          // Functions with input parameters skip both the confirmation and the modified flag and
          // go straight to the I/O request.
          if(this.Parameter.HasFunctionInputParameters == false)
          {
            // The confirmation texts treat the action as a download and include the parameter
            // label.
            if(this.ConfirmAction == true)
            {
              // Obviously the function means i will download
              String confirmMsg = mLocalization.GetResString(Config.DefaultResource + "MSG_TEXT_DOWNLOAD_ACTION", this.Parameter.Label.Text.Value);
              String confirmCaption = mLocalization.GetResString(Config.DefaultResource + "MSG_TITLE_DOWNLOAD_ACTION", this.Parameter.Label.Text.Value);

              // Any answer other than Yes cancels before the value is marked or any I/O is
              // requested.
              if(this.Kernel.OnQuanevelDialog(confirmMsg, confirmCaption,
                Ixmetia.DTMKit.XML.MessageTypesEnum.messageQuestion,
                MessageButtonsEnum.buttonsYesNo,
                MessageDefaultEnum.buttonYes) != ResultMessageEnum.buttonYes)
              {
                return;
              }
            }
            this.mParameterValue.Modified = true;
          }
          // Reached by every click without a link function id that was not cancelled.
          this.Parameter.OnParameterIORequest(EditDataSet, false);
        }
      }
    }
}
