/*
 * Runs a device function stage by stage in a dialog. For each stage it reads the input parameters
 * from the device, shows them in an editable grid, and writes the edited values back. It then
 * calls the derived class's Execute, and can read and show the output parameters before going on.
 * Each upload or download goes through the online manager and gets a fresh GUID in
 * mUpDownloadUuid; a handler attached to UpDownloadFinishedEvent acts only on the event carrying
 * that GUID and then detaches itself. mCurrentStageNumber indexes FunctionStages and moves only in
 * GoOnWithNextStage, while closing stays blocked until mIsClosingAllowed is set.
 * UploadOutParameters is protected and not called here, so the output half of a stage starts only
 * when derived code calls it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Trace;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using DRASATOR.DTMLib.Engine;
namespace DRASATOR.DTMLib.Controls
{
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
    using Manager = Ixmetia.DTMKit.Localisation.Manager;
	/// <summary>
	/// Derived classes supply Execute, which runs the current stage after its inputs are
	/// downloaded, and may override Finish and the upload error message.
	/// </summary>
	public abstract class GenericFunctionDialogBase : Form
	{
		private IContainer components = null;

		private C1FlexGrid paramGrid;

		protected ParameterDataSet mOnlineDataset;

		private Button cmdExecute;

		private Button cmdCancel;

		private Button cmdNext;

		/// <summary>
		/// Read by the Closing handler: while false, every close request is cancelled, including
		/// the one from the Cancel button.
		/// </summary>
		private bool mIsClosingAllowed;

		protected Parameter mFunction;

		protected OnlineManager mOnlineManager;

		protected DTMBObase mBO;

		protected Kernel mKernel;

		/// <summary>
		/// Zero-based index into mFunction.FunctionStages; the last stage has index Count - 1.
		/// </summary>
		protected int mCurrentStageNumber;

		/// <summary>
		/// Counts only stages whose input grid was shown, so it can lag behind mCurrentStageNumber
		/// when a stage has no visible inputs; used in headlines and error texts.
		/// </summary>
		private int mCurrentStageNumberDisplayed;

		protected abstract void Execute();

		protected int CurrentStageNumberDisplayed
		{
			get
			{
				return this.mCurrentStageNumberDisplayed;
			}
		}

		/// <summary>
		/// Throws when the entry at mCurrentStageNumber is not a FunctionStage, naming both the
		/// displayed and the internal stage number.
		/// </summary>
		protected FunctionStage CurrentStage
		{
			get
			{
				FunctionStage functionStage = this.mFunction.FunctionStages[this.mCurrentStageNumber] as FunctionStage;
				if (functionStage == null)
				{
					throw new Exception(string.Format("Current stage number '{0}' (internal stage number '{1}') doesn´t exist in ArrayList 'FunctionStages'", this.CurrentStageNumberDisplayed, this.mCurrentStageNumber));
				}
				return functionStage;
			}
		}

		/// <summary>
		/// All input parameters of the current stage, filled by BuildGridForInputParameters; a
		/// non-empty list means values are checked and downloaded before Execute, and it is cleared
		/// once the download finishes.
		/// </summary>
		protected ArrayList mDownloadParms = new ArrayList();

		private ArrayList mUploadParms = new ArrayList();

		/// <summary>
		/// GUID of the pending upload or download; empty while none is pending, and finished events
		/// carrying any other id are ignored.
		/// </summary>
		private string mUpDownloadUuid = "";

		private Panel panelGrid;

		private FlowLayoutPanel flowLayoutPanel1;

		/// <summary>
		/// The value column is 1 and the name column keeps the default 0, matching the two columns
		/// set in SetupGridRowsAndCols.
		/// </summary>
		private int mIndexOfColumnValue = 1;

		private int mIndexOfColumnName;

		/// <summary>
		/// Any exception is passed to Kernel.OnError and not rethrown; mOnlineManager stays null
		/// when the kernel's parameters have no online manager. The title joins label and help,
		/// e.g. "Reset" and "Restore defaults" give "Reset (Restore defaults)".
		/// </summary>
		public GenericFunctionDialogBase(DTMBObase bo, ParameterDataSet ds, Parameter function)
		{
			try
			{
				this.InitializeComponent();
				base.Icon = bo.Kernel.ManufacturerIcon;
				base.Text = function.Label.Text.Value + " (" + function.Label.Help.Value + ")";
				base.Closing+=new CancelEventHandler(this.GenericFunctionDialog_Closing);
				this.mOnlineDataset = ds;
				this.mBO = bo;
				this.mKernel = (this.mBO.Kernel as Kernel);
				this.mFunction = function;
				OnlineManager onlineManager = (this.mBO.Kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).OnlineManager;
				if (onlineManager != null)
				{
					this.mOnlineManager = onlineManager;
				}
			}
			catch (Exception ex)
			{
				bo.Kernel.OnError("Error on instantiating Generic Function Dialog", ex);
			}
		}

		/// <summary>
		/// Cancels the close unless mIsClosingAllowed is set, which keeps the dialog open while a
		/// device operation is running.
		/// </summary>
		private void GenericFunctionDialog_Closing(object sender, CancelEventArgs e)
		{
			if (!this.mIsClosingAllowed)
			{
				e.Cancel = true;
			}
		}

		private void DisableControls()
		{
			this.cmdCancel.Enabled = false;
			this.cmdExecute.Enabled = false;
			this.paramGrid.Enabled = false;
			this.mIsClosingAllowed = false;
		}

		private void EnableDownloadControls()
		{
			this.cmdCancel.Enabled = true;
			this.cmdExecute.Enabled = true;
			this.paramGrid.Enabled = true;
			this.mIsClosingAllowed = true;
		}

		/// <summary>
		/// Locks the controls and the close box, then starts the first input upload after one
		/// second from a one-shot System.Timers timer. Its Elapsed runs on a pool thread, which is
		/// why the grid builders and upload handlers marshal to the UI thread.
		/// </summary>
		private void GenericFunctionDialog_Load(object sender, EventArgs e)
		{
			this.DisableControls();
			System.Timers.Timer timer = new System.Timers.Timer();
			timer.Interval = 1000.0;
			timer.AutoReset = false;
			timer.Elapsed+=new ElapsedEventHandler(this.OnAfterLoadTimeout);
			timer.Start();
		}

		private void OnAfterLoadTimeout(object sender, ElapsedEventArgs e)
		{
			this.UploadInputParameters();
		}

		/// <summary>
		/// Writes one row per visible parameter from rowIndex on: the label, the value from
		/// mOnlineDataset, and a per-row style; enum parameters get a drop-down of their labels.
		/// The row's UserData holds the slot address that CheckParms uses to find the parameter
		/// again. The value cell stays empty when the dataset has no value, and errors go to
		/// OnError.
		/// </summary>
		private void BuildGrid(int rowIndex, ArrayList parameters, bool isEditAllowed)
		{
			try
			{
				this.paramGrid.Styles.Clear();
				this.paramGrid.Cols[1].AllowEditing = isEditAllowed;
				foreach (Parameter parameter in parameters)
				{
					if (parameter.IsVisibleInFunctionStage)
					{
						this.paramGrid.Rows[rowIndex].UserData = parameter.SlotAddress;
						this.paramGrid[rowIndex, this.mIndexOfColumnName] = parameter.Label.Text.Value;
						CellStyle cellStyle = this.paramGrid.Styles.Add(rowIndex.ToString() + ":1");
						ParameterValue parameterValue = this.mOnlineDataset.Read(parameter);
						if (parameterValue != null)
						{
							if (parameter.Enum != null && parameter.Enum.NEnums > 0)
							{
								cellStyle.ComboList = this.GetComboContent(parameter.Enum);
								this.paramGrid[rowIndex, this.mIndexOfColumnValue] = parameterValue.DisplayValue;
							}
							else
							{
								this.paramGrid[rowIndex, this.mIndexOfColumnValue] = parameterValue.DisplayValue;
							}
						}
						this.paramGrid.SetCellStyle(rowIndex, this.mIndexOfColumnValue, cellStyle);
						rowIndex++;
					}
				}
			}
			catch (Exception ex)
			{
				this.mBO.Kernel.OnError(string.Empty, ex);
			}
		}

		/// <summary>
		/// Copies the current stage's input parameters into a new list; an entry that is not a
		/// Parameter throws at the cast.
		/// </summary>
		private ArrayList GetDownloadParms()
		{
			ArrayList downloadParms = new ArrayList();
			foreach (object obj in this.CurrentStage.FunctionInputParameters)
			{
				Parameter value = (Parameter)obj;
				downloadParms.Add(value);
			}
			return downloadParms;
		}

		/// <summary>
		/// Rows.Add appends one row, so the grid holds the headline plus every parameter. The
		/// headline goes into row 0 in grey, and firstRow becomes 1 so BuildGrid starts below it;
		/// e.g. three parameters give 3 rows, then 4, with parameters in rows 1 to 3.
		/// </summary>
		private void SetHeadline(ref int firstRow, string inputOutputSting)
		{
			this.paramGrid.Rows.Add();
			CellStyle cellStyle = this.paramGrid.Styles.Add(firstRow.ToString() + ":0");
			cellStyle.BackColor = Color.LightGray;
			this.paramGrid[firstRow, this.mIndexOfColumnName] = "Stage " + this.CurrentStageNumberDisplayed.ToString();
			this.paramGrid[firstRow, this.mIndexOfColumnValue] = inputOutputSting;
			this.paramGrid.SetCellStyle(firstRow, this.mIndexOfColumnName, cellStyle);
			this.paramGrid.SetCellStyle(firstRow, this.mIndexOfColumnValue, cellStyle);
			this.paramGrid.Rows[0].AllowEditing = false;
			firstRow = 1;
		}

		/// <summary>
		/// Builds the combo list as labels joined by a leading "|", sorted by enum key and skipping
		/// null labels; keys 2 "High" and 1 "Low" give "|Low|High". Keys are unboxed as long.
		/// </summary>
		private string GetComboContent(Enumeration enumeration)
		{
			string text = "";
			ArrayList sortedKeys = new ArrayList(enumeration.Keys);
			sortedKeys.Sort();
			foreach (long key in sortedKeys)
			{
				Ixmetia.Common.Localization.Label label = enumeration[key];
				if (label != null)
				{
					text = text + "|" + label.Text.Value;
				}
			}
			return text;
		}

		/// <summary>
		/// Reads the stage's inputs and their dependency parameters from the device before showing
		/// them. The handler is attached before Upload is called. A null Job detaches it again,
		/// reports the error and closes the dialog. With nothing to read, the grid is built
		/// straight away.
		/// </summary>
		private void UploadInputParameters()
		{
			this.mUploadParms = this.GetUploadParameters(this.CurrentStage.FunctionInputParameters);
			if (this.mUploadParms.Count > 0)
			{
				this.mOnlineManager.UpDownloadFinishedEvent+=new OnlineManager.UpDownloadFinishedDelegate(this.OnInputParamsUploadFinished);
				this.mUpDownloadUuid = Guid.NewGuid().ToString();
				Job job = this.mOnlineManager.Upload(this.mUpDownloadUuid, this.mUploadParms, this.mOnlineDataset, true);
				if (job == null)
				{
					this.mOnlineManager.UpDownloadFinishedEvent-=new OnlineManager.UpDownloadFinishedDelegate(this.OnInputParamsUploadFinished);
					this.HandleUpDownloadError();
					this.CloseDialogOnError();
					return;
				}
			}
			else
			{
				this.BuildGridForInputParameters();
			}
		}

		/// <summary>
		/// Overridable so derived classes can supply an error reason; the base version passes an
		/// empty one.
		/// </summary>
		protected virtual void ShowMessageFunctionParameterUploadError()
		{
			this.ShowMessageFunctionParameterUploadError(string.Empty);
		}

		/// <summary>
		/// The resource text gets the displayed stage number, the internal index and the reason as
		/// arguments 0, 1 and 2.
		/// </summary>
		protected void ShowMessageFunctionParameterUploadError(string errorReason)
		{
			string message = string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_FUNCTION_PARAM_UPLOAD_ERROR"), this.CurrentStageNumberDisplayed, this.mCurrentStageNumber, errorReason);
			this.mBO.Kernel.OnError(message);
		}

		/// <summary>
		/// Reads the current stage's outputs and their dependency parameters once the stage has
		/// run; with nothing to read, it moves straight on to the next stage.
		/// </summary>
		protected void UploadOutParameters()
		{
			this.mUploadParms = this.GetUploadParameters(this.CurrentStage.FunctionOutputParameters);
			if (this.mUploadParms.Count > 0)
			{
				this.mUpDownloadUuid = Guid.NewGuid().ToString();
				this.mOnlineManager.UpDownloadFinishedEvent+=new OnlineManager.UpDownloadFinishedDelegate(this.OnOutputParamsUploadFinished);
				Job job = this.mOnlineManager.Upload(this.mUpDownloadUuid, this.mUploadParms, this.mOnlineDataset, true);
				if (job == null)
				{
					this.mOnlineManager.UpDownloadFinishedEvent-=new OnlineManager.UpDownloadFinishedDelegate(this.OnOutputParamsUploadFinished);
					this.HandleUpDownloadError();
					this.CloseDialogOnError();
					return;
				}
			}
			else
			{
				this.GoOnWithNextStage();
			}
		}

		/// <summary>
		/// Clearing the pending id makes any late finished event for the failed request be ignored.
		/// </summary>
		protected void HandleUpDownloadError()
		{
			this.mUpDownloadUuid = "";
			this.ShowMessageFunctionParameterUploadError();
		}

		/// <summary>
		/// Hook run once after the last stage, just before the dialog closes.
		/// </summary>
		protected virtual void Finish()
		{
		}

		/// <summary>
		/// Reached from Next, from an empty output list and from an output grid with no rows. On
		/// the last stage it calls Finish and closes; otherwise it moves the index on and starts
		/// the next stage's input upload. With 3 stages, index 2 finishes.
		/// </summary>
		protected void GoOnWithNextStage()
		{
			if (this.IsLastStage())
			{
				this.Finish();
				this.CloseDialogOnError();
				return;
			}
			this.mCurrentStageNumber++;
			this.UploadInputParameters();
		}

		/// <summary>
		/// May be called from a completion handler on another thread, so it reposts itself to the
		/// UI thread; setting mIsClosingAllowed first keeps the Closing handler from cancelling.
		/// </summary>
		protected void CloseDialogOnError()
		{
			if (base.InvokeRequired)
			{
				base.BeginInvoke(new MethodInvoker(this.CloseDialogOnError));
				return;
			}
			this.mIsClosingAllowed = true;
			this.Close();
		}

		/// <summary>
		/// Events carrying another id are ignored. The matching one detaches the handler and queues
		/// the output grid build on the UI thread.
		/// </summary>
		private void OnOutputParamsUploadFinished(object sender, UpDownloadFinishedEventArgs e)
		{
			if (base.InvokeRequired)
			{
				base.BeginInvoke(new OnlineManager.UpDownloadFinishedDelegate(this.OnOutputParamsUploadFinished), new object[]
				{
					sender,
					e
				});
				return;
			}
			if (e.Uuid == this.mUpDownloadUuid)
			{
				this.mUpDownloadUuid = string.Empty;
				this.mOnlineManager.UpDownloadFinishedEvent-=new OnlineManager.UpDownloadFinishedDelegate(this.OnOutputParamsUploadFinished);
				this.mUploadParms.Clear();
				this.BeginInvoke(new MethodInvoker(this.BuildGridForOutputParameters), new object[0]);
			}
		}

		/// <summary>
		/// Shows, read-only, only the outputs whose dependency holds on the freshly read dataset,
		/// with Next in place of Execute. On the last stage Next is relabelled Finish. If no output
		/// qualifies, it goes on to the next stage without waiting for the user.
		/// </summary>
		protected void BuildGridForOutputParameters()
		{
			ArrayList parametersWhereDependencyIsTrue = this.GetParametersWhereDependencyIsTrue(this.CurrentStage.FunctionOutputParameters);
			if (parametersWhereDependencyIsTrue.Count > 0)
			{
				this.SetupGridRowsAndCols(parametersWhereDependencyIsTrue.Count);
				int firstRow = 0;
				if (this.CurrentStage.IsEnabled)
				{
					this.SetHeadline(ref firstRow, "Output");
				}
				this.BuildGrid(firstRow, parametersWhereDependencyIsTrue, false);
				this.UpdateButtonsVisibility(false);
				if (this.IsLastStage())
				{
					this.cmdNext.Text = Manager.GetResString(Config.DefaultResource + "BUTTON_TEXT_FINISH");
					return;
				}
			}
			else
			{
				this.GoOnWithNextStage();
			}
		}

		/// <summary>
		/// Evaluates each parameter's Dependency against the current dataset values, which is why
		/// GetUploadParameters also reads the parameters that dependencies point to.
		/// </summary>
		private ArrayList GetParametersWhereDependencyIsTrue(ArrayList parameters)
		{
			ArrayList parametersWhereDependencyIsTrue = new ArrayList();
			foreach (object obj in parameters)
			{
				Parameter parameter = (Parameter)obj;
				if (parameter.Dependency.CompareDependencyValue(this.mOnlineDataset))
				{
					parametersWhereDependencyIsTrue.Add(parameter);
				}
			}
			return parametersWhereDependencyIsTrue;
		}

		/// <summary>
		/// The input view shows Execute and unlocks the grid, Cancel and closing. The output view
		/// shows Next but re-enables nothing, so the disabled state set before execution remains.
		/// </summary>
		private void UpdateButtonsVisibility(bool isInputView)
		{
			if (isInputView)
			{
				this.cmdNext.Visible = false;
				this.cmdExecute.Visible = true;
				this.EnableDownloadControls();
				return;
			}
			if (this.IsLastStage())
			{
				this.cmdCancel.Visible = false;
			}
			this.cmdExecute.Visible = false;
			this.cmdCancel.Visible = true;
			this.cmdNext.Visible = true;
		}

		/// <summary>
		/// Collects parameters flagged DoFunctionParamUpload plus each parameter's
		/// DependencyOnParameter, which the Contains check adds only once. On an exception the
		/// error is reported and the list built so far is returned; an empty list makes callers
		/// skip the upload.
		/// </summary>
		private ArrayList GetUploadParameters(ArrayList parameters)
		{
			ArrayList uploadParameters = new ArrayList();
			try
			{
				if (parameters.Count > 0)
				{
					foreach (object obj in parameters)
					{
						Parameter parameter = (Parameter)obj;
						if (parameter.DoFunctionParamUpload)
						{
							uploadParameters.Add(parameter);
						}
						if (parameter.Dependency.DependencyOnParameter != null && !uploadParameters.Contains(parameter.Dependency.DependencyOnParameter))
						{
							uploadParameters.Add(parameter.Dependency.DependencyOnParameter);
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.mBO.Kernel.OnError(string.Empty, ex);
			}
			return uploadParameters;
		}

		/// <summary>
		/// Events carrying another id are ignored. The matching one detaches the handler, clears
		/// the upload list and queues the input grid build on the UI thread.
		/// </summary>
		private void OnInputParamsUploadFinished(object sender, UpDownloadFinishedEventArgs e)
		{
			if (base.InvokeRequired)
			{
				base.BeginInvoke(new OnlineManager.UpDownloadFinishedDelegate(this.OnInputParamsUploadFinished), new object[]
				{
					sender,
					e
				});
				return;
			}
			if (e.Uuid == this.mUpDownloadUuid)
			{
				this.mUpDownloadUuid = string.Empty;
				this.mOnlineManager.UpDownloadFinishedEvent-=new OnlineManager.UpDownloadFinishedDelegate(this.OnInputParamsUploadFinished);
				this.mUploadParms.Clear();
				this.BeginInvoke(new MethodInvoker(this.BuildGridForInputParameters), new object[0]);
			}
		}

		/// <summary>
		/// Narrows the stage inputs to those whose dependency holds, then to the visible ones.
		/// mDownloadParms keeps every input, so the later download writes all of them, not only the
		/// shown rows. With nothing to show, the stage is downloaded and executed without user
		/// input.
		/// </summary>
		private void BuildGridForInputParameters()
		{
			if (base.InvokeRequired)
			{
				base.BeginInvoke(new MethodInvoker(this.BuildGridForInputParameters));
				return;
			}
			this.mDownloadParms = this.GetDownloadParms();
			ArrayList parametersWhereDependencyIsTrue = this.GetParametersWhereDependencyIsTrue(this.mDownloadParms);
			ArrayList visibleInputParameters = this.GetVisibleInputParameters(parametersWhereDependencyIsTrue);
			if (visibleInputParameters != null && visibleInputParameters.Count > 0)
			{
				this.mCurrentStageNumberDisplayed++;
				this.SetupGridRowsAndCols(visibleInputParameters.Count);
				int firstRow = 0;
				if (this.CurrentStage.IsEnabled)
				{
					this.SetHeadline(ref firstRow, "Input");
				}
				this.BuildGrid(firstRow, visibleInputParameters, true);
				this.UpdateButtonsVisibility(true);
				return;
			}
			this.DownloadFunctionParamsAndExecuteStage();
		}

		private ArrayList GetVisibleInputParameters(ArrayList parameters)
		{
			ArrayList visibleInputParameters = new ArrayList();
			foreach (object obj in parameters)
			{
				Parameter parameter = (Parameter)obj;
				if (parameter.IsVisibleInFunctionStage)
				{
					visibleInputParameters.Add(parameter);
				}
			}
			return visibleInputParameters;
		}

		/// <summary>
		/// One row per parameter and two columns; SetHeadline may add one more row on top of this.
		/// </summary>
		private void SetupGridRowsAndCols(int rowCount)
		{
			this.paramGrid.Rows.Count = rowCount;
			this.paramGrid.Cols.Count = 2;
			this.paramGrid.Cols[1].Width = -1;
		}

		/// <summary>
		/// Writes mDownloadParms to the device; completion is signalled through
		/// OnFunctionParametersDownloadFinished.
		/// </summary>
		protected virtual void DownloadFunctionParameters()
		{
			this.mUpDownloadUuid = Guid.NewGuid().ToString();
			this.mOnlineManager.UpDownloadFinishedEvent+=new OnlineManager.UpDownloadFinishedDelegate(this.OnFunctionParametersDownloadFinished);
			if (!this.mOnlineManager.Download(this.mUpDownloadUuid, this.mDownloadParms, this.mOnlineDataset, false, false, true, false))
			{
				// On a synchronous failure nothing was written, so the stage is not executed: the
				// handler is detached again and the dialog closes with an error.
				this.mUpDownloadUuid = string.Empty;
				this.mOnlineManager.UpDownloadFinishedEvent-=new OnlineManager.UpDownloadFinishedDelegate(this.OnFunctionParametersDownloadFinished);
				this.mBO.Kernel.OnError(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_EXECUTING_FUNCTION_STAGE"), this.CurrentStageNumberDisplayed, this.mCurrentStageNumber));
				this.CloseDialogOnError();
			}
		}

		/// <summary>
		/// Unlike the upload handlers it does not marshal to the UI thread, so Execute runs on
		/// whichever thread raises the event.
		/// </summary>
		private void OnFunctionParametersDownloadFinished(object sender, UpDownloadFinishedEventArgs e)
		{
			if (e.Uuid == this.mUpDownloadUuid)
			{
				this.mUpDownloadUuid = string.Empty;
				this.mOnlineManager.UpDownloadFinishedEvent-=new OnlineManager.UpDownloadFinishedDelegate(this.OnFunctionParametersDownloadFinished);
				this.mDownloadParms.Clear();
				this.Execute();
			}
		}

		/// <summary>
		/// E.g. with 3 stages, true only when the index is 2.
		/// </summary>
		private bool IsLastStage()
		{
			return this.mCurrentStageNumber == this.mFunction.FunctionStages.Count - 1;
		}

		private void cmdExecute_Click(object sender, EventArgs e)
		{
			this.DownloadFunctionParamsAndExecuteStage();
		}

		/// <summary>
		/// With inputs present, the grid values are first checked; on failure an error is shown and
		/// the controls stay enabled so the user can correct them. Without inputs, the stage
		/// executes at once.
		/// </summary>
		private void DownloadFunctionParamsAndExecuteStage()
		{
			if (this.mDownloadParms.Count > 0)
			{
				if (!this.CheckParms())
				{
					this.mBO.Kernel.OnError(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_FUNCTION_PARAMETERS_INVALID"));
					return;
				}
				this.DisableControls();
				this.DownloadFunctionParameters();
				return;
			}
			else
			{
				this.DisableControls();
				this.Execute();
			}
		}

		/// <summary>
		/// For each parameter row below the headline, it finds the parameter by the slot address in
		/// UserData, writes the cell text into the dataset value with SetDisplayValue, and checks
		/// it. The cell turns white or red to match. So the dataset holds the edited values the
		/// download sends. An empty cell counts as invalid except for string parameters, where a
		/// null becomes "". E.g. two rows with one empty numeric cell give a count of 1 and false.
		/// Any unexpected error is logged and yields false.
		/// </summary>
		private bool CheckParms()
		{
			int invalidCount = 0;
			try
			{
				if (this.mDownloadParms.Count > 0)
				{
					for (int i = this.CurrentStage.IsEnabled ? 1 : 0; i < this.paramGrid.Rows.Count; i++)
					{
						uint slotAddress = (uint)this.paramGrid.Rows[i].UserData;
						Parameter parameter = (this.mKernel.Parameters as Parameters).Manager.GetParameter(slotAddress);
						object fromGrid = this.paramGrid[i, 1];
						string cellText = fromGrid as string;
						bool isValid = false;
						if (cellText == null && parameter is ParameterString)
						{
							cellText = string.Empty;
						}
						if ((cellText != null && !cellText.Equals("")) || parameter is ParameterString)
						{
							try
							{
								ParameterValue parameterValue = this.mOnlineDataset.Read(parameter);
								if (parameterValue != null)
								{
									parameterValue.SetDisplayValue(cellText, false);
									parameterValue.Valid = parameterValue.Check();
									isValid = parameterValue.Valid;
								}
							}
							catch (Exception ex)
							{
								KitLogger.GetErrorLogger().Error(string.Empty, ex);
								isValid = false;
							}
						}
						CellStyle cellStyle = this.paramGrid.GetCellStyle(i, this.mIndexOfColumnValue);
						cellStyle.BackColor = (isValid ? Color.White : Color.Red);
						if (!isValid)
						{
							invalidCount++;
						}
					}
				}
				else
				{
					invalidCount++;
				}
				return invalidCount == 0;
			}
			catch (Exception ex)
			{
				this.mBO.Kernel.ErrorLogger.Error("Unknown error occurred while checking function parameters in Generic Function dialog.", ex);
				return false;
			}
		}

		/// <summary>
		/// The Closing handler lets this through only while mIsClosingAllowed is true.
		/// </summary>
		private void cmdCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Rows.Fixed is 0, so the grid has no header row and row 0 holds either the headline or
		/// the first parameter.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(GenericFunctionDialogBase));
			this.paramGrid = new C1FlexGrid();
			this.cmdExecute = new Button();
			this.cmdCancel = new Button();
			this.cmdNext = new Button();
			this.panelGrid = new Panel();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			((ISupportInitialize)this.paramGrid).BeginInit();
			this.panelGrid.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.paramGrid, "paramGrid");
			this.paramGrid.ExtendLastCol = true;
			this.paramGrid.Name = "paramGrid";
			this.paramGrid.Rows.Count = 0;
			this.paramGrid.Rows.DefaultSize = 17;
			this.paramGrid.Rows.Fixed = 0;
			componentResourceManager.ApplyResources(this.cmdExecute, "cmdExecute");
			this.cmdExecute.Name = "cmdExecute";
			this.cmdExecute.Click+=new EventHandler(this.cmdExecute_Click);
			componentResourceManager.ApplyResources(this.cmdCancel, "cmdCancel");
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Click+=new EventHandler(this.cmdCancel_Click);
			componentResourceManager.ApplyResources(this.cmdNext, "cmdNext");
			this.cmdNext.Name = "cmdNext";
			this.cmdNext.Click+=new EventHandler(this.cmdNext_Click);
			componentResourceManager.ApplyResources(this.panelGrid, "panelGrid");
			this.panelGrid.Controls.Add(this.flowLayoutPanel1);
			this.panelGrid.Controls.Add(this.paramGrid);
			this.panelGrid.Name = "panelGrid";
			this.flowLayoutPanel1.Controls.Add(this.cmdExecute);
			this.flowLayoutPanel1.Controls.Add(this.cmdNext);
			this.flowLayoutPanel1.Controls.Add(this.cmdCancel);
			componentResourceManager.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.panelGrid);
			base.Name = "GenericFunctionDialogBase";
			base.Load+=new EventHandler(this.GenericFunctionDialog_Load);
			((ISupportInitialize)this.paramGrid).EndInit();
			this.panelGrid.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Advances to the next stage, or finishes and closes on the last one, where this button
		/// reads Finish.
		/// </summary>
		private void cmdNext_Click(object sender, EventArgs e)
		{
			this.GoOnWithNextStage();
		}
	}
}
