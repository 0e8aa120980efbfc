namespace DRASATOR.LevelControlLib.OCX
{
   using Config = DRASATOR.LevelControlLib.Config;
   using Function = Ixmetia.DTMKit.Engine.Function;
   using C1.Win.C1FlexGrid;
   using DRASATOR.DTMLib;
   using DRASATOR.DTMLib.Engine;
   using DRASATOR.DTMLib.Parameter;
   using System;
   using System.Collections;
   using System.Windows.Forms;
   using Ixmetia.DTMKit;
   using Ixmetia.DTMKit.DeviceDescription;
   using Ixmetia.DTMKit.Engine;
   using Ixmetia.DTMKit.FDT;
   using Ixmetia.DTMKit.Localisation;
   using Ixmetia.DTMKit.Trace;
   using Ixmetia.DTMKit.XML;
   using Ixmetia.ProtocolContract;
   using Label = System.Windows.Forms.Label;
   using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;

   /// <summary>
   /// Summary description for MessageSettingsControl.
   /// </summary>
   public class MessageSettingsControl : DTMPO
   {
      // Sub device index
      protected const int SUBDEVICE_INDEX = 0;

      // grid consts
      private const int GRID_COLS_DEFAULT_COUNT = 4;
      private const int GRID_ROWS_DEFAULT_COUNT = 1;

      #region DesignerMembers.
      protected C1FlexGrid gridMessageSettings;
      private Label lblHeader;
      private Button cmdClose;
      private Panel panelHeader;
      private Panel panelFooter;
      private Panel panelBody;
      private Button cmdDownload;
      protected Button cmdUpload;
      private FlowLayoutPanel flowLayoutPanel1;
      private FlowLayoutPanel flowLayoutPanel2;
      #endregion
      #region Members

      // Member Variables
      protected DRASATOR.LevelControlLib.Parameter.Manager mManager;
      private DRASATOR.LevelControlLib.Parameter.OnlineManager mOnlineManager;
      private ParameterDataSet mOnlineDataset;
      private ParameterDataSet mInstanceDataset;

      protected Parameter mParameterMessageSettings;
      protected MessageSettings mMessageSettingsCommand;
      protected DRASATOR.DTMLib.Engine.Kernel mKernel;
      private int mCurrentNumberOfPumps;
      private int mPreviousNumberOfPumps;
      private bool mHasNumberOfPumps;
      private bool mReactivatedByViewsContainer;
      private bool mHasDataChanged;
      private bool mWriteAccessAllowed;

      private string mNumberOfPumpsUploadGuid = string.Empty;
      #endregion
      #region Core Parameters.
      private Parameter mParameterPriority;
      private Parameter mParameterTrafficLight;
      private Parameter mParameterFaultOnHold;
      private Parameter mFirstPumpParameter;
      private Parameter mParameterNumberOfPumps;
      private Parameter[] mParameterPumps;
      #endregion

      #region Properties.

      /// <summary>
      /// Gets the name of the message column.
      /// </summary>
      /// <value>The name of the message column.</value>
      protected virtual string MessageColumnName
      {
         get
         {
            return "Message";
         }
      }

      private bool WriteAccessAllowed
      {
         get
         {
            return this.mWriteAccessAllowed;
         }

         set
         {
            this.mWriteAccessAllowed = value;
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is online DTM state.
      /// </summary>
      /// <value>/// <c>true</c> if this instance is online DTM state; otherwise, <c>false</c>.</value>
      protected bool IsOnlineDtmState
      {
         get; set; 
      }
      #endregion

      #region Contructor.

      /// <summary>
      /// Initializes a new instance of the <see cref="MessageSettingsControl"/> class.
      /// </summary>
      public MessageSettingsControl()
      {
         try
         {
            InitializeComponent();
         }
         catch (Exception ex)
         {
            KitLogger.GetErrorLogger().Error(ex.ToString());
            throw;
         }
      }
      #endregion

      #region Auto-Generated Methods.

      /// <summary>
      /// OnInit-Method, inits readonly fields
      /// </summary>
      /// <param name="functionId"></param>
      protected override void OnInit(int functionId)
      {
         // Initialize Varibles.
         this.mKernel = (this.DTM.Kernel as DRASATOR.DTMLib.Engine.Kernel);
         this.mManager = ((this.mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).Manager as DRASATOR.LevelControlLib.Parameter.Manager);
         this.mOnlineManager = ((this.mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).OnlineManager as DRASATOR.LevelControlLib.Parameter.OnlineManager);
         if (this.IsEmbeddedControl)
         {
            this.cmdClose.Hide();
            // An embedded control always checks write rights against function 1001, whatever ID
            // was passed in.
            functionId = 1001;
            this.mInstanceDataset = (ParameterDataSet)this.DTM2DataSet;
            // An embedded control uses the view's dataset and its parent. A standalone control
            // works on a copy of the instance dataset for online values.
            this.mOnlineDataset = this.mInstanceDataset.Parent;
         }
         else
         {
            this.mInstanceDataset = this.mManager.InstanceDataSet;
            this.mOnlineDataset = this.mInstanceDataset.GetCopy(true, true);
         }

         this.mParameterMessageSettings = mManager.GetParameter(DRASATOR.DTMLib.StandardRegisters.MessageSettings);

         if (this.mParameterMessageSettings != null)
         {
            try
            {
               SetMessageSettingsParameters();
            }
            catch (Exception e)
            {
               string errorMessage = "Error while trying to get function parameter of message settings function parameters.";
               this.mKernel.OnError(errorMessage, e);
            }

            // This subscription is removed again in OnPrepareToRelease.
            this.mKernel.DTMStateChanged += new DTMStateChangedDelegate(this.OnStateChangedEventHandler);
            AssignWriteAccess(functionId);
            InitMessageSettingsCommand();
            this.IsOnlineDtmState = this.mKernel.State == DTMState.Online;

            this.InitNumberOfPumpParameter();
         }
         else
         {
            this.mKernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_MESSAGESETTINGS_NOPARAM"));
         }
      }

      /// <summary>
      /// Handles the CellChanged event of the OnGridMessageSettings control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="C1.Win.C1FlexGrid.RowColEventArgs" /> instance containing the event data.</param>
      private void OnGridMessageSettings_CellChanged(object sender, RowColEventArgs e)
      {
         try
         {
            this.mHasDataChanged = true;
            this.UpdateModifiedFlagOfEditedFailure(e.Row);
         }
         catch (Exception)
         {
            //// intensionally suppressed, because called on initialization
         }
      }

      /// <summary>
      /// Updates the modified flag of the edited failure.
      /// </summary>
      /// <param name="rowIndex">The index of the edited row.</param>
      protected virtual void UpdateModifiedFlagOfEditedFailure(int rowIndex)
      {
      }

      #endregion

      #region Public Functions.

      /// <summary>
      /// Set the message settings parameter which contains several message related
      /// functionparameters.
      /// </summary>
      protected virtual void SetMessageSettingsParameters()
      {
         // First stage holds parameter for message settings
         // Priority is first index
         this.mParameterPriority = GetFunctionParameterByIndex(this.mParameterMessageSettings, 0);

         // TrafficLight is second index
         this.mParameterTrafficLight = GetFunctionParameterByIndex(this.mParameterMessageSettings, 1);

         // Fault on hold is third index
         this.mParameterFaultOnHold = GetFunctionParameterByIndex(this.mParameterMessageSettings, 2);

         // We expect the first pump parameter to be the 4. functionparameter
         this.mFirstPumpParameter = GetFunctionParameterByIndex(this.mParameterMessageSettings, 3);
         
         if (this.mFirstPumpParameter == null)
         {
            this.mKernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Ixmetia.DTMKit.Config.DefaultResource + "ERR_TEXT_NO_BASE_PUMP_PARAMETER"));
         }
      }

      /// <summary>
      /// The input parameter at index in the function's first stage, or null when there is none.
      /// </summary>
      private Parameter GetFunctionParameterByIndex(Parameter function, int index)
      {
         return function.FunctionStages.Count > 0 ? GetParameterByIndex(index, ((FunctionStage)function.FunctionStages[0]).FunctionInputParameters) : null;
      }

      /// <summary>
      /// Initializes the number of pump parameter.
      /// </summary>
      protected virtual void InitNumberOfPumpParameter()
      {
         // check protocol version, pass 11 doesn't support bitwise stopping of pumps
         // only Start Stop feature is supported, which also means no NumberOfPumps
         if (this.mManager.ProtocolVersion == DRASATOR.DTMLib.Parameter.Manager.ProtocolVersions.DRASATOR_OLD)
         {
            // NumberOfPumps not supported:
            // Only one pump will be supported
            this.mHasNumberOfPumps = false;
            // Protocol version 11 has no pump count and no per-pump bitmasks. The single pump
            // column is backed by the shutdown value instead.
            this.mCurrentNumberOfPumps = 1;
            this.mParameterPumps = new Parameter[this.mCurrentNumberOfPumps];
            if (this.mFirstPumpParameter != null)
            {
               this.mParameterPumps[0] = this.mFirstPumpParameter;
            }
         }
         else
         {
            // get parameter for number of pumps
            this.mParameterNumberOfPumps = this.mManager.GetParameter(DRASATOR.DTMLib.StandardRegisters.NumberOfPumps);
            this.mHasNumberOfPumps = true;

            if (this.mParameterNumberOfPumps != null)
            {
               ParameterValue value = null;

               // On reactivation the count comes from the instance dataset synchronously, and the
               // grid is not rebuilt here. Activate compares the counts afterwards and redraws the
               // grid itself.
               if (this.mReactivatedByViewsContainer)
               {
                  value = this.mInstanceDataset.Read(this.mParameterNumberOfPumps);
                  this.mCurrentNumberOfPumps = Convert.ToInt32(value.DisplayValue);
               }
               else
               {
                  // In the online state the pump count is uploaded asynchronously. The grid is
                  // built later in OnNumberOfPumpsUploadFinished, once the upload tagged with this
                  // GUID reports back.
                  if (this.IsOnlineDtmState)
                  {
                     this.mOnlineManager.UpDownloadFinishedEvent += new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(this.OnNumberOfPumpsUploadFinished);
                     this.mNumberOfPumpsUploadGuid = Guid.NewGuid().ToString();
                     this.mOnlineManager.Upload(this.mNumberOfPumpsUploadGuid, new ArrayList() { this.mParameterNumberOfPumps }, this.mOnlineDataset, true);
                  }
                  else
                  {
                     value = this.mInstanceDataset.Read(this.mParameterNumberOfPumps);
                     this.mCurrentNumberOfPumps = Convert.ToInt32(value.DisplayValue);
                     InitializeGridContent();
                  }
               }
            }
            else
            {
               // Without a pump-count parameter, two pump columns are assumed.
               this.mCurrentNumberOfPumps = 2;
               InitializeGridContent();
            }
         }
      }
      #endregion


      /// <summary>
      /// fills array of parameters with each pump parameter
      /// </summary>
      /// <param name="firstPumpParameter"></param>
      /// <returns></returns>
      private Parameter[] GetAllPumpParameters(Parameter firstPumpParameter)
      {
         try
         {
            Parameter[] pumpParameterArray = new Parameter[this.mCurrentNumberOfPumps];
            ArrayList parameterList = null;
            // Pump parameters are taken from the first function stage's input list by position.
            // The first pump sits at index 3, after priority, traffic light and fault hold.
            FunctionStage firstStage = (this.mParameterMessageSettings.FunctionStages[0] as FunctionStage);

            if (firstStage != null)
            {
               parameterList = firstStage.FunctionInputParameters;
            }
            else
            {
               throw (new Exception("Error while trying to get first FunctionStage of MessageSettings"));
            }

            /* pumpOn and pumpOff are optional arguments
            e.g. HMI_FUNCTION_MESSAGE_SETTINGS (0x7017) min functional requirement:
            HMI_FUNC_PUMPS_ON    (0x4128)     (DATA ;EMI_FUNC_PARAM_DATA_TYPE_INT8  ;EMI_FUNC_PARAM_NUMERIC ) 
            HMI_FUNC_SHUT_DOWN   (0x4127)     (DATA ;EMI_FUNC_PARAM_DATA_TYPE_INT8  ;EMI_FUNC_PARAM_NUMERIC )
            HMI_FUNC_PUMPS_ON_1  (0x6379)     (DATA ;EMI_FUNC_PARAM_DATA_TYPE_INT8  ;EMI_FUNC_PARAM_NUMERIC ) 
            HMI_FUNC_PUMPS_OFF_1 (0x637a)     (DATA ;EMI_FUNC_PARAM_DATA_TYPE_INT8  ;EMI_FUNC_PARAM_NUMERIC ) */

            int baseIndex = 3; //index of first Pump-Parameter (missing FunctionParameters in middle of FP-List are not added, when xml is parsed)
            // Pump 1 is the parameter already found at index 3. Pump n is looked up at index 3 +
            // (n - 1), so pump 3 is at index 5.
            int currentPump = 0;

            pumpParameterArray[currentPump++] = firstPumpParameter;
            for (int i = currentPump; i < this.mCurrentNumberOfPumps; i++) 
            {
               int indexOfFunctionParameter = baseIndex + i;
               Parameter functionParameter = GetParameterByIndex(indexOfFunctionParameter, parameterList);
               pumpParameterArray[i] = functionParameter;
            }

            return pumpParameterArray;
         }
         catch (Exception ex)
         {
            this.mKernel.OnError(string.Format("Error while trying to get pump parameters of HMI_FUNCTION_MESSAGE_SETTINGS!"), ex);
            // On failure an array of the expected length, filled with nulls, is returned.
            // ConfigureGrid then adds no pump columns.
            return new Parameter[this.mCurrentNumberOfPumps];
         }
      }

      /// <summary>
      /// Gets the parameter at the given position of the parameter list.
      /// </summary>
      /// <param name="indexOfRequestedParameter"></param>
      /// <param name="parametersList"></param>
      /// <returns></returns>
      private Parameter GetParameterByIndex(int indexOfRequestedParameter, ArrayList parametersList)
      {
         Parameter resultParameter = null;

         try
         {
            foreach (Parameter parameter in parametersList)
            {
               // The first element equal to the requested one decides the match, by IndexOf. The
               // result is null when the index is beyond the end of the list.
               if (parametersList.IndexOf(parameter) == indexOfRequestedParameter)
               {
                  resultParameter = parameter;
                  break;
               }
            }
         }
         catch (Exception e)
         {
            this.mKernel.OnError(string.Format("Error while trying to get pump parameters of HMI_FUNCTION_MESSAGE_SETTINGS. Can´t find parameter with index '{0}'", indexOfRequestedParameter.ToString()), e);
         }

         return resultParameter;
      }
      /// <summary>
      /// Raises the DTM dialog closing event.
      /// </summary>
      /// <returns>True if the DTM dialog could be closed</returns>
      protected override bool OnDialogClosing()
      {
         // If data has changed then first ask if the changes should be applied.
         if (this.mHasDataChanged)
         {
            // If the function returns true, the ok button needs to be enabled
            return this.ShowApplyChangesDialog();
         }
         else
         {
            // If the data has not changed then no dialog is returned.
            return true;
         }
      }

      /// <summary>
      /// Displays a message box which indicates that the changes made since the last apply should be applied.
      /// Call the kernel's OnQuanevelDialog function to show the message box which is surrounded by a semi-transparent frame.
      /// </summary>
      /// <returns>True if the dialog should be closed. False if the DTM dialog should not be closed.</returns>
      private bool ShowApplyChangesDialog()
      {
         // If there is an embedded control, it should not be possible to close the dialog :)
         MessageButtonsEnum buttonType = this.IsEmbeddedControl ? MessageButtonsEnum.buttonsOk : MessageButtonsEnum.buttonsYesNoCancel;

         // Buttontype can be MessageButtonsEnum_OkCancel or MessageButtonsEnum_YesNoCancel
         string messageText = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_OK_MESSAGESETTINGS");
         string messageTitle = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TITLE_OK_MESSAGESETTINGS");
         ResultMessageEnum dialogResult = this.mKernel.OnQuanevelDialog(messageText, messageTitle, MessageTypesEnum.messageQuestion, buttonType, MessageDefaultEnum.buttonCancel);

         switch (dialogResult)
         {
            case ResultMessageEnum.buttonYes:
               this.WriteMessageSettingsToObjects();
               return true;
            case ResultMessageEnum.buttonNo:
               // User decides not to save the changes. But the dialog can be closed.
               return true;
            // Cancel, or any other result, keeps the dialog open.
            default:
               return false;
         }
      }

      /// <summary>
      /// Called before the last DTM 2.0 view frame will gets released.
      /// Ensure to release or unsubscribe from used e.g. kernel events or release other hold references.
      /// </summary>
      protected override void OnPrepareToRelease()
      {
         this.mKernel.DTMStateChanged -= new DTMStateChangedDelegate(this.OnStateChangedEventHandler);
         this.gridMessageSettings.CellChanged -= new RowColEventHandler(this.OnGridMessageSettings_CellChanged);
         base.OnPrepareToRelease();
      }

      public override void PrepareToReleaseDTM2()
      {
         // The return value is ignored. Pending edits are only saved if the user answers yes, and
         // release goes ahead in every case.
         this.OnDialogClosing();
         this.OnPrepareToRelease();
      }

      /// <summary>
      /// Initializes the grid content.
      /// </summary>
      private void InitializeGridContent()
      {
         // The columns are rebuilt only when the pump count has changed since the last redraw.
         // Otherwise the existing rows and their edits are kept.
         if (this.mCurrentNumberOfPumps != this.mPreviousNumberOfPumps)
         {
            this.RedrawGrid();
         }

         this.UpdateControls();

         // After every layout update, the current settings are reloaded from the device through
         // the upload button's click handler.
         this.cmdUpload.PerformClick();
      }

      /// <summary>
      /// Enables the edit buttons.
      /// </summary>
      protected void UpdateControls()
      {
         this.UpdateColumnEditingAndSortingAvailability(this.IsEditingAllowed());
         this.EnableButtons(true);
      }

      private bool IsEditingAllowed()
      {
         return this.WriteAccessAllowed && this.IsOnlineDtmState;
      }

      /// <summary>
      /// Redraws the grid.
      /// </summary>
      protected virtual void RedrawGrid()
      {
         // The count is recorded before the columns are built, so that InitializeGridContent and
         // Activate skip a redraw while the count stays the same.
         this.mPreviousNumberOfPumps = this.mCurrentNumberOfPumps;
         this.mParameterPumps = GetAllPumpParameters(this.mFirstPumpParameter);

         // reset grid
         if (this.gridMessageSettings.Cols.Count > GRID_COLS_DEFAULT_COUNT)
         {
            this.gridMessageSettings.Cols.RemoveRange(GRID_COLS_DEFAULT_COUNT, this.gridMessageSettings.Cols.Count - GRID_COLS_DEFAULT_COUNT);
            this.gridMessageSettings.Rows.RemoveRange(GRID_ROWS_DEFAULT_COUNT, this.gridMessageSettings.Rows.Count - GRID_ROWS_DEFAULT_COUNT);
         }

         // configure grid
         ConfigureGrid();

         // fill grid with data
         FillGrid();
      }

      /// <summary>
      /// Configure the grid, Add rows and columns (default: Message + priority + trafficlight + faultonhold + 1 pump)
      /// </summary>
      private void ConfigureGrid()
      {
         try
         {
            // Applies settings
            this.gridMessageSettings.AllowDragging = AllowDraggingEnum.None;
            this.gridMessageSettings.AutoClipboard = true;

            // *************
            // MessageText
            // *************
            Column columnMessage = this.gridMessageSettings.Cols[0];
            columnMessage.Name = this.MessageColumnName;
            columnMessage.Caption = "Message";
            columnMessage.DataType = typeof(string);
            columnMessage.ComboList = "";
            columnMessage.AllowEditing = false;
            columnMessage.AllowSorting = true;
            columnMessage.WidthDisplay = 130;

            // *************
            // Priority Param
            // *************
            Column columnPriority = this.gridMessageSettings.Cols[1];
            columnPriority.Name = "Priority";
            columnPriority.Caption = this.mParameterPriority.Label.Text.Value;
            columnPriority.DataType = typeof(short);
            columnPriority.ComboList = "";
            columnPriority.AllowSorting = true;
            columnPriority.WidthDisplay = 70;

            // *************
            // Traffic light
            // *************
            Column columnTrafficLight = this.gridMessageSettings.Cols[2];
            columnTrafficLight.Name = "TrafficLight";

            columnTrafficLight.Caption = this.mParameterTrafficLight.Label.Text.Value;
            columnTrafficLight.DataType = typeof(string);
            columnTrafficLight.ComboList = GetComboContent(this.mParameterTrafficLight.Enum);
            columnTrafficLight.AllowSorting = true;
            columnTrafficLight.WidthDisplay = 50;

            // *************
            // Fault on hold
            // *************
            Column columnFaultOnHold = this.gridMessageSettings.Cols[3];
            columnFaultOnHold.Name = "FaultOnHold";
            columnFaultOnHold.Caption = this.mParameterFaultOnHold.Label.Text.Value;
            columnFaultOnHold.DataType = typeof(string);
            columnFaultOnHold.ComboList = GetComboContent(this.mParameterFaultOnHold.Enum);
            columnFaultOnHold.AllowSorting = true;
            columnFaultOnHold.WidthDisplay = 100;

            // **********
            // Pump 1
            // **********
            if (this.mParameterPumps != null && this.mParameterPumps.Length > 0)
            {
               Column columnPump = null;

               // We use the number of pumps -> because there can be a mix of parameter of different parameter types (Level control: Start/Stop | Flow control: NOM, MIN, MAX) 
               for (int index = 0; index < this.mParameterPumps.Length; index++)
               {
                  Parameter pumpParameter = this.mParameterPumps[index];

                  if (pumpParameter != null)
                  {
                     columnPump = this.gridMessageSettings.Cols.Add();
                     columnPump.Name = "PumpStartStop" + (index + 1).ToString();
                     columnPump.Caption = pumpParameter.Label.Text.Value;
                     columnPump.DataType = typeof(string);
                     columnPump.ComboList = GetComboContent(pumpParameter.Enum);
                     columnPump.AllowSorting = true;
                     columnPump.WidthDisplay = 110;
                  }
               }
            }
         }
         catch (Exception e)
         {
            this.mKernel.OnError(e.Message);
         }
      }

      /// <summary>
      /// Assigns the write access.
      /// </summary>
      /// <param name="funcId">The func id.</param>
      private void AssignWriteAccess(int funcId)
      {
         Function function = this.mKernel.Configuration.Functions.List.Get(funcId);

         if (function != null)
         {
            // A function without write rights counts as writable.
            this.WriteAccessAllowed = function.WriteRights == null || function.WriteRights.Check(this.mKernel.UserInformation.Rights);
         }
      }

      protected virtual void UpdateColumnEditingAndSortingAvailability(bool isEditingAllowed)
      {
         foreach (Column col in this.gridMessageSettings.Cols)
         {
            col.AllowEditing = isEditingAllowed;
            col.AllowSorting = isEditingAllowed;
         }
      }

      /// <summary>
      /// Inits the MessageSettings command object which will be used for send and 
      /// receive the settings
      /// </summary>
      private void InitMessageSettingsCommand()
      {
         // The settings command is created once and reused for both reading and writing. Its
         // Direction is switched before every execution.
         this.mMessageSettingsCommand = ((IHighLevelCommandFactory)this.DTM).CreateHighLevelCommand<MessageSettings>(247, IORequest.FromDevice);

         //// progress window
         this.mMessageSettingsCommand.ShowProgressWindow = true;
         this.mMessageSettingsCommand.ShowProgress = true;
      }

      /// <summary>
      /// returns the given value as display value
      /// </summary>
      /// <param name="parameter"></param>
      /// <param name="value"></param>
      /// <returns></returns>
      protected string GetDisplayValue(Parameter parameter, object value)
      {
         ParameterValue paramValue = new ParameterValue(this.mKernel.Localization, parameter, null, value);
         if (paramValue != null)
            return paramValue.DisplayValue;
         else
            return "";
      }

      /// <summary>
      /// returns the display value converted into value, will be used for saving to failureconfig
      /// </summary>
      /// <param name="parameter"></param>
      /// <param name="value"></param>
      /// <returns></returns>
      private string GetValue(Parameter parameter, string value)
      {
         ParameterValue paramValue = new ParameterValue(this.mKernel.Localization, parameter, null, value);
         if (paramValue != null)
            return paramValue.Value.ToString();
         else
            return "";
      }

      /// <summary>
      /// Converts a displayvalue into a value e.g. transforms the word "running" into "0"
      /// </summary>
      /// <param name="parameter"></param>
      /// <param name="value"></param>
      /// <returns></returns>
      protected object ConvertDisplayvalueToValue(Parameter parameter, string value)
      {
         ParameterValue paramValue = new ParameterValue(this.mKernel.Localization, parameter, null, value);
         if (paramValue != null)
            return paramValue.Value;
         else
            return null;
      }

      /// <summary>
      /// Creates an array of pump values from pump bitmask
      /// </summary>
      /// <param name="_pumps_on"></param>
      /// <param name="_pumps_off"></param>
      /// <returns></returns>
      private string[] GetPumpsEnumValuesFromPumpsBitmasks(ushort _pumps_on, ushort _pumps_off)
      {
         // pumps_on, 16 bit -> e.g. 1001 0101 0101 0010
         string buildString_pumps_on = Convert.ToString(_pumps_on, 2).PadLeft(16, '0');
         // pumps_off, 16 bit - >e.g. 0000 1000 1000 0001
         string buildString_pumps_off = Convert.ToString(_pumps_off, 2).PadLeft(16, '0');

         string[] resultArray = new string[16];

         // going backwards through our bits, like an assembler does
         int currentPump = 0;
         // Bit positions are walked from the least significant end, so entry 0 of the result
         // belongs to pump 1. For example, pumps_on 0x0002 and pumps_off 0x0001 give pump 1 the
         // enum value 1 and pump 2 the enum value 2.
         for (int index = resultArray.Length - 1; index >= 0; index--)
         {
            int pumpOn = Convert.ToInt32(buildString_pumps_on.Substring(index, 1));
            int pumpOff = Convert.ToInt32(buildString_pumps_off.Substring(index, 1));

            long enumValue = 0;
            // Each pump is described by a pair of bits. Off-only means 1, on-only means 2, and
            // both clear or both set fall through as 0.
            if (pumpOn == 0 && pumpOff == 1)
            {
               // STOP can be a tricky one, because value can also be Unknown
               // but because pumps_on = 0, pumps_off = 1 -> pump is STOP
               enumValue = 1;
            }
            else if (pumpOn == 1 && pumpOff == 0)
            {
               enumValue = 2;
            }
            
            // Only the first mParameterPumps.Length entries get a display value. Entries beyond
            // that are set to "", and an entry whose parameter is null stays null. Callers must
            // only read indices below mCurrentNumberOfPumps.
            if (currentPump < this.mParameterPumps.Length)
            {
               Parameter pumpParameter = mParameterPumps[currentPump];
               if (pumpParameter != null)
               {
                  resultArray[currentPump] = GetDisplayValue(pumpParameter, enumValue);
               }
            }
            else
            {
               resultArray[currentPump] = "";
            }

            currentPump++;
         }

         return resultArray;
      }

      /// <summary>
      /// Creates a bitmask out of pump enum list (e.g. STOP, START, START or [STOP, UNKNOWN, UNKNOWN])
      /// </summary>
      /// <param name="failurePumps"></param>
      /// <param name="pumps_on"></param>
      /// <param name="pumps_off"></param>
      private void LoadPumpsBitmasks(string[] failurePumps, ref short pumps_on, ref short pumps_off)
      {
         // Each pump's bits are prepended, so pump 1 ends up as the least significant bit. This
         // mirrors the reading order in GetPumpsEnumValuesFromPumpsBitmasks. For example, [STOP,
         // START] gives on "10" = 2 and off "01" = 1.
         string strPump_On = "";
         string strPump_Off = "";

         if (this.mParameterPumps != null && this.mParameterPumps.Length > 0)
         {
            for (int i = 0; i < this.mParameterPumps.Length; i++)
            {
               Parameter pumpParameter = this.mParameterPumps[i];

               if (pumpParameter != null)
               {
                  // values can be 0,1,2, any other value is skipped
                  long value = Convert.ToInt64(this.GetValue(pumpParameter, failurePumps[i]));
                  // Values other than 0, 1 and 2 add no bits at all, which shifts every later pump
                  // down by one bit position.
                  switch (value)
                  {
                     case 0:
                        // unknown: pumps_on = 0, pumps_off = 0
                        strPump_On = "0" + strPump_On;
                        strPump_Off = "0" + strPump_Off;
                        break;
                     case 1:
                        // stop: pumps_on = 0, pumps_off = 1
                        strPump_On = "0" + strPump_On;
                        strPump_Off = "1" + strPump_Off;
                        break;
                     case 2:
                        // start: pumps_on = 1, pumps_off = 0
                        strPump_On = "1" + strPump_On;
                        strPump_Off = "0" + strPump_Off;
                        break;
                  }
               }
               else
               {
                  // unknown: pumps_on = 0, pumps_off = 0
                  strPump_On = "0" + strPump_On;
                  strPump_Off = "0" + strPump_Off;
               }
            }
         }

         // Convert.ToInt16 on a binary string accepts at most 16 digits, so more than 16 pump
         // parameters would throw. An empty string, when there are no pumps, also throws here.
         pumps_on = Convert.ToInt16(strPump_On, 2);
         pumps_off = Convert.ToInt16(strPump_Off, 2);
      }

      /// <summary>
      /// Reads the message settings from device and writes it into the messagesetting dataset
      /// </summary>
      private void ReadMessageSettingsFromDevice()
      {
         try
         {
            this.mMessageSettingsCommand.Direction = IORequest.FromDevice;
            this.mOnlineManager.ExecuteHighLevelCommand(
                             this.mMessageSettingsCommand,
                             this.mOnlineDataset,
                             "execute messagesettings",
                             delegate(MessageSettings messageSettingsCommand)
                             {
                                this.OnGetMessageSettingsDelegateHandler(messageSettingsCommand);
                             });
         }
         catch (Exception e)
         {
            this.mKernel.OnError(e.Message);
         }
      }

      private void WriteMessageSettingsToDevice()
      {
         try
         {
            this.mMessageSettingsCommand.Direction = IORequest.ToDevice;
            this.mOnlineManager.ExecuteHighLevelCommand(
                             this.mMessageSettingsCommand,
                             this.mOnlineDataset,
                             "execute messagesettings",
                             delegate(MessageSettings messageSettingsCommand)
                             {
                                this.OnSetMessageSettingsDelegateHandler(messageSettingsCommand);
                             });
         }
         catch (Exception e)
         {
            this.mKernel.OnError(e.Message);
         }
      }

      protected virtual void OnSetMessageSettingsDelegateHandler(MessageSettings messageSettingsCommand)
      {
         this.EnableButtons(true);
      }

      protected void ShowMessageNotAllSettingsSuccessfullyDownloaded()
      {
         string messageText = Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "MSG_TEXT_NOT_ALL_MSG_SETTINGS_DOWNLOADED_SUCCESSFULLY");
         string messageTitle = Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "MSG_TITLE_NOT_ALL_MSG_SETTINGS_DOWNLOADED_SUCCESSFULLY");
         this.mKernel.OnQuanevelWarningDialog(messageText, messageTitle);
      }

      private void EnableButtons(bool onOff)
      {
         // Button state and the CellChanged subscription are changed only on the UI thread,
         // because the command callbacks may run elsewhere.
         if (this.InvokeRequired)
         {
            this.BeginInvoke(new Action<bool>(EnableButtons), new object[] { onOff });
         }
         else
         {
            this.cmdUpload.Enabled = this.IsOnlineDtmState && onOff;
            this.cmdDownload.Enabled = this.IsEditingAllowed() && onOff;
            this.cmdClose.Enabled = onOff;

            // CellChanged is detached while a transfer runs, so that rows filled from the device
            // are not counted as user edits. Every call with true adds another subscription to the
            // event.
            if (onOff)
               this.gridMessageSettings.CellChanged += new RowColEventHandler(this.OnGridMessageSettings_CellChanged);
            else
               this.gridMessageSettings.CellChanged -= new RowColEventHandler(this.OnGridMessageSettings_CellChanged);
         }
      }

      /// <summary>
      /// Returns a grid row by message id
      /// </summary>
      /// <param name="failureConfigID"></param>
      /// <returns></returns>
      private Row GetRow(string failureConfigID)
      {
         // Row 0 is the header row, so the search starts at 1. Rows are matched on the failure
         // config ID stored in UserData.
         for (int i = 1; i <= this.gridMessageSettings.Rows.Count - 1; i++)
         {
            Row row = this.gridMessageSettings.Rows[i];
            // UserData contains failureconfigids
            if (row != null && row.UserData != null &&
                string.Compare(Convert.ToString(row.UserData), failureConfigID) == 0)
            {
               return row;
            }
         }

         return null;
      }
      private void OnNumberOfPumpsUploadFinished(object sender, UpDownloadFinishedEventArgs e)
      {
         // The upload-finished event fires for every upload on the online manager. Only the upload
         // started for the pump count, matched by its GUID, is handled here.
         if (string.Compare(e.Uuid, this.mNumberOfPumpsUploadGuid) == 0)
         {
            // might be in GUI-Thread
            if (this.InvokeRequired)
            {
               // The handler re-posts itself to the UI thread, because the grid and the buttons
               // must not be touched from the completion thread.
               this.BeginInvoke(new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(this.OnNumberOfPumpsUploadFinished), new object[] { sender, e });
            }
            else
            {
               // The handler unsubscribes before rebuilding the grid, so that a later upload
               // cannot trigger this handler again.
               this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(this.OnNumberOfPumpsUploadFinished);
               this.mNumberOfPumpsUploadGuid = string.Empty;

               ParameterValue value = this.mOnlineDataset.Read(this.mParameterNumberOfPumps);
               this.mCurrentNumberOfPumps = Convert.ToInt32(value.DisplayValue);

               this.InitializeGridContent();
            }
         }
      }

      /// <summary>
      /// Gets the message settings delegate handler.
      /// </summary>
      /// <param name="messageSettingsCommand">The message settings command.</param>
      protected virtual void OnGetMessageSettingsDelegateHandler(MessageSettings messageSettingsCommand)
      {
         // there can arise some CommunicationsErrors during 055 command-execution -> Therefore check for errors!
         if (messageSettingsCommand.Errors.Count == 0)
         {
            // in case being in another thread
            if (this.InvokeRequired)
            {
               // The handler re-posts itself to the UI thread and returns. The posted call
               // re-enables the buttons itself.
               this.BeginInvoke(new Action<MessageSettings>(OnGetMessageSettingsDelegateHandler), new object[] { messageSettingsCommand });
               return;
            }
            else
            {
               try
               {
                  foreach (FailureConfig failure in messageSettingsCommand.Configs)
                  {
                     long messageID = failure.Id;

                     //// remember messages are identified by failureConfigID
                     string failureConfigID = this.mManager.FailuresManager.GetFailureConfigID(SUBDEVICE_INDEX, messageID);

                     Row row = this.GetRow(failureConfigID);

                     // If the row exits update the attributes
                     if (row != null)
                     {
                        this.UpdateRow(row, failure);
                     }
                     else
                     {
                        this.mKernel.OnError(string.Format("Couldn't find a message with the messageID '{0}'", messageID));
                     }
                  }
               }
               catch (Exception e)
               {
                  this.mKernel.OnError(e.Message);
               }
            }
         }

         this.EnableButtons(true);
      }

      protected virtual void UpdateRow(Row rowMessage, FailureConfig failure)
      {
         rowMessage["Priority"] = GetDisplayValue(mParameterPriority, failure.Priority);
         rowMessage["TrafficLight"] = GetDisplayValue(mParameterTrafficLight, (uint)failure.Light);
         rowMessage["FaultOnHold"] = GetDisplayValue(mParameterFaultOnHold, failure.FaultOnHold);

         // With a pump count, the pump columns come from the on/off bitmasks. Under protocol
         // version 11, pump 1 comes from a single value.
         if (mHasNumberOfPumps)
         {
            //// when upload is used, we need to access the pump bitmasks from the failure config protocol
            ushort pumps_on = failure.PumpsOn;
            ushort pumps_off = failure.PumpsOff;

            string[] pumps = GetPumpsEnumValuesFromPumpsBitmasks(pumps_on, pumps_off);

            // only load pumps if there are pumps in dataset
            if (mCurrentNumberOfPumps > 0)
            {
               for (int I = 0; I < mCurrentNumberOfPumps; I++)
               {
                  //// if Parameter is missing (only possibly due to missing keywords in xml)
                  //// no data shall be saved
                  if (mParameterPumps[I] != null)
                     rowMessage["PumpStartStop" + (I + 1).ToString()] = pumps[I];
               }
            }
         }
         else
         {
            //// Pass 11 only fills pumps_on with shutdown value. Therefore we need to access Shutdown, not pump bitmasks
            rowMessage["PumpStartStop1"] = GetDisplayValue(mParameterPumps[0], failure.PumpsOn);
         }
      }

      /// <summary>
      /// fills a string "running|stop|unknown" out of an enum object
      /// </summary>
      /// <param name="enumeration"></param>
      /// <returns></returns>
      protected string GetComboContent(Enumeration enumeration)
      {
         string strContent = "";

         // Keys are sorted, so the combo entries follow the ascending order of the enum values.
         // Keys without a label are skipped, and no leading "|" is written.
         if (enumeration != null && enumeration.NEnums > 0)
         {
            ArrayList keys = new ArrayList();
            keys.AddRange(enumeration.Keys);
            keys.Sort();
            int I = 1;
            foreach (long key in keys)
            {
               Ixmetia.Common.Localization.Label label = enumeration[key];
               if (label != null)
               {
                  if (I > 1)
                     strContent += "|";
                  strContent += label.Text.Value;
                  I++;
               }
            }
         }
         return strContent;
      }

      /// <summary>
      /// fills the messagegrid
      /// </summary>
      /// <returns></returns>
      protected void FillGrid()
      {
         try
         {
            // temporarily switch off read-only mode for strings
            this.gridMessageSettings.Cols[this.MessageColumnName].AllowEditing = true;

            // fill grid with content from messages, priorities, etc.
            foreach (FailureConfigEntry failure in this.mManager.FailuresManager.GetFailureConfigEntries(SUBDEVICE_INDEX))
            {
               if (failure.IsEnabledForThisSubdevice)
               {
                  this.AddFailureConfigEntryToGrid(failure);
               }
            }
         }
         catch (Exception e)
         {
            this.mKernel.OnError(e.Message);
         }
         finally
         {
            // disable editing to messages
            this.gridMessageSettings.Cols[this.MessageColumnName].AllowEditing = false;
            this.gridMessageSettings.AutoSizeCols();

            // solves the problem that messages are sorted numerically according to there id
            this.gridMessageSettings.Sort(C1.Win.C1FlexGrid.SortFlags.Ascending, 0);
         }
      }

      /// <summary>
      /// Adds the FailureConfig entry to grid.
      /// </summary>
      /// <param name="failure">The failure.</param>
      protected virtual void AddFailureConfigEntryToGrid(FailureConfigEntry failure)
      {
         Row row = this.gridMessageSettings.Rows.Add();
         // UserData holds the failure config ID. GetRow and WriteMessageSettingsToObjects rely on
         // it to tie a row back to its entry.
         row.UserData = failure.Id; //// ID for message only
         row["Message"] = failure.MessageText.Text.Value;
         row["Priority"] = failure.Priority;
         row["TrafficLight"] = GetDisplayValue(mParameterTrafficLight, (long)failure.TrafficLight);
         row["FaultOnHold"] = GetDisplayValue(mParameterFaultOnHold, Convert.ToInt64(failure.FailureHold));

         if (this.mHasNumberOfPumps)
         {
            string[] pumps = GetPumpsEnumValuesFromPumpsBitmasks(failure.PumpsOn, failure.PumpsOff);

            // only load pumps if there are pumps in dataset
            if (mCurrentNumberOfPumps > 0)
            {
               for (int I = 0; I < mCurrentNumberOfPumps; I++)
               {
                  //// if Parameter is missing (only possibly due to missing keywords in xml)
                  //// no data shall be saved
                  if (mParameterPumps[I] != null)
                     row["PumpStartStop" + (I + 1).ToString()] = pumps[I];
               }
            }
         }
         else
         {
            // Under protocol version 11, pump 1 shows the entry's ShutDown value.
            row["PumpStartStop1"] = GetDisplayValue(mParameterPumps[0], Convert.ToInt64(failure.ShutDown));
         }
      }
      /// <summary>
      /// Uploads all message settings from device.
      /// </summary>
      private void UploadAllMessageSettingsFromDevice()
      {
         this.ReadMessageSettingsFromDevice();
      }

      /// <summary>
      /// Downloads all message settings to device
      /// </summary>
      private void DownloadAllMessageSettingsToDevice()
      {
         foreach (FailureConfigEntry failure in this.mManager.FailuresManager.GetFailureConfigEntries(SUBDEVICE_INDEX))
         {
            long messageID = this.mManager.FailuresManager.GetMessageID(SUBDEVICE_INDEX, failure.Id);
            this.PrepareHighLevelFailureConfigEntryForDownload(failure, messageID);
         }

         this.WriteMessageSettingsToDevice();
      }

      protected virtual void PrepareHighLevelFailureConfigEntryForDownload(FailureConfigEntry failure, long messageID)
      {
         // Priority goes through the parameter conversion. Traffic light is sent as its raw enum
         // number, which must match a FailureConfig.TrafficLight name or value.
         string priority = GetValue(mParameterPriority, failure.Priority.ToString());
         string trafficLight = ((int)failure.TrafficLight).ToString();
         bool faultOnHold = failure.FailureHold;

         ushort pumps_on = 0;
         ushort pumps_off = 0;

         //// when download is used, we need to access the pump bitmasks from the failure config protocol
         if (mHasNumberOfPumps)
         {
            pumps_on = failure.PumpsOn;
            pumps_off = failure.PumpsOff;
         }

         FailureConfig failureConfig = this.mMessageSettingsCommand.Configs.Find(failureConfig1 => failureConfig1.Id == messageID);

         // Entries with no matching config in the command are only logged and are not sent.
         if (failureConfig == null)
         {
            string logText = string.Format("No failure found to failure-id '{0}'", messageID);
            this.mKernel.ErrorLogger.Error(logText);

            return;
         }

         failureConfig.Priority = Convert.ToInt32(priority);
         failureConfig.Light = (FailureConfig.TrafficLight)Enum.Parse(typeof(FailureConfig.TrafficLight), trafficLight);
         failureConfig.FaultOnHold = faultOnHold;
         failureConfig.PumpsOff = pumps_off;
         failureConfig.PumpsOn = pumps_on;
      }

      /// <summary>
      /// writes the message settings from grid to messagesetting
      /// </summary>
      private void WriteMessageSettingsToObjects()
      {
         try
         {
            Row row = null;
            // in grid we go rows, in messages pumps!

            for (int i = 0; i < this.gridMessageSettings.Rows.Count; i++)
            {
               row = this.gridMessageSettings.Rows[i];

               // UserData of row contain failureIDs (even for duplicated failure assignment to pump 1 and pump 2)
               if (row != null && row.UserData != null)
               {
                  // since configids are written in userdata we dont need to keep the dataset value
                  string failureConfigID = Convert.ToString(row.UserData);

                  this.SaveRowSettingToFailureDataset(row, failureConfigID);
               }
            } //// end of rows in grid

            // The changed flag is cleared only after every row has been saved. An exception leaves
            // it set.
            this.mHasDataChanged = false;
         }
         catch (Exception e)
         {
            this.mKernel.OnError("Error on writing changes of Message Settings to project", e);
         }
      }

      protected virtual void SaveRowSettingToFailureDataset(Row rowMessage, string failureConfigID)
      {
         string priority, trafficLight, faultOnHold;
         string[] resultPumps = new string[this.mCurrentNumberOfPumps];

         priority = rowMessage["Priority"].ToString();
         trafficLight = rowMessage["TrafficLight"].ToString();
         faultOnHold = rowMessage["FaultOnHold"].ToString();
         // Pump columns up to mCurrentNumberOfPumps are read, skipping pumps whose parameter is
         // missing, because no grid column exists for them.
         if (mCurrentNumberOfPumps > 0)
         {
            for (int I = 0; I < mCurrentNumberOfPumps; I++)
            {
               if (mParameterPumps[I] != null)
                  resultPumps[I] = rowMessage["PumpStartStop" + (I + 1).ToString()].ToString();
            }
         }

         DRASATOR.DTMLib.Parameter.FailureConfigEntry failure = this.mManager.FailuresManager.GetFailureConfigEntry(SUBDEVICE_INDEX, failureConfigID);

         if (failure != null)
         {
            // first write priority and traffic light
            // convert displayvalue first
            object convertedPriority = ConvertDisplayvalueToValue(mParameterPriority, priority);
            // Grid cells hold display text, which is converted back through the parameter before
            // it is stored.
            failure.Priority = Convert.ToInt16(convertedPriority);

            int convertedTrafficLight = Convert.ToInt32(ConvertDisplayvalueToValue(mParameterTrafficLight, trafficLight));
            failure.TrafficLight = (TrafficLightSettingsEnum)convertedTrafficLight;

            failure.FailureHold = Convert.ToBoolean(ConvertDisplayvalueToValue(mParameterFaultOnHold, faultOnHold));

            if (mHasNumberOfPumps)
            {
               short pumps_on = 0;
               short pumps_off = 0;
               LoadPumpsBitmasks(resultPumps, ref pumps_on, ref pumps_off);
               failure.PumpsOn = (ushort)pumps_on;
               failure.PumpsOff = (ushort)pumps_off;
            }
            else
               failure.ShutDown = Convert.ToByte(ConvertDisplayvalueToValue(mParameterPumps[0], resultPumps[0]));
         }
      }
      #region Component Designer generated Code.

      /// <summary>
      ///     Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && this.components != null)
         {
            this.components.Dispose();
         }

         base.Dispose(disposing);
      }

      #region Designer generated code

      /// <summary>
      ///     Required method for Designer support - do not modify
      ///     the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageSettingsControl));
         this.gridMessageSettings = new C1.Win.C1FlexGrid.C1FlexGrid();
         this.lblHeader = new System.Windows.Forms.Label();
         this.cmdClose = new System.Windows.Forms.Button();
         this.panelHeader = new System.Windows.Forms.Panel();
         this.panelFooter = new System.Windows.Forms.Panel();
         this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
         this.cmdUpload = new System.Windows.Forms.Button();
         this.cmdDownload = new System.Windows.Forms.Button();
         this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
         this.panelBody = new System.Windows.Forms.Panel();
         ((System.ComponentModel.ISupportInitialize)(this.gridMessageSettings)).BeginInit();
         this.panelHeader.SuspendLayout();
         this.panelFooter.SuspendLayout();
         this.flowLayoutPanel1.SuspendLayout();
         this.flowLayoutPanel2.SuspendLayout();
         this.panelBody.SuspendLayout();
         this.SuspendLayout();
         // 
         // gridMessageSettings
         // 
         resources.ApplyResources(this.gridMessageSettings, "gridMessageSettings");
         this.gridMessageSettings.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
         this.gridMessageSettings.Name = "gridMessageSettings";
         this.gridMessageSettings.Rows.Count = 1;
         this.gridMessageSettings.Rows.DefaultSize = 17;
         // 
         // lblHeader
         // 
         resources.ApplyResources(this.lblHeader, "lblHeader");
         this.lblHeader.Name = "lblHeader";
         // 
         // cmdClose
         // 
         resources.ApplyResources(this.cmdClose, "cmdClose");
         this.cmdClose.Name = "cmdClose";
         this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
         // 
         // panelHeader
         // 
         this.panelHeader.Controls.Add(this.lblHeader);
         resources.ApplyResources(this.panelHeader, "panelHeader");
         this.panelHeader.Name = "panelHeader";
         // 
         // panelFooter
         // 
         this.panelFooter.Controls.Add(this.flowLayoutPanel1);
         this.panelFooter.Controls.Add(this.flowLayoutPanel2);
         resources.ApplyResources(this.panelFooter, "panelFooter");
         this.panelFooter.Name = "panelFooter";
         // 
         // flowLayoutPanel1
         // 
         this.flowLayoutPanel1.Controls.Add(this.cmdUpload);
         this.flowLayoutPanel1.Controls.Add(this.cmdDownload);
         resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
         this.flowLayoutPanel1.Name = "flowLayoutPanel1";
         // 
         // cmdUpload
         // 
         resources.ApplyResources(this.cmdUpload, "cmdUpload");
         this.cmdUpload.Name = "cmdUpload";
         this.cmdUpload.Click += new System.EventHandler(this.cmdUpload_Click);
         // 
         // cmdDownload
         // 
         resources.ApplyResources(this.cmdDownload, "cmdDownload");
         this.cmdDownload.Name = "cmdDownload";
         this.cmdDownload.Click += new System.EventHandler(this.cmdDownload_Click);
         // 
         // flowLayoutPanel2
         // 
         resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
         this.flowLayoutPanel2.Controls.Add(this.cmdClose);
         this.flowLayoutPanel2.Name = "flowLayoutPanel2";
         // 
         // panelBody
         // 
         this.panelBody.Controls.Add(this.gridMessageSettings);
         resources.ApplyResources(this.panelBody, "panelBody");
         this.panelBody.Name = "panelBody";
         // 
         // MessageSettingsControl
         // 
         this.Controls.Add(this.panelBody);
         this.Controls.Add(this.panelFooter);
         this.Controls.Add(this.panelHeader);
         this.Name = "MessageSettingsControl";
         resources.ApplyResources(this, "$this");
         ((System.ComponentModel.ISupportInitialize)(this.gridMessageSettings)).EndInit();
         this.panelHeader.ResumeLayout(false);
         this.panelHeader.PerformLayout();
         this.panelFooter.ResumeLayout(false);
         this.panelFooter.PerformLayout();
         this.flowLayoutPanel1.ResumeLayout(false);
         this.flowLayoutPanel1.PerformLayout();
         this.flowLayoutPanel2.ResumeLayout(false);
         this.flowLayoutPanel2.PerformLayout();
         this.panelBody.ResumeLayout(false);
         this.ResumeLayout(false);

      }
      #endregion      
      private void cmdClose_Click(object sender, EventArgs e)
      {
         this.CloseRequest();
      }

      private void cmdUpload_Click(object sender, EventArgs e)
      {
         this.StartUpload();
      }

      protected void StartUpload()
      {
         this.EnableButtons(false);
         this.UploadAllMessageSettingsFromDevice();
      }

      private void cmdDownload_Click(object sender, EventArgs e)
      {
         // The grid edits are committed to the project entries first. The download reads from
         // those entries, not from the grid.
         this.EnableButtons(false);
         this.WriteMessageSettingsToObjects();
         this.DownloadAllMessageSettingsToDevice();
      }

      #endregion

      /// <summary>
      /// Called on DTM state changed
      /// </summary>
      /// <param name="newstate"> The new state </param>
      protected virtual void OnStateChangedEventHandler(DTMState newstate)
      {
         // A state change re-reads the pump count, and in the online state this also starts the
         // device upload.
         this.IsOnlineDtmState = newstate == DTMState.Online;

         this.InitNumberOfPumpParameter();
      }

      /// <summary>
      /// Activates DTM visualization frames
      /// </summary>
      public override void Activate()
      {
         try
         {
            // The flag makes InitNumberOfPumpParameter read the count synchronously. The finally
            // block resets it even if reading fails.
            this.mReactivatedByViewsContainer = true;

            // Reload/Update number of Pumps
            this.InitNumberOfPumpParameter();
            if (this.mCurrentNumberOfPumps != this.mPreviousNumberOfPumps)
            {
               this.RedrawGrid();

               // initialize server-side dataset in case frame is created newly
               if (this.IsOnlineDtmState)
               {
                  // After a redraw in the online state, the rows are refilled from the device.
                  this.cmdUpload.PerformClick();
               }
            }
         }
         finally
         {
            this.mReactivatedByViewsContainer = false;
         }
      }
   }// end of class
}
