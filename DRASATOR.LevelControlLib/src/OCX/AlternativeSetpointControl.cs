/*
 * Edits a device's alternative-setpoint schedule: the user picks off, one on/off window shared by
 * every day, or a separate window per weekday, and edits the nominal and alternative pressure
 * setpoints. All values pass through a private copy of the instance dataset. OnInit uploads the
 * adaptation mode; its completion handler uploads the schedule and pressure registers, and that
 * completion handler rebuilds the grid, the step curve and the setpoint panels. Edits in the grid
 * or text boxes update mDataOfWeek, mSetpoint and mAlternativeSetpoint and redraw the curve.
 * Download writes one day per round into function inputs, downloads, executes the function and, in
 * per-day mode, repeats from the completion handler until all seven days are sent.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using DRASATOR.DTMLib.Engine;
using C1.Win.C1FlexGrid;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit.Localisation;
using Label = System.Windows.Forms.Label;

namespace DRASATOR.LevelControlLib.OCX
{
	using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;

	/// <summary>
	/// Summary description for AlternativeSetpointControl.
	/// </summary>
	public class AlternativeSetpointControl : Ixmetia.DTMKit.DTMPO
	{
		private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
		private Button buttonClose;
		private Button buttonDownload;
		private Button buttonUpload;
		private GroupBox groupBox1;
		private RadioButton radioButtonONOFF;
		private RadioButton radioButtonPerDay;
		private RadioButton radioButtonEveryDay;
		private Panel panelConfigMode;
		/// <summary>
		/// Private weekday enum that shadows System.DayOfWeek, with Sun to Sat as 0 to 6. Mon to
		/// Sat double as grid row numbers and Sun is grid row 7. The int value is also the day
		/// index written to the selected-day register during download. None marks a row that
		/// matches no day.
		/// </summary>
		private enum DayOfWeek {Sun, Mon, Tue, Wed, Thu, Fri, Sat, None = -1}
		/// <summary>
		/// Values are cast straight from the AdaptionMode register and written back by
		/// SetAdaptionMode, so they have to match the register's encoding.
		/// </summary>
		private enum AdaptionMode {None=0, Off=1, Every_Day=2, Each_Day=3}

		private TRENDVIEWERLib.TVCurve mCurve1 = null;
		private TRENDVIEWERLib.TVData mDataCurve1 = null;
		private short mCurve1Index = 0;
		private System.Collections.ArrayList mCurveXValues;
		private System.Collections.ArrayList mCurveYValues;
		private double mYScaleMax;
		/// <summary>
		/// Head room above the larger setpoint: the Y range ends at 1.5 × max(setpoint,
		/// alternative), e.g. 6 gives 9.
		/// </summary>
		private const double mYScaleFactor = 1.5;
		/// <summary>
		/// X position where the next day's segment starts; GetTimeValuesOfDay moves it forward day
		/// by day.
		/// </summary>
		private double mCurveCurrentStart;
		/// <summary>
		/// Width of one minute on the X axis, whose unit is one day as produced by
		/// DateTime.ToOADate: 1/1440 ≈ 0.0006944444. Sixty of them make the 0.041666664 one-hour
		/// shift used in GetTimeValuesOfDay.
		/// </summary>
		private const double ONE_MINUTE_ON_XSCALE = 0.0006944444;
		/// <summary>
		/// Schedule per weekday: the key is a DayOfWeek and the value a two-element TimeSpan array
		/// {on, off}. In every-day mode the single shared window is stored under Mon.
		/// </summary>
		private System.Collections.Hashtable mDataOfWeek = new Hashtable();
		private double mAlternativeSetpoint;
		private double mSetpoint;
		/// <summary>
		/// Running day boundary. SetToDefault resets it to 2000-01-01, and each day processed adds
		/// one day.
		/// </summary>
		private DateTime mStartTime;
		/// <summary>
		/// Row labels from resources: one entry in every-day mode, the comma-split list in per-day
		/// mode. They also build the X axis title.
		/// </summary>
		private string[] mDaysOfWeek;

		private Ixmetia.DTMKit.DTMBObase mBO;
		private DRASATOR.DTMLib.Engine.Kernel mKernel;

		private DRASATOR.LevelControlLib.Parameter.Manager mManager;
		private DRASATOR.LevelControlLib.Parameter.OnlineManager mOnlineManager;
		private ParameterDataSet mOnlineDataset;
		private FunctionStage mCurrentStage;
		/// <summary>
		/// Stage of mFunction passed to ExecuteFunction; OnFunctionExecuted advances it until the
		/// last stage is reached.
		/// </summary>
		private int mCurrentStageNumber = 0;
		/// <summary>
		/// Together with mArePressureValuesModified this drives pictureboxModified: this flag
		/// covers the mode and the times, the other covers the setpoint text boxes.
		/// </summary>
		private bool mIsDiagramDataModified;
		private bool mArePressureValuesModified;
		private Parameter mFunction;
		/// <summary>
		/// Grid columns for the on and off times. Column 1 holds the day label and row 0 is the
		/// header.
		/// </summary>
		private const int mColumnTimeToOn = 2;
		private const int mColumnTimeToOff = 3;

		private AdaptionMode mAdaptMode = AdaptionMode.None;
		private string mSetpointCurveTitle = string.Empty;
		/// <summary>
		/// Day index of the current round in the per-day download chain; at 6 no further round
		/// follows.
		/// </summary>
		private int mDownloadCounter = 0;
		private Panel panelTrendView;
		private AxTRENDVIEWERLib.AxTrendViewer mTrendViewer1;
		private Panel panelNominalPressereValues;
		private Panel panelSetpoint;
		private Label labelSetpoint;
		private TextBox textBoxSetpoint;
		private Panel panelAlternativeSetpoint;
		private Label labelAlternativeSetpoint;
		private TextBox textBoxAlternativeSetpoint;
		/// <summary>
		/// Designer height of panelConfigMode, kept so that mode switches scale from the original
		/// height and do not compound.
		/// </summary>
		private int mAdaptionModeConfigPanel;
		private Label labelPressureUnit;
		private Label labelAltPressureUnit;
		private FlowLayoutPanel panelButtonsRight;
		private FlowLayoutPanel flowLayoutPanel1;
		private PictureBox pictureboxModified;
		private Panel panelButtons;

		public AlternativeSetpointControl()
		{
			InitializeComponent();
			// Diagram and grid stay hidden until the uploaded mode calls for a schedule.
			ShowDiagramAndGridControl(false);

			this.mCurve1 = mTrendViewer1.get_Curve(0) as TRENDVIEWERLib.TVCurve;

			this.mAdaptionModeConfigPanel = panelConfigMode.Height;
			this.mCurveXValues = new ArrayList();
			this.mCurveYValues = new ArrayList();
			this.mSetpointCurveTitle = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_ALTERNATIVESETPOINT_SETPOINTCURVE_TITLE");
		}
		
		#region implement DTMPO Methods
		/// <summary>
		/// Called after the DTM has been created with all device specific Information
		/// all device depent initlizations down here
		/// </summary>
		/// <param name="functionId"></param>
		protected override void OnInit(int functionId)
		{
			if (this.IsEmbeddedControl)
			{
				buttonClose.Hide();
			}

			mBO = this.DTM;
			mKernel = mBO.Kernel as Kernel;

			Ixmetia.DTMKit.DeviceDescription.Parameters parameters = this.mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;

			this.mManager = parameters.Manager as DRASATOR.LevelControlLib.Parameter.Manager;
			this.mOnlineManager = parameters.OnlineManager as DRASATOR.LevelControlLib.Parameter.OnlineManager;

			// Uploads, edits and downloads all read and write this copy, not the manager's
			// instance data directly.
			this.mOnlineDataset = this.mManager.InstanceDataSet.GetCopy(false, true);
			
			// Starts the upload chain; the rest of the view is built in the completion handlers.
			UploadParameters();
		}

		protected override void OnPrepareToRelease()
		{
			// Detaches every completion handler this control may have subscribed, so a late upload
			// or download result is not delivered to a released control.
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(UploadAdaptModeFinishedEventhandler);
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(UploadDiagramParametersFinishedEventhandler);
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnFunctionExecuted);
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(DownloadFinishedEventhandler);
			
			base.OnPrepareToRelease ();
		}

		/// <summary>
		/// This is the public API to OnPrepareToRelease.
		/// </summary>
		public override void PrepareToReleaseDTM2()
		{
			this.OnPrepareToRelease();
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region communication with DTM-Lib
		#region read/write of parameter values
		private void UploadParameters()
		{
			ArrayList paramList = new ArrayList();
			Parameter param = this.mManager.GetParameter(StandardRegisters.AdaptionMode);
			
			if (param != null)
			{
				paramList.Add(param);
			}

			// Unsubscribing before subscribing keeps repeated uploads from stacking duplicate
			// handlers; the same pattern is used for every request below.
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(UploadAdaptModeFinishedEventhandler);
			this.mOnlineManager.UpDownloadFinishedEvent += new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(UploadAdaptModeFinishedEventhandler);
			
			this.mOnlineManager.Upload(Guid.NewGuid().ToString(), paramList, this.mOnlineDataset, true);
		}

		/// <summary>
		/// Builds the upload list for the current mode. Per-day mode takes the weekday on/off
		/// registers, every-day mode takes the inputs of the same-every-day function, and off mode
		/// adds no schedule registers. Radio clicks pass false, so only the schedule is fetched and
		/// the pressure registers in the dataset stay untouched. The completion handler
		/// reconfigures the view even when the list is empty.
		/// </summary>
		private void UploadDiagramParameters(bool includeSetpointAndPressureParameter = true)
		{
			ArrayList paramList = new ArrayList();

			if(mAdaptMode == AdaptionMode.Each_Day)
			{
				paramList.AddRange(this.CreateUploadlistAdaptModeEachDay());
			}

			if(mAdaptMode == AdaptionMode.Every_Day)
			{
				paramList.AddRange(this.CreateUploadlistEveryDay());
			}

			if(includeSetpointAndPressureParameter)
			{
				Parameter param = this.mManager.GetParameter(StandardRegisters.PressureUnit);
				if (param != null)
				{
					paramList.Add(param);
				}
				param = this.mManager.GetParameter(StandardRegisters.PressureNominal);
				if (param != null)
				{
					paramList.Add(param);
				}
				param = this.mManager.GetParameter(StandardRegisters.AlternativeSetpoint);
				if (param != null)
				{
					paramList.Add(param);
				}
			}
			
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(UploadDiagramParametersFinishedEventhandler);
			this.mOnlineManager.UpDownloadFinishedEvent += new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(UploadDiagramParametersFinishedEventhandler);
			
			this.mOnlineManager.Upload(Guid.NewGuid().ToString(), paramList, this.mOnlineDataset, true);
		}

		/// <summary>
		/// Returns the first-stage input parameters of the same-every-day function, or an empty
		/// array when the description has no such function.
		/// </summary>
		private Parameter[] CreateUploadlistEveryDay()
		{
			List<Parameter> uploadList = new List<Parameter>();

			Parameter functionParam = mManager.GetParameter(StandardRegisters.FunctionSameAdaptEveryDay);
			if(functionParam != null)
			{
				foreach(Parameter funcInput in this.GetFunctionParameter(functionParam))
				{
					uploadList.Add(funcInput);
				}
			}
			
			return uploadList.ToArray();
		}

		/// <summary>
		/// Collects the on and off register of each weekday, Sunday first, skipping any the
		/// description does not define.
		/// </summary>
		private Parameter[] CreateUploadlistAdaptModeEachDay()
		{
			List<Parameter> uploadList = new List<Parameter>();

			Parameter param = this.mManager.GetParameter(StandardRegisters.SunAdaptSetpOn);
			if (param != null)
			{
				uploadList.Add(param);
			}
			param = this.mManager.GetParameter(StandardRegisters.SunAdaptSetpOff);
			if (param != null)
			{
				uploadList.Add(param);
			}

			param = this.mManager.GetParameter(StandardRegisters.MonAdaptSetpOn);
			if (param != null)
			{
				uploadList.Add(param);
			}
			param = this.mManager.GetParameter(StandardRegisters.MonAdaptSetpOff);
			if (param != null)
			{
				uploadList.Add(param);
			}

			param = this.mManager.GetParameter(StandardRegisters.TueAdaptSetpOn);
			if (param != null)
			{
				uploadList.Add(param);
			}
			param = this.mManager.GetParameter(StandardRegisters.TueAdaptSetpOff);
			if (param != null)
			{
				uploadList.Add(param);
			}

			param = this.mManager.GetParameter(StandardRegisters.WedAdaptSetpOn);
			if (param != null)
			{
				uploadList.Add(param);
			}
			param = this.mManager.GetParameter(StandardRegisters.WedAdaptSetpOff);
			if (param != null)
			{
				uploadList.Add(param);
			}

			param = this.mManager.GetParameter(StandardRegisters.ThuAdaptSetpOn);
			if (param != null)
			{
				uploadList.Add(param);
			}
			param = this.mManager.GetParameter(StandardRegisters.ThuAdaptSetpOff);
			if (param != null)
			{
				uploadList.Add(param);
			}

			param = this.mManager.GetParameter(StandardRegisters.FriAdaptSetpOn);
			if (param != null)
			{
				uploadList.Add(param);
			}
			param = this.mManager.GetParameter(StandardRegisters.FriAdaptSetpOff);
			if (param != null)
			{
				uploadList.Add(param);
			}

			param = this.mManager.GetParameter(StandardRegisters.SatAdaptSetpOn);
			if (param != null)
			{
				uploadList.Add(param);
			}
			param = this.mManager.GetParameter(StandardRegisters.SatAdaptSetpOff);
			if (param != null)
			{
				uploadList.Add(param);
			}

			return uploadList.ToArray();
		}

		/// <summary>
		/// Downloads from the private dataset; DownloadFinishedEventhandler then runs the function
		/// through Execute.
		/// </summary>
		private void Download()
		{
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(DownloadFinishedEventhandler);
			this.mOnlineManager.UpDownloadFinishedEvent += new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(DownloadFinishedEventhandler);
			
			this.mOnlineManager.Download(this.mManager, Guid.NewGuid().ToString(), "/FDT", this.mOnlineDataset, true, true, true);
		}

		/// <summary>
		/// Executes the function last chosen by ReadWriteDataOfADay at the current stage;
		/// OnFunctionExecuted continues the chain.
		/// </summary>
		private void Execute()
		{
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnFunctionExecuted);
			this.mOnlineManager.UpDownloadFinishedEvent += new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnFunctionExecuted);
			
			this.mOnlineManager.ExecuteFunction(Guid.NewGuid().ToString(), mFunction, this.mCurrentStageNumber, this.mOnlineDataset);
		}
		/// <summary>
		/// Also stores stage 0 in mCurrentStage as a side effect, so the function needs at least
		/// one stage.
		/// </summary>
		private System.Collections.ArrayList GetFunctionParameter(Parameter func)
		{
			// Find first function stage.
			mCurrentStage = func.FunctionStages[0] as FunctionStage;

			return mCurrentStage.FunctionInputParameters;
		}

		/// <summary>
		/// Reads a register from the private dataset. Any failure is reported through the kernel
		/// with the register id in hex and yields null, which Convert.ToInt32 turns into 0
		/// (AdaptionMode.None for the mode register).
		/// </summary>
		private object GetParameterValue(StandardRegisters register)
		{
			try
			{
				Parameter param = this.mManager.GetParameter(register);
				ParameterValue paramValue = this.mOnlineDataset.Read(param);
				return paramValue.Value;
			}
			catch (Exception ex)
			{
				this.mKernel.OnError("Error during get parametervalue for internal id: " + ((uint)register).ToString("X") + " !", ex);
				return null;
			}
		}

		private string GetParameterDisplayValue(StandardRegisters register)
		{
			try
			{
				Parameter param = this.mManager.GetParameter(register);
				ParameterValue paramValue = this.mOnlineDataset.Read(param);
				return paramValue.DisplayValue;
			}
			catch (Exception ex)
			{
				this.mKernel.OnError("Error during get parameter displayvalue for parameteterID: " + ((uint)register).ToString("X") + " !", ex);
				return null;
			}
		}

		/// <summary>
		/// Shows or hides the diagram according to mAdaptMode and rebuilds it for the two schedule
		/// modes. None, e.g. after a failed mode read, changes nothing and keeps the previous
		/// visibility.
		/// </summary>
		private void ConfigureDiagramAndGridControls()
		{
			// intital or off -> ONOFF
			if (mAdaptMode == AdaptionMode.Off)
			{
				ShowDiagramAndGridControl(false);
			}

			// Every day
			if (mAdaptMode == AdaptionMode.Every_Day)
			{
				ShowDiagramAndGridControl(true);
				panelConfigMode.Height = this.mAdaptionModeConfigPanel;
				ConfigureAlternativeSetpoint();
			}

			// per day
			if (mAdaptMode == AdaptionMode.Each_Day)
			{
				ShowDiagramAndGridControl(true);
				// Per-day mode shows seven grid rows, so the panel grows to 1.6 times its designer
				// height, e.g. 100 px becomes 160 px.
				panelConfigMode.Height = Convert.ToInt32(1.6 * this.mAdaptionModeConfigPanel);
				ConfigureAlternativeSetpoint();
			}
		}
		#endregion

		private void ShowDiagramAndGridControl(bool on)
		{
			panelTrendView.Visible = on;
			c1FlexGrid1.Visible = on;
		}

		/// <summary>
		/// Rebuilds the whole schedule view, and the order matters. Rows and labels come first,
		/// then mDataOfWeek and the grid contents. Next the setpoints, which set mYScaleMax and the
		/// Y values, and SetToDefault, which resets the day counter that GetCurveData advances.
		/// Then the curve data and scales, and last the setpoint panels, which need the configured
		/// Y range to compute pixel positions.
		/// </summary>
		private void ConfigureAlternativeSetpoint()
		{
			string searchFor = string.Empty;
			
			if(mAdaptMode != AdaptionMode.Each_Day)
			{
				searchFor = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_ALTERNATIVESETPOINT_GRID_ROWDESCRIPTION_1");
				this.mDaysOfWeek = new string[] {searchFor};
			}
			else
			{
				searchFor = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_ALTERNATIVESETPOINT_GRID_ROWDESCRIPTION_2");
				mDaysOfWeek = AlternativeSetpointControl.GetSplittedArray(searchFor, ',');
			}

			// Keeps only the header row, so a mode switch leaves no rows from the other mode.
			if (this.c1FlexGrid1.Rows.Count > 1)
			{
				this.c1FlexGrid1.Rows.RemoveRange(1, this.c1FlexGrid1.Rows.Count - 1);
			}

			AddGridRow();
			FillDaysOfWeekColumn();

			this.mDataOfWeek.Clear();

			if(mAdaptMode == AdaptionMode.Each_Day)
			{
				TimeSpan[] mondayTime = ReadDataOfDay(DayOfWeek.Mon);
				TimeSpan[] tuesdayTime = ReadDataOfDay(DayOfWeek.Tue);
				TimeSpan[] wednesdayTime = ReadDataOfDay(DayOfWeek.Wed);
				TimeSpan[] thursdayTime = ReadDataOfDay(DayOfWeek.Thu);
				TimeSpan[] fridayTime = ReadDataOfDay(DayOfWeek.Fri);
				TimeSpan[] saturdayTime = ReadDataOfDay(DayOfWeek.Sat);
				TimeSpan[] sundayTime = ReadDataOfDay(DayOfWeek.Sun);

				this.mDataOfWeek.Add(DayOfWeek.Mon, mondayTime);
				this.mDataOfWeek.Add(DayOfWeek.Tue, tuesdayTime);
				this.mDataOfWeek.Add(DayOfWeek.Wed, wednesdayTime);
				this.mDataOfWeek.Add(DayOfWeek.Thu, thursdayTime);
				this.mDataOfWeek.Add(DayOfWeek.Fri, fridayTime);
				this.mDataOfWeek.Add(DayOfWeek.Sat, saturdayTime);
				this.mDataOfWeek.Add(DayOfWeek.Sun, sundayTime);
			}
			else
			{
				// Every-day mode reads the shared window from the function inputs as separate
				// hours and minutes; the day index is not used outside per-day mode.
				TimeSpan[] time = ReadWriteDataOfADay(1, false);
				this.mDataOfWeek.Add(DayOfWeek.Mon, time);
			}

			AdjustGridSize();
			InitGrid();
			InitSetpoitAndAlternativeSetpointPanels();
			SetToDefault();

			GetCurveData();
			// curve color is blue
			ConfigTrendCurve(1, 3, Color.Blue);
			DisableAllYScales();
			ConfigCurveScalesAndRange(Color.Blue);
			this.ConfigXScaleTitle();
			DrawCurve();

			RedrawSetpointPanels();
		}

		private static string[] GetSplittedArray(string str, char separator)
		{
			return str.Split(separator);
		}

		/// <summary>
		/// Adds one row per label after the header, so grid row i holds label i − 1.
		/// </summary>
		private void AddGridRow()
		{
			for (int i = 0; i < this.mDaysOfWeek.Length; i++)
			{
				this.c1FlexGrid1.Rows.Add();
			}
		}

		private void FillDaysOfWeekColumn()
		{
			int gridColumIndex = 1;

			for (int daysOfWeekIndex = 1; daysOfWeekIndex <= this.mDaysOfWeek.Length; daysOfWeekIndex++)
			{
				this.c1FlexGrid1[daysOfWeekIndex, gridColumIndex] = this.mDaysOfWeek[daysOfWeekIndex-1];
			}
		}

		/// <summary>
		/// Reads or writes one on/off window through the inputs of the mode's function. Per-day
		/// mode takes the diff-each-day function and registers and sets the selected-day register
		/// to dayIndex. Other modes take the same-each-day set. The chosen function stays in
		/// mFunction for the later Execute.
		/// </summary>
		private TimeSpan[] ReadWriteDataOfADay(int dayIndex, bool writeCommand, ArrayList dataToWrite = null)
		{
			string hourOn = string.Empty;
			string minutesOn = string.Empty;
			string hourOff = string.Empty;
			string minutesOff = string.Empty;
			Parameter hourOnParam;
			Parameter minuteOnParam;
			Parameter hourOffParam;
			Parameter minuteOffParam;

			if(mAdaptMode == AdaptionMode.Each_Day)
			{
				mFunction = this.mManager.GetParameter(StandardRegisters.FunctionDiffAdaptEveryDay);
				hourOnParam = this.mManager.GetParameter(StandardRegisters.HourOnAdaptModeDiffEachDay);
				minuteOnParam = this.mManager.GetParameter(StandardRegisters.MinuteOnAdaptModeDiffEachDay);
				hourOffParam = this.mManager.GetParameter(StandardRegisters.HourOffAdaptModeDiffEachDay);
				minuteOffParam = this.mManager.GetParameter(StandardRegisters.MinuteOffAdaptModeDiffEachDay);

				Parameter weekDayParam = this.mManager.GetParameter(StandardRegisters.SelectedDayOfWeek);
				ParameterValue weekDayValue = this.mOnlineDataset.Read(weekDayParam);
				weekDayValue.SetValue(dayIndex);
				weekDayValue.Modified = true;
			}
			else
			{
				mFunction = this.mManager.GetParameter(StandardRegisters.FunctionSameAdaptEveryDay);
				hourOnParam = this.mManager.GetParameter(StandardRegisters.HourOnAdaptModeSameEachDay);
				minuteOnParam = this.mManager.GetParameter(StandardRegisters.MinuteOnAdaptModeSameEachDay);
				hourOffParam = this.mManager.GetParameter(StandardRegisters.HourOffAdaptModeSameEachDay);
				minuteOffParam = this.mManager.GetParameter(StandardRegisters.MinuteOffAdaptModeSameEachDay);
			}

			ParameterValue paramValue = null;

			// Only inputs of the function's first stage are touched. When writing, dataToWrite
			// must hold hourOn, minuteOn, hourOff and minuteOff in that order, as GetValues builds
			// it.
			foreach (Parameter param in this.GetFunctionParameter(mFunction))
			{
				paramValue = this.mOnlineDataset.Read(param);
				if (param.Equals(hourOnParam))
				{
					if(writeCommand)
					{
						paramValue.SetValue(dataToWrite[0]);
					}
					else
					{
						hourOn = Convert.ToString(paramValue.Value);
					}
				}
				else if(param.Equals(minuteOnParam))
				{
					if(writeCommand)
					{
						paramValue.SetValue(dataToWrite[1]);
					}
					else
					{
						minutesOn = Convert.ToString(paramValue.Value);
					}
				}
				else if(param.Equals(hourOffParam))
				{
					if(writeCommand)
					{
						paramValue.SetValue(dataToWrite[2]);
					}
					else
					{
						hourOff = Convert.ToString(paramValue.Value);
					}
				}
				else if(param.Equals(minuteOffParam))
				{
					if(writeCommand)
					{
						paramValue.SetValue(dataToWrite[3]);
					}
					else
					{
						minutesOff = Convert.ToString(paramValue.Value);
					}
				}
			}

			// return empty array
			if(writeCommand)
			{
				return new TimeSpan[0];
			}

			// Hour 7 and minute 30 give 07:30. A register that is not among the inputs leaves its
			// string empty, and Convert.ToInt32 throws on that.
			TimeSpan timeON = new TimeSpan(0, Convert.ToInt32(hourOn), Convert.ToInt32(minutesOn), 0);
			TimeSpan timeOFF = new TimeSpan(0, Convert.ToInt32(hourOff), Convert.ToInt32(minutesOff), 0);
			return new TimeSpan[]{timeON, timeOFF};
		}

		/// <summary>
		/// Per-day mode reads each day from its own pair of registers: hourParam carries the On
		/// register and minutesParam the Off register. Each value is taken as a count of minutes,
		/// so TimeSpan(0, 450, 0) gives 07:30.
		/// </summary>
		private TimeSpan[] ReadDataOfDay(DayOfWeek day)
		{
			StandardRegisters hourParam = 0;
			StandardRegisters minutesParam = 0;

			switch (day)
			{
				case DayOfWeek.Mon:
					hourParam = StandardRegisters.MonAdaptSetpOn;
					minutesParam = StandardRegisters.MonAdaptSetpOff;
					break;
				case DayOfWeek.Tue:
					hourParam = StandardRegisters.TueAdaptSetpOn;
					minutesParam = StandardRegisters.TueAdaptSetpOff;
					break;
				case DayOfWeek.Wed:
					hourParam = StandardRegisters.WedAdaptSetpOn;
					minutesParam = StandardRegisters.WedAdaptSetpOff;
					break;
				case DayOfWeek.Thu:
					hourParam = StandardRegisters.ThuAdaptSetpOn;
					minutesParam = StandardRegisters.ThuAdaptSetpOff;
					break;
				case DayOfWeek.Fri:
					hourParam = StandardRegisters.FriAdaptSetpOn;
					minutesParam = StandardRegisters.FriAdaptSetpOff;
					break;
				case DayOfWeek.Sat:
					hourParam = StandardRegisters.SatAdaptSetpOn;
					minutesParam = StandardRegisters.SatAdaptSetpOff;
					break;
				case DayOfWeek.Sun:
					hourParam = StandardRegisters.SunAdaptSetpOn;
					minutesParam = StandardRegisters.SunAdaptSetpOff;
					break;
			}

			try
			{
				int value = Convert.ToInt32(GetParameterValue(hourParam));
				TimeSpan knownAsON = new TimeSpan(0, value, 0);
				value = Convert.ToInt32(GetParameterValue(minutesParam));
				TimeSpan knownAsOFF = new TimeSpan(0, value, 0);
				return new TimeSpan[] {knownAsON, knownAsOFF};
			}
			catch (Exception ex)
			{
				// A failed conversion is reported and gives an empty array, which FillGridRow
				// skips.
				this.mKernel.OnError("Error during convert parametervalue to timespan!", ex);
			}
			return new TimeSpan[0];
		}

		/// <summary>
		/// Sizes the grid to exactly its rows: the client height becomes the bottom of the last
		/// row, so with scrollbars off every row stays visible.
		/// </summary>
		private void AdjustGridSize()
		{
			this.c1FlexGrid1.AutoSizeCols();
			this.c1FlexGrid1.ExtendLastCol = true;

			Size newSize;
			newSize = this.c1FlexGrid1.ClientSize;
			newSize.Height = this.c1FlexGrid1.Rows[this.c1FlexGrid1.Rows.Count - 1].Bottom;

			this.c1FlexGrid1.ClientSize = newSize;
		}

		/// <summary>
		/// Row 1 always holds Mon, which in every-day mode is the shared window. Per-day mode
		/// continues with Tue to Sun in rows 2 to 7, matching the row switch in
		/// OnC1FlexGrid1_AfterEdit.
		/// </summary>
		private void InitGrid()
		{
			int currentRow = 1;
			FillGridRow(DayOfWeek.Mon, currentRow);
			
			if(mAdaptMode == AdaptionMode.Each_Day)
			{
				++currentRow;
				FillGridRow(DayOfWeek.Tue, currentRow);
				++currentRow;
				FillGridRow(DayOfWeek.Wed, currentRow);
				++currentRow;
				FillGridRow(DayOfWeek.Thu, currentRow);
				++currentRow;
				FillGridRow(DayOfWeek.Fri, currentRow);
				++currentRow;
				FillGridRow(DayOfWeek.Sat, currentRow);
				++currentRow;
				FillGridRow(DayOfWeek.Sun, currentRow);
			}
		}

		/// <summary>
		/// Grid cells hold DateTime values dated today. Only hour and minute matter, since
		/// OnC1FlexGrid1_AfterEdit reads just those back. A day without a valid pair leaves its row
		/// unchanged.
		/// </summary>
		private void FillGridRow(DayOfWeek day, int rowNumber)
		{
			if (this.mDataOfWeek.ContainsKey(day))
			{
				TimeSpan[] val = this.mDataOfWeek[day] as TimeSpan[];
				if (val != null && val.Length == 2)
				{
					// time ON
					this.c1FlexGrid1[rowNumber, mColumnTimeToOn] = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, val[0].Hours, val[0].Minutes, val[0].Milliseconds);
					// time OFF
					this.c1FlexGrid1[rowNumber, mColumnTimeToOff] = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, val[1].Hours, val[1].Minutes, val[1].Milliseconds);
				}
			}
		}

		/// <summary>
		/// Loads both setpoints from display values, so they are in the unit shown in the labels.
		/// It derives the Y range here, before the curve is built.
		/// </summary>
		private void InitSetpoitAndAlternativeSetpointPanels()
		{
			this.mSetpoint = Convert.ToDouble(GetParameterDisplayValue(StandardRegisters.PressureNominal));
			this.mAlternativeSetpoint = Convert.ToDouble(GetParameterDisplayValue(StandardRegisters.AlternativeSetpoint));
			string pressureUnit = GetParameterDisplayValue(StandardRegisters.PressureUnit);
			this.mYScaleMax = GetSetpointMaxValue() * mYScaleFactor;

			UpdateSetpointControl();
			UpdateAlternativeSetpointControl();
			this.labelPressureUnit.Text = pressureUnit;
			this.labelAltPressureUnit.Text = pressureUnit;
		}

		/// <summary>
		/// TextChanged is detached while code sets the text, so loading a value does not mark the
		/// pressure values as modified.
		/// </summary>
		private void UpdateAlternativeSetpointControl()
		{
			this.textBoxAlternativeSetpoint.TextChanged -= new EventHandler(this.AdaptSetpointTextChangedEventhandler);
			this.textBoxAlternativeSetpoint.Text = this.mAlternativeSetpoint.ToString();
			this.textBoxAlternativeSetpoint.TextChanged += new EventHandler(this.AdaptSetpointTextChangedEventhandler);
		}

		private void UpdateSetpointControl()
		{
			this.textBoxSetpoint.TextChanged -= new EventHandler(this.SetpointTextChangedEventhandler);
			this.textBoxSetpoint.Text = this.mSetpoint.ToString();
			this.textBoxSetpoint.TextChanged += new EventHandler(this.SetpointTextChangedEventhandler);
		}

		/// <summary>
		/// Resets the day counter to 2000-01-01, which is OADate 36526, the X origin used in
		/// ConfigCurveScalesAndRange, and clears the point lists. It has to run before
		/// GetCurveData.
		/// </summary>
		private void SetToDefault()
		{
			mStartTime = new DateTime(2000, 1, 1, 0, 0, 0, 0);
			mCurveCurrentStart = mStartTime.ToOADate();

			this.mCurveXValues.Clear();
			this.mCurveYValues.Clear();
		}

		/// <summary>
		/// Appends Mon first, then Tue to Sun in per-day mode. Each day advances mStartTime by one,
		/// so the curve runs left to right in that order.
		/// </summary>
		private void GetCurveData()
		{
			double[] timeValuesMonday = this.GetTimeValuesOfDay(DayOfWeek.Mon);
			this.AddCurveXandYValues(timeValuesMonday);

			if(mAdaptMode == AdaptionMode.Each_Day)
			{
				double[] timeValuesTuesday = this.GetTimeValuesOfDay(DayOfWeek.Tue);
				this.AddCurveXandYValues(timeValuesTuesday);

				double[] timeValuesWednesday = this.GetTimeValuesOfDay(DayOfWeek.Wed);
				this.AddCurveXandYValues(timeValuesWednesday);

				double[] timeValuesThursday = this.GetTimeValuesOfDay(DayOfWeek.Thu);
				this.AddCurveXandYValues(timeValuesThursday);

				double[] timeValuesFriday = this.GetTimeValuesOfDay(DayOfWeek.Fri);
				this.AddCurveXandYValues(timeValuesFriday);

				double[] timeValuesSaturday = this.GetTimeValuesOfDay(DayOfWeek.Sat);
				this.AddCurveXandYValues(timeValuesSaturday);

				double[] timeValuesSunday = this.GetTimeValuesOfDay(DayOfWeek.Sun);
				this.AddCurveXandYValues(timeValuesSunday);
			}
		}

		/// <summary>
		/// Builds the X points of one day. With both times set it yields six points: day start, on,
		/// on, off, off, day end. AddCurveXandYValues gives the middle pair the alternative
		/// setpoint, which draws a step. If either time is zero, only day start and day end are
		/// returned, a flat setpoint line. A day without data gives null, which AddCurveXandYValues
		/// ignores.
		/// </summary>
		private double[] GetTimeValuesOfDay(DayOfWeek day)
		{
			TimeSpan zeroTime = new TimeSpan(0,0,0,0);

			if (this.mDataOfWeek.ContainsKey(day))
			{
				TimeSpan[] val = this.mDataOfWeek[day] as TimeSpan[];
				this.mStartTime = this.mStartTime.AddDays(1.0);
				double xvalue1 = this.mStartTime.ToOADate();

				if (val[0] != zeroTime && val[1] != zeroTime)
				{
					// xValue 
					double onTime = GetScaleValueForTimeStamp(val[0]) + mCurveCurrentStart;
					double offTime = GetScaleValueForTimeStamp(val[1]) + mCurveCurrentStart;

					// fix bug, first point drawn in wrong position
					if(mAdaptMode != AdaptionMode.Each_Day)
					{
						// In every-day mode both ends move back by 60 × ONE_MINUTE_ON_XSCALE, one
						// hour. The segment then spans about 36526 − 1/24 to 36527 − 1/24, the X
						// range set in ConfigCurveScalesAndRange.
						this.mCurveCurrentStart -= 0.041666664;
						xvalue1 -= 0.041666664;
					}

					double[] timevalues = new double[] {mCurveCurrentStart, onTime, onTime, offTime, offTime, xvalue1};
					// The next day begins where this one ended.
					this.mCurveCurrentStart = xvalue1;
					return timevalues;
				}
				else
				{
					// fix bug, first point drawn in wrong position
					if(mAdaptMode != AdaptionMode.Each_Day)
					{
						this.mCurveCurrentStart -= 0.041666664;
						xvalue1 -= 0.041666664;
					}

					double[] timevalues = new double[] {mCurveCurrentStart, xvalue1};
					this.mCurveCurrentStart = mStartTime.ToOADate();
					return timevalues;
				}
			}
			return null;
		}

		/// <summary>
		/// Converts a time of day to an X offset in days. Every-day mode subtracts one hour to
		/// match its shifted range: 07:30 gives (7 − 1)·60 + 30 = 390 minutes ≈ 0.2708. Per-day
		/// mode gives 450 minutes ≈ 0.3125. In every-day mode a time such as 00:30 gives a negative
		/// offset of −30 minutes.
		/// </summary>
		private double GetScaleValueForTimeStamp(TimeSpan time)
		{
			double oneDayTotalMinutes;
			if(mAdaptMode != AdaptionMode.Each_Day)
			{
				oneDayTotalMinutes = (Convert.ToDouble(time.Hours) - 1)*60 + Convert.ToDouble(time.Minutes);
			}
			else
			{
				oneDayTotalMinutes = Convert.ToDouble(time.Hours)*60 + Convert.ToDouble(time.Minutes);
			}
			return oneDayTotalMinutes * ONE_MINUTE_ON_XSCALE;
		}

		/// <summary>
		/// Gives each X point one Y value. A two-point day is all setpoint; in a six-point day,
		/// indices 2 and 3 (the on-to-off span) take the alternative setpoint and the rest the
		/// setpoint. The two lists stay parallel.
		/// </summary>
		private void AddCurveXandYValues(double[] valuesOfDay)
		{
			if (valuesOfDay != null)
			{
				for (int i = 0; i < valuesOfDay.Length; i++)
				{
					this.mCurveXValues.Add(valuesOfDay[i]);

					// Uhrzeit aus
					if(valuesOfDay.Length == 2)
					{
						this.mCurveYValues.Add(this.mSetpoint);
					}
					// ON und OFF Zeit
					else if(i == 2 || i == 3)
					{
						this.mCurveYValues.Add(this.mAlternativeSetpoint);
					}
					else
					{
						this.mCurveYValues.Add(this.mSetpoint);
					}
				}
			}
		}

		/// <summary>
		/// Styles curve mCurve1Index: no symbol stepping, not movable, enabled, with the given line
		/// colour as an OLE colour and the given width. It keeps the curve in mCurve1 for
		/// DrawCurve.
		/// </summary>
		private void ConfigTrendCurve(int symbolIndex, int lineWidth, Color color)
		{
			TRENDVIEWERLib.TVCurve curve = null;
			curve = (TRENDVIEWERLib.TVCurve) this.mTrendViewer1.get_Curve(this.mCurve1Index);
			curve.SymbolStep = 0;
			curve.Moveable = Convert.ToInt32(false);
			curve.Enabled = 1;
			TRENDVIEWERLib.TVLineStyle lineStyle = null;
			lineStyle = (TRENDVIEWERLib.TVLineStyle) curve.LineStyle;
			lineStyle.Color = Convert.ToUInt32(ColorTranslator.ToOle(color));
			lineStyle.width = (short) lineWidth;
			TRENDVIEWERLib.TVSymbol symbol = null;
			symbol = (TRENDVIEWERLib.TVSymbol) curve.Symbol;
			symbol.value = symbolIndex;

			this.mCurve1 = curve;
		}

		/// <summary>
		/// Hides Y scales 0 to 9; ConfigCurveScalesAndRange then shows only the curve's own scale.
		/// </summary>
		private void DisableAllYScales()
		{
			TRENDVIEWERLib.TVYScale yScale = null;

			for (short i = 0; i < 10; i++)
			{
				yScale = (TRENDVIEWERLib.TVYScale) this.mTrendViewer1.get_YScale(i);
				yScale.Visible = Convert.ToInt32(false);
			}
		}

		/// <summary>
		/// Fixes the X axis. Per-day mode spans one week, 36526 to 36533, with a main grid line per
		/// day matching the seven one-day segments. Every-day mode spans one day shifted back by
		/// 1/24, with a main grid every 0.125 day, i.e. eight divisions. Interaction is switched
		/// off on both axes.
		/// </summary>
		private void ConfigCurveScalesAndRange(Color yScaleColor)
		{
			TRENDVIEWERLib.TVXScale xScale = null;
			TRENDVIEWERLib.TVYScale yScale = null;
			TRENDVIEWERLib.TVRange range = null;

			xScale = (TRENDVIEWERLib.TVXScale) this.mTrendViewer1.get_XScale(this.mCurve1Index);
			xScale.Interactive = 0;

			this.mTrendViewer1.AutoScaleGrid = false;

			// 36526 is 2000-01-01 as an OLE date, the same start SetToDefault uses.
			double xScaleStart = 36526;
			if(mAdaptMode == AdaptionMode.Each_Day)
			{
				xScale.AuxStart = xScaleStart + 1; // MON
				xScale.AuxStep = 86400; // 24h
				xScale.AuxCount = 6;
				range = (TRENDVIEWERLib.TVRange) xScale.Range;
				range.Max = xScaleStart + 7; // SUN
				range.Min = xScaleStart;	// MON

				range.ActualMax = xScaleStart + 7; // SUN
				range.ActualMin = xScaleStart;	// MON

				xScale.GridTextFormat = "24-0";
				xScale.MainGrid = 1.0;
			}
			else
			{
				xScale.AuxStart = xScaleStart;
				xScale.AuxStep = 10800;
				xScale.AuxCount = 8;
				range = (TRENDVIEWERLib.TVRange) xScale.Range;
				range.Max = xScaleStart + 1 - 1.0/24.0;
				range.Min = xScaleStart - 1.0/24.0;

				range.ActualMax = xScaleStart + 1 - 1.0/24.0;
				range.ActualMin = xScaleStart - 1.0/24.0;

				xScale.GridTextFormat = "%H:%M";
				xScale.MainGrid = 0.125;
			}
			
			// The Y upper end comes from mYScaleMax, so InitSetpoitAndAlternativeSetpointPanels
			// must have run first.
			yScale = (TRENDVIEWERLib.TVYScale) this.mTrendViewer1.get_YScale(this.mCurve1Index);
			yScale.ForeColor = Convert.ToUInt32(ColorTranslator.ToOle(yScaleColor));
			yScale.Res = 1;
			yScale.Interactive = 0;
			yScale.GridTextFormat = "%.f";
			ConfigYScaleRange();
			yScale.Text = mSetpointCurveTitle;
			yScale.Visible = 1;
		}

		/// <summary>
		/// In per-day mode the X title is a row of day labels, each padded to three characters and
		/// separated by blanks whose count grows with the viewer width. In every-day mode it is the
		/// single row label.
		/// </summary>
		private void ConfigXScaleTitle()
		{
			TRENDVIEWERLib.TVXScale xScale = (TRENDVIEWERLib.TVXScale) this.mTrendViewer1.get_XScale(this.mCurve1Index);
			string title = "";

			if(mAdaptMode == AdaptionMode.Each_Day)
			{
				string spacer = "";
				int counter = GetBlankCounter(this.mTrendViewer1.Width);
				spacer = spacer.PadLeft(counter);

				if(mDaysOfWeek != null && mDaysOfWeek.Length != 0)
				{
					for (int index = 0; index < mDaysOfWeek.Length; index++)
					{
						string day = mDaysOfWeek[index].PadRight(3);
						if(index == mDaysOfWeek.Length - 1)
						{
							title += day;
						}
						else
						{
							title += day + spacer;
						}
					}
				}
			}
			else
			{
				if(mDaysOfWeek != null && mDaysOfWeek.Length != 0)
				{
					title = mDaysOfWeek[0];
				}
			}

			xScale.Text = title;
		}

		/// <summary>
		/// Blanks between day labels: one per 40 px beyond a 320 px minimum, with .5 rounded up.
		/// Width 500 gives (500 − 320)/40 = 4.5; Math.Round gives 4, and the 0.5 remainder raises
		/// it to 5. A width of 320 or less gives 0.
		/// </summary>
		private int GetBlankCounter(int trendWidth)
		{
			double oneBlank = 40;
			double minScalebreite = 8*40;
			double counter = 0;
			if(trendWidth > minScalebreite)
			{
				double restBreite = Convert.ToDouble(trendWidth) - minScalebreite;
				double quotienz = restBreite/oneBlank;
				counter = Math.Round(quotienz, 0);

				double rest = quotienz % 1.0;
				//new round rule (0.5 always rounds up, not bankers rounding)
				if(rest == 0.5 && counter < quotienz)
				{
					counter++;
				}
			}

			return Convert.ToInt32(counter);
		}

		/// <summary>
		/// Replaces the curve's data with the current point lists. The COM calls take the arrays
		/// boxed as objects and passed by ref.
		/// </summary>
		private void DrawCurve()
		{
			double[] xValues = (double[]) this.mCurveXValues.ToArray(typeof(double));
			double[] yValues = (double[]) this.mCurveYValues.ToArray(typeof(double));

			TRENDVIEWERLib.TVData dataCurve1 = null;
			dataCurve1 = (TRENDVIEWERLib.TVData) this.mCurve1.Data;

			object valueRef = xValues;
			object yValuesRef = yValues;

			dataCurve1.DeleteData();
			dataCurve1.AddXData(ref valueRef, xValues.Length);
			dataCurve1.AddYData(ref yValuesRef, ref yValuesRef, Convert.ToInt32(false), yValues.Length);
		}

		/// <summary>
		/// Places each setpoint text panel beside its line. The panel of the smaller value gets its
		/// Top at that value's Y pixel; the panel of the larger value moves up one panel height
		/// from its pixel. With setpoint 4 below alternative 6, panelSetpoint.Top = point(4) and
		/// panelAlternativeSetpoint.Top = point(6) − panelSetpoint.Height.
		/// </summary>
		private void RedrawSetpointPanels()
		{
			double maxValue = GetSetpointMaxValue();
			double minValue = GetSetpointMinValue();
			double maxValueYCoordinates = 0;
			double minValueYCoordinates = 0;

			if(mSetpoint < mAlternativeSetpoint)
			{
				maxValueYCoordinates = maxValue;
				minValueYCoordinates = minValue;
			}
			else
			{
				maxValueYCoordinates = minValue;
				minValueYCoordinates = maxValue;
			}

			if(mSetpoint < mAlternativeSetpoint)
			{
				panelSetpoint.Top = CalculatePoint(minValueYCoordinates);
				panelAlternativeSetpoint.Top = CalculatePoint(maxValueYCoordinates) - panelSetpoint.Height;
			}
			else
			{
				panelAlternativeSetpoint.Top = CalculatePoint(maxValueYCoordinates);
				panelSetpoint.Top = CalculatePoint(minValueYCoordinates) - panelAlternativeSetpoint.Height;
			}
		}

		/// <summary>
		/// Asks Y scale 0 for the pixel position of value y and casts the returned object to int.
		/// </summary>
		private int CalculatePoint(double y)
		{
			object x = null;
			object retValue = null;

			TRENDVIEWERLib.TVYScale yScale = null;
			yScale = (TRENDVIEWERLib.TVYScale) this.mTrendViewer1.get_YScale(0);
			yScale.CalculatePoint(y, ref x, ref retValue);
			return (int)retValue;
		}

		/// <summary>
		/// Rebuilds the point lists from mDataOfWeek and overwrites the curve data from index 0.
		/// Setpoint changes only need the Y part; grid edits need both.
		/// </summary>
		private void ReplaceCurveData(bool replaceXData, bool replaceYData)
		{
			object timevalueRef = null;
			object yScaleValueRef = null;

			this.mDataCurve1 = this.mCurve1.Data as TRENDVIEWERLib.TVData;
			SetToDefault();
			GetCurveData();

			if(replaceXData)
			{
				double[] xValues = (double[]) this.mCurveXValues.ToArray(typeof(double));
				timevalueRef = xValues;
				this.mDataCurve1.ReplaceXData(0, ref timevalueRef, xValues.Length);
			}
			if(replaceYData)
			{
				double[] yValues = (double[]) this.mCurveYValues.ToArray(typeof(double));
				timevalueRef = yValues;
				this.mDataCurve1.ReplaceYData(0, ref timevalueRef, ref yScaleValueRef, 0, yValues.Length);
			}
		}

		/// <summary>
		/// Sets the Y top to mYScaleMax with four main grid divisions, e.g. 9 gives a grid line
		/// every 2.25.
		/// </summary>
		private void ConfigYScaleRange()
		{
			TRENDVIEWERLib.TVYScale yScale = (TRENDVIEWERLib.TVYScale) this.mTrendViewer1.get_YScale(this.mCurve1Index);
			TRENDVIEWERLib.TVRange range = (TRENDVIEWERLib.TVRange) yScale.Range;

			range.Max = this.mYScaleMax;
			yScale.MainGrid = this.mYScaleMax/4;
			range.ActualMax = this.mYScaleMax;
		}

		/// <summary>
		/// Updates the on/off pair in place: the array inside mDataOfWeek is changed, not replaced.
		/// Unknown days, including None, are ignored.
		/// </summary>
		private void ReplaceDataOfDay(DayOfWeek dayKey, TimeSpan timeON, TimeSpan timeOFF)
		{
			if (this.mDataOfWeek.Contains(dayKey))
			{
				TimeSpan[] val = this.mDataOfWeek[dayKey] as TimeSpan[];

				if (val != null && val.Length == 2)
				{
					val[0] = timeON;
					val[1] = timeOFF;
				}
			}
		}

		/// <summary>
		/// One round of the download chain: writes the day's window into the function inputs, then
		/// downloads. dayIndex is the DayOfWeek int, so 0 is Sunday. A per-day download starts at
		/// 0, and OnFunctionExecuted raises the index up to 6 (Saturday).
		/// </summary>
		private void PrepareChangeONOFFTimeFunctionParameterForDownload(int dayIndex)
		{
			ArrayList list = new ArrayList(4);
			try
			{
				switch(dayIndex)
				{
					case (int)DayOfWeek.Mon:
						list = GetValues(DayOfWeek.Mon);
						break;
					case (int)DayOfWeek.Tue:
						list = GetValues(DayOfWeek.Tue);
						break;
					case (int)DayOfWeek.Wed:
						list = GetValues(DayOfWeek.Wed);
						break;
					case (int)DayOfWeek.Thu:
						list = GetValues(DayOfWeek.Thu);
						break;
					case (int)DayOfWeek.Fri:
						list = GetValues(DayOfWeek.Fri);
						break;
					case (int)DayOfWeek.Sat:
						list = GetValues(DayOfWeek.Sat);
						break;
					case (int)DayOfWeek.Sun:
						list = GetValues(DayOfWeek.Sun);
						break;
				}

				ReadWriteDataOfADay(dayIndex, true, list);
				Download();
			}
			catch (Exception e)
			{
				this.mKernel.OnError("Error during write parametervalues to device!", e);
			}
		}

		/// <summary>
		/// Flattens a day's window into hourOn, minuteOn, hourOff and minuteOff, the order
		/// ReadWriteDataOfADay expects. The list is empty when the day has no valid pair.
		/// </summary>
		private ArrayList GetValues(DayOfWeek day)
		{
			ArrayList values = new ArrayList(4);
			if (this.mDataOfWeek.ContainsKey(day))
			{
				TimeSpan[] val = this.mDataOfWeek[day] as TimeSpan[];

				if (val != null && val.Length == 2)
				{
					TimeSpan timeON = val[0];
					TimeSpan timeOFF = val[1];
					values.Add(timeON.Hours);
					values.Add(timeON.Minutes);
					values.Add(timeOFF.Hours);
					values.Add(timeOFF.Minutes);
				}
			}
			return values;
		}
		
		private double GetSetpointMaxValue()
		{
			if(mSetpoint < mAlternativeSetpoint)
			{
				return mAlternativeSetpoint;
			}
			else
			{
				return mSetpoint;
			}
		}

		private double GetSetpointMinValue()
		{
			if(mSetpoint > mAlternativeSetpoint)
			{
				return mAlternativeSetpoint;
			}
			else
			{
				return mSetpoint;
			}
		}

		/// <summary>
		/// After a setpoint change this rescales Y and rebuilds only the Y data, since the times
		/// are unchanged. It then repositions the panels against the new scale.
		/// </summary>
		private void RedrawYScaleRange()
		{
			this.mYScaleMax = GetSetpointMaxValue() * mYScaleFactor;
			ConfigYScaleRange();
			ReplaceCurveData(false, true);
			RedrawSetpointPanels();
		}

		/// <summary>
		/// Validates a setpoint text box and commits it to mSetpoint or mAlternativeSetpoint. The
		/// entered value is written into the dataset and checked. If Check fails, the old display
		/// value is restored and a warning is shown. The Y scale is redrawn in every outcome.
		/// </summary>
		private void HandleTextBoxNewValue(TextBox tBox, StandardRegisters register, bool altSetpointChanged)
		{
			// Leaving the box by clicking Close would otherwise validate first; here the close
			// click is performed directly, without committing the edit.
			if (!this.buttonClose.Focused)
			{
				Parameter param = this.mManager.GetParameter(register);
				ParameterValue val = null;
				double tmpVal = 0.0;

				try
				{
					val = this.mOnlineDataset.Read(param);
					string oldValue = val.DisplayValue;
					// Both '.' and ',' become the current culture's decimal separator, so "2.5"
					// and "2,5" parse to the same value.
					string text = tBox.Text.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
					text = text.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

					try
					{
						// An empty box falls back to the previous value instead of failing.
						if (text != string.Empty && text.Length > 0)
						{
							tmpVal = Convert.ToDouble(text);
						}
						else
						{
							tmpVal = Convert.ToDouble(oldValue);
						}

						// Converting back to a string stores the parsed value in the dataset in
						// current-culture form.
						val.SetDisplayValue(Convert.ToString(tmpVal), false);
						string msg = "";
						// only set value if everything is fine
						if (val.Check(ref msg))
						{
							if(altSetpointChanged)
							{
								mAlternativeSetpoint = tmpVal;
							}
							else
							{
								mSetpoint = tmpVal;
							}
						}
						else
						{
							val.SetDisplayValue(oldValue, false);

							string textMsgErrorText = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_SETPOINT_UNVALID_VALUE", new object[]{((uint)register).ToString("X")});
							textMsgErrorText = textMsgErrorText + "\n" + msg;

							ShowInvalidPressureValueMessage(tBox, oldValue, textMsgErrorText);
						}
					}
					catch (System.FormatException)
					{
						string textMsgWrongFormat = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_SETPOINT_UNVALID_FORMAT", new object[]{((uint)register).ToString("X")});
						ShowInvalidPressureValueMessage(tBox, oldValue, textMsgWrongFormat);
					}
				}
				catch (Exception ex)
				{
					this.mBO.Kernel.OnError("Unvalid value for " + param.ID + " parameter\n" + ex.Message);
				}
				finally
				{
					RedrawYScaleRange();
				}
			}
			else
			{
				this.buttonClose.PerformClick();
			}
		}

		/// <summary>
		/// Marks the box red while the warning is open, then returns focus and restores the last
		/// valid text. Setting Text here fires TextChanged, which marks the pressure values as
		/// modified.
		/// </summary>
		private void ShowInvalidPressureValueMessage(TextBox tBox, string lastValidValue, string warningText)
		{
			tBox.Text = "";
			tBox.BackColor = Color.Red;
			DialogResult dr = MessageBox.Show(warningText,
				Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TITLE_WARNING"),
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning);
			tBox.Focus();
			tBox.Text = lastValidValue;
			tBox.BackColor = Color.White;
		}


		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlternativeSetpointControl));
			this.buttonDownload = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.radioButtonPerDay = new System.Windows.Forms.RadioButton();
			this.radioButtonEveryDay = new System.Windows.Forms.RadioButton();
			this.panelConfigMode = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButtonONOFF = new System.Windows.Forms.RadioButton();
			this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.buttonUpload = new System.Windows.Forms.Button();
			this.panelTrendView = new System.Windows.Forms.Panel();
			this.mTrendViewer1 = new AxTRENDVIEWERLib.AxTrendViewer();
			this.panelNominalPressereValues = new System.Windows.Forms.Panel();
			this.panelSetpoint = new System.Windows.Forms.Panel();
			this.labelPressureUnit = new System.Windows.Forms.Label();
			this.labelSetpoint = new System.Windows.Forms.Label();
			this.textBoxSetpoint = new System.Windows.Forms.TextBox();
			this.panelAlternativeSetpoint = new System.Windows.Forms.Panel();
			this.labelAltPressureUnit = new System.Windows.Forms.Label();
			this.labelAlternativeSetpoint = new System.Windows.Forms.Label();
			this.textBoxAlternativeSetpoint = new System.Windows.Forms.TextBox();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.pictureboxModified = new System.Windows.Forms.PictureBox();
			this.panelButtonsRight = new System.Windows.Forms.FlowLayoutPanel();
			this.panelConfigMode.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
			this.panelTrendView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mTrendViewer1)).BeginInit();
			this.panelNominalPressereValues.SuspendLayout();
			this.panelSetpoint.SuspendLayout();
			this.panelAlternativeSetpoint.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureboxModified)).BeginInit();
			this.panelButtonsRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonDownload
			// 
			resources.ApplyResources(this.buttonDownload, "buttonDownload");
			this.buttonDownload.Name = "buttonDownload";
			this.buttonDownload.Click += new System.EventHandler(this.DownloadClickEventhandler);
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Click += new System.EventHandler(this.OnButtonClose_Click);
			// 
			// radioButtonPerDay
			// 
			resources.ApplyResources(this.radioButtonPerDay, "radioButtonPerDay");
			this.radioButtonPerDay.Name = "radioButtonPerDay";
			// 
			// radioButtonEveryDay
			// 
			resources.ApplyResources(this.radioButtonEveryDay, "radioButtonEveryDay");
			this.radioButtonEveryDay.Name = "radioButtonEveryDay";
			// 
			// panelConfigMode
			// 
			resources.ApplyResources(this.panelConfigMode, "panelConfigMode");
			this.panelConfigMode.Controls.Add(this.groupBox1);
			this.panelConfigMode.Controls.Add(this.c1FlexGrid1);
			this.panelConfigMode.Name = "panelConfigMode";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.radioButtonONOFF);
			this.groupBox1.Controls.Add(this.radioButtonPerDay);
			this.groupBox1.Controls.Add(this.radioButtonEveryDay);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// radioButtonONOFF
			// 
			this.radioButtonONOFF.Checked = true;
			resources.ApplyResources(this.radioButtonONOFF, "radioButtonONOFF");
			this.radioButtonONOFF.Name = "radioButtonONOFF";
			this.radioButtonONOFF.TabStop = true;
			// 
			// c1FlexGrid1
			// 
			resources.ApplyResources(this.c1FlexGrid1, "c1FlexGrid1");
			this.c1FlexGrid1.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
			this.c1FlexGrid1.Name = "c1FlexGrid1";
			this.c1FlexGrid1.Rows.Count = 1;
			this.c1FlexGrid1.Rows.DefaultSize = 17;
			this.c1FlexGrid1.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.c1FlexGrid1.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.OnC1FlexGrid1_AfterEdit);
			// 
			// buttonUpload
			// 
			resources.ApplyResources(this.buttonUpload, "buttonUpload");
			this.buttonUpload.Name = "buttonUpload";
			this.buttonUpload.Click += new System.EventHandler(this.UploadClickEventhandler);
			// 
			// panelTrendView
			// 
			this.panelTrendView.Controls.Add(this.mTrendViewer1);
			this.panelTrendView.Controls.Add(this.panelNominalPressereValues);
			resources.ApplyResources(this.panelTrendView, "panelTrendView");
			this.panelTrendView.Name = "panelTrendView";
			// 
			// mTrendViewer1
			// 
			resources.ApplyResources(this.mTrendViewer1, "mTrendViewer1");
			this.mTrendViewer1.Name = "mTrendViewer1";
			this.mTrendViewer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("mTrendViewer1.OcxState")));
			this.mTrendViewer1.Resize += new System.EventHandler(this.OnTrendViewer_Resize);
			// 
			// panelNominalPressereValues
			// 
			resources.ApplyResources(this.panelNominalPressereValues, "panelNominalPressereValues");
			this.panelNominalPressereValues.Controls.Add(this.panelSetpoint);
			this.panelNominalPressereValues.Controls.Add(this.panelAlternativeSetpoint);
			this.panelNominalPressereValues.Name = "panelNominalPressereValues";
			// 
			// panelSetpoint
			// 
			resources.ApplyResources(this.panelSetpoint, "panelSetpoint");
			this.panelSetpoint.Controls.Add(this.labelPressureUnit);
			this.panelSetpoint.Controls.Add(this.labelSetpoint);
			this.panelSetpoint.Controls.Add(this.textBoxSetpoint);
			this.panelSetpoint.Name = "panelSetpoint";
			// 
			// labelPressureUnit
			// 
			resources.ApplyResources(this.labelPressureUnit, "labelPressureUnit");
			this.labelPressureUnit.Name = "labelPressureUnit";
			// 
			// labelSetpoint
			// 
			resources.ApplyResources(this.labelSetpoint, "labelSetpoint");
			this.labelSetpoint.Name = "labelSetpoint";
			// 
			// textBoxSetpoint
			// 
			resources.ApplyResources(this.textBoxSetpoint, "textBoxSetpoint");
			this.textBoxSetpoint.Name = "textBoxSetpoint";
			this.textBoxSetpoint.TextChanged += new System.EventHandler(this.SetpointTextChangedEventhandler);
			this.textBoxSetpoint.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxSetpointKeyDownEventhandler);
			this.textBoxSetpoint.Leave += new System.EventHandler(this.TextBoxSetpointLeaveEventhandler);
			// 
			// panelAlternativeSetpoint
			// 
			resources.ApplyResources(this.panelAlternativeSetpoint, "panelAlternativeSetpoint");
			this.panelAlternativeSetpoint.Controls.Add(this.labelAltPressureUnit);
			this.panelAlternativeSetpoint.Controls.Add(this.labelAlternativeSetpoint);
			this.panelAlternativeSetpoint.Controls.Add(this.textBoxAlternativeSetpoint);
			this.panelAlternativeSetpoint.Name = "panelAlternativeSetpoint";
			// 
			// labelAltPressureUnit
			// 
			resources.ApplyResources(this.labelAltPressureUnit, "labelAltPressureUnit");
			this.labelAltPressureUnit.Name = "labelAltPressureUnit";
			// 
			// labelAlternativeSetpoint
			// 
			resources.ApplyResources(this.labelAlternativeSetpoint, "labelAlternativeSetpoint");
			this.labelAlternativeSetpoint.Name = "labelAlternativeSetpoint";
			// 
			// textBoxAlternativeSetpoint
			// 
			resources.ApplyResources(this.textBoxAlternativeSetpoint, "textBoxAlternativeSetpoint");
			this.textBoxAlternativeSetpoint.Name = "textBoxAlternativeSetpoint";
			this.textBoxAlternativeSetpoint.TextChanged += new System.EventHandler(this.AdaptSetpointTextChangedEventhandler);
			this.textBoxAlternativeSetpoint.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxAlternativeSetpointKeyDownEventhandler);
			this.textBoxAlternativeSetpoint.Leave += new System.EventHandler(this.TextBoxAlternativeSetpointLeaveEventhandler);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.flowLayoutPanel1);
			this.panelButtons.Controls.Add(this.panelButtonsRight);
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.Name = "panelButtons";
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.buttonUpload);
			this.flowLayoutPanel1.Controls.Add(this.buttonDownload);
			this.flowLayoutPanel1.Controls.Add(this.pictureboxModified);
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// pictureboxModified
			// 
			resources.ApplyResources(this.pictureboxModified, "pictureboxModified");
			this.pictureboxModified.Name = "pictureboxModified";
			this.pictureboxModified.TabStop = false;
			// 
			// panelButtonsRight
			// 
			this.panelButtonsRight.Controls.Add(this.buttonClose);
			resources.ApplyResources(this.panelButtonsRight, "panelButtonsRight");
			this.panelButtonsRight.Name = "panelButtonsRight";
			// 
			// AlternativeSetpointControl
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelTrendView);
			this.Controls.Add(this.panelConfigMode);
			this.Name = "AlternativeSetpointControl";
			this.panelConfigMode.ResumeLayout(false);
			this.panelConfigMode.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
			this.panelTrendView.ResumeLayout(false);
			this.panelTrendView.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mTrendViewer1)).EndInit();
			this.panelNominalPressereValues.ResumeLayout(false);
			this.panelNominalPressereValues.PerformLayout();
			this.panelSetpoint.ResumeLayout(false);
			this.panelSetpoint.PerformLayout();
			this.panelAlternativeSetpoint.ResumeLayout(false);
			this.panelAlternativeSetpoint.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureboxModified)).EndInit();
			this.panelButtonsRight.ResumeLayout(false);
			this.panelButtonsRight.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// First link of the upload chain. When called off the UI thread, it re-posts itself there.
		/// It then unsubscribes, shows the uploaded mode on the radio buttons, clears both modified
		/// flags and starts the schedule upload.
		/// </summary>
		void UploadAdaptModeFinishedEventhandler(object sender, UpDownloadFinishedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DRASATOR.LevelControlLib.Parameter.OnlineManager.UpDownloadFinishedDelegate(this.UploadAdaptModeFinishedEventhandler),
					new Object[]{sender, e});
				return;
			}
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(UploadAdaptModeFinishedEventhandler);

			int val = Convert.ToInt32(GetParameterValue(StandardRegisters.AdaptionMode));
			this.mAdaptMode = (AdaptionMode)val;
			UpdateAdaptModeControl();
			mIsDiagramDataModified = false;
			mArePressureValuesModified = false;
			UpdateModifiedControl();
			UploadDiagramParameters(true);
		}

		/// <summary>
		/// The radio Click handlers are detached while code sets Checked, so showing the uploaded
		/// mode does not count as a user choice. None leaves the buttons as they are.
		/// </summary>
		private void UpdateAdaptModeControl()
		{
			this.radioButtonONOFF.Click -= new System.EventHandler(OnRadioButtonONOFF_Click);
			this.radioButtonEveryDay.Click -= new System.EventHandler(OnRadioButtonEveryDay_Click);
			this.radioButtonPerDay.Click -= new System.EventHandler(OnRadioButtonPerDay_Click);

			switch(mAdaptMode)
			{
				case AdaptionMode.Off:
					radioButtonONOFF.Checked = true;
					break;
				case AdaptionMode.Every_Day:
					radioButtonEveryDay.Checked = true;
					break;
				case AdaptionMode.Each_Day:
					radioButtonPerDay.Checked = true;
					break;
			}

			this.radioButtonONOFF.Click += new System.EventHandler(OnRadioButtonONOFF_Click);
			this.radioButtonEveryDay.Click += new System.EventHandler(OnRadioButtonEveryDay_Click);
			this.radioButtonPerDay.Click += new System.EventHandler(OnRadioButtonPerDay_Click);
		}
		/// <summary>
		/// Second link of the chain. The diagram counts as modified when the dataset's mode, as
		/// last uploaded or set by SetAdaptionMode, differs from the local mode; after a radio
		/// click it does. The view is then rebuilt.
		/// </summary>
		void UploadDiagramParametersFinishedEventhandler(object sender, UpDownloadFinishedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DRASATOR.LevelControlLib.Parameter.OnlineManager.UpDownloadFinishedDelegate(this.UploadDiagramParametersFinishedEventhandler),
					new Object[]{sender, e});
				return;
			}
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(UploadDiagramParametersFinishedEventhandler);
			mIsDiagramDataModified = Convert.ToInt32(GetParameterValue(StandardRegisters.AdaptionMode)) != (int)this.mAdaptMode;
			UpdateModifiedControl();
			ConfigureDiagramAndGridControls();
		}

		/// <summary>
		/// Runs the function once its parameters have been downloaded.
		/// </summary>
		void DownloadFinishedEventhandler(object sender, UpDownloadFinishedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DRASATOR.LevelControlLib.Parameter.OnlineManager.UpDownloadFinishedDelegate(this.DownloadFinishedEventhandler),
					new Object[]{sender, e});
				return;
			}
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(DownloadFinishedEventhandler);
			Execute();
		}
		
		/// <summary>
		/// Last link of each download round. At the last function stage, per-day mode goes on to
		/// the next day until counter 6 (Saturday) is done, then resets the counter. The every-day
		/// download sets the counter to 6, so it only resets. Before the last stage, only the stage
		/// number is advanced.
		/// </summary>
		void OnFunctionExecuted(object sender, Ixmetia.DTMKit.DeviceDescription.UpDownloadFinishedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DRASATOR.LevelControlLib.Parameter.OnlineManager.UpDownloadFinishedDelegate(this.OnFunctionExecuted),
					new Object[]{sender, e});
				return;
			}
			this.mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnFunctionExecuted);

			if (mCurrentStageNumber == mFunction.FunctionStages.Count-1)
			{
				if (mDownloadCounter < 6)
				{
					mDownloadCounter ++;
					PrepareChangeONOFFTimeFunctionParameterForDownload(mDownloadCounter);
				}
				else
				{
					if (this.InvokeRequired)
					{
						this.BeginInvoke(new DRASATOR.LevelControlLib.Parameter.OnlineManager.UpDownloadFinishedDelegate(this.OnFunctionExecuted),
							new Object[]{sender, e});
						return;
					}
					mDownloadCounter = 0;
				}
			}
			else
			{
				++mCurrentStageNumber;
			}
		}

		/// <summary>
		/// The blank spacing in the per-day title depends on the viewer width, so the title is
		/// rebuilt on resize.
		/// </summary>
		private void OnTrendViewer_Resize(object sender, EventArgs e)
		{
			ConfigXScaleTitle();
		}

		/// <summary>
		/// Writes the local mode into the dataset and marks it modified so that a download includes
		/// it.
		/// </summary>
		private void SetAdaptionMode()
		{
			Parameter param = this.mManager.GetParameter(StandardRegisters.AdaptionMode);
			ParameterValue paramValue = this.mOnlineDataset.Read(param);
			object val = (int)this.mAdaptMode;
			paramValue.SetValue(val);
			paramValue.Modified = true;
		}

		/// <summary>
		/// Maps the edited row to a day, with row 7 as Sunday, and copies hour and minute from both
		/// cells into mDataOfWeek. It then redraws the full curve and marks the diagram modified.
		/// In every-day mode row 1 maps to Mon, the key that holds the shared window.
		/// </summary>
		private void OnC1FlexGrid1_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			DayOfWeek day = DayOfWeek.None;
			switch (e.Row)
			{
				case (int)DayOfWeek.Mon:
					day = DayOfWeek.Mon;
					break;
				case (int)DayOfWeek.Tue:
					day = DayOfWeek.Tue;
					break;
				case (int)DayOfWeek.Wed:
					day = DayOfWeek.Wed;
					break;
				case (int)DayOfWeek.Thu:
					day = DayOfWeek.Thu;
					break;
				case (int)DayOfWeek.Fri:
					day = DayOfWeek.Fri;
					break;
				case (int)DayOfWeek.Sat:
					day = DayOfWeek.Sat;
					break;
				case (int)DayOfWeek.Sat + 1:
					day = DayOfWeek.Sun;
					break;
			}
			DateTime timeON = (DateTime)this.c1FlexGrid1[e.Row, mColumnTimeToOn];
			DateTime timeOFF = (DateTime)this.c1FlexGrid1[e.Row, mColumnTimeToOff];
			ReplaceDataOfDay(day, new TimeSpan(0, timeON.Hour, timeON.Minute, 0), new TimeSpan(0, timeOFF.Hour, timeOFF.Minute, 0));

			ReplaceCurveData(true, true);
			mIsDiagramDataModified = true;
			UpdateModifiedControl();
		}

// UI
		private void DownloadClickEventhandler(object sender, EventArgs e)
		{
			// Writes both setpoints into the dataset as display values, then starts the mode's
			// download. Every-day sends Monday's entry, the shared window, and sets the counter to
			// 6. Per-day starts the chain at 0 (Sunday). Off downloads only the mode register. The
			// modified flags are cleared right after the download starts.
			Parameter param = this.mManager.GetParameter(StandardRegisters.PressureNominal);
			ParameterValue paramValue = this.mOnlineDataset.Read(param);
			paramValue.SetDisplayValue(mSetpoint.ToString(), false);
			paramValue.Modified = true;

			param = this.mManager.GetParameter(StandardRegisters.AlternativeSetpoint);
			paramValue = this.mOnlineDataset.Read(param);
			paramValue.SetDisplayValue(mAlternativeSetpoint.ToString(), false);
			paramValue.Modified = true;

			if(mAdaptMode == AdaptionMode.Every_Day)
			{
				SetAdaptionMode();
				PrepareChangeONOFFTimeFunctionParameterForDownload((int)DayOfWeek.Mon);
				mDownloadCounter = 6;
			}
			else if(mAdaptMode == AdaptionMode.Each_Day)
			{
				SetAdaptionMode();
				mDownloadCounter = 0;
				PrepareChangeONOFFTimeFunctionParameterForDownload(mDownloadCounter);
			}
			else if(mAdaptMode == AdaptionMode.Off)
			{
				SetAdaptionMode();

				this.mOnlineManager.Download(Guid.NewGuid().ToString(),
																								new ArrayList(){mManager.GetParameter(StandardRegisters.AdaptionMode)},
																								this.mOnlineDataset, true, true, true, false);
			}

			mIsDiagramDataModified = false;
			mArePressureValuesModified = false;
			UpdateModifiedControl();
		}

		private void UploadClickEventhandler(object sender, EventArgs e)
		{
			UploadParameters();
		}

		private void OnButtonClose_Click(object sender, EventArgs e)
		{
			this.CloseRequest();
		}

		/// <summary>
		/// A radio click only changes the local mode and fetches that mode's schedule; nothing is
		/// written to the device until Download.
		/// </summary>
		private void OnRadioButtonONOFF_Click(object sender, EventArgs e)
		{
			this.mAdaptMode = AdaptionMode.Off;
			UploadDiagramParameters(false);
			mIsDiagramDataModified = true;
			UpdateModifiedControl();
		}

		private void OnRadioButtonEveryDay_Click(object sender, EventArgs e)
		{
			this.mAdaptMode = AdaptionMode.Every_Day;
			UploadDiagramParameters(false);
			mIsDiagramDataModified = true;
			UpdateModifiedControl();
		}

		private void OnRadioButtonPerDay_Click(object sender, EventArgs e)
		{
			this.mAdaptMode = AdaptionMode.Each_Day;
			UploadDiagramParameters(false);
			mIsDiagramDataModified = true;
			UpdateModifiedControl();
		}

		private void TextBoxAlternativeSetpointLeaveEventhandler(object sender, EventArgs e)
		{
			HandleTextBoxNewValue((TextBox)sender, StandardRegisters.AlternativeSetpoint, true);
		}

		private void TextBoxSetpointLeaveEventhandler(object sender, EventArgs e)
		{
			HandleTextBoxNewValue((TextBox)sender, StandardRegisters.PressureNominal, false);
		}

		/// <summary>
		/// Pressing Enter commits the value the same way as leaving the box.
		/// </summary>
		private void TextBoxAlternativeSetpointKeyDownEventhandler(object sender, KeyEventArgs e)
		{
			
			if(e.KeyCode == Keys.Return)
			{
				this.TextBoxAlternativeSetpointLeaveEventhandler(sender, EventArgs.Empty);
			}
		}

		private void TextBoxSetpointKeyDownEventhandler(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				this.TextBoxSetpointLeaveEventhandler(sender, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Any typed change marks the pressure values modified; only an upload or a download clears
		/// the flag.
		/// </summary>
		private void AdaptSetpointTextChangedEventhandler(object sender, EventArgs e)
		{
			if (!mArePressureValuesModified)
			{
				mArePressureValuesModified = true;
				UpdateModifiedControl();
			}
		}

		private void SetpointTextChangedEventhandler(object sender, EventArgs e)
		{
			if (!mArePressureValuesModified)
			{
				mArePressureValuesModified = true;
				UpdateModifiedControl();
			}
		}

		/// <summary>
		/// The modified indicator shows while either flag is set.
		/// </summary>
		private void UpdateModifiedControl()
		{
			pictureboxModified.Visible = mIsDiagramDataModified || mArePressureValuesModified;
		}
	}
}
