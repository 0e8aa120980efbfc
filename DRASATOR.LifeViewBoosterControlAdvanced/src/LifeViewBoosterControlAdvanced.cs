/*
 * Shows a booster system as a suction panel, a row of pump controls and a pressure panel, and
 * keeps them in step with device parameters. RedrawSystemConfiguration reads the configuration
 * parameters (pump count, inlet type, Wsd mode, tank limits, nominal pressure). It rebuilds the
 * pump row when the count changes and repositions every control. RedrawSystemParameter and
 * RedrawPumpStatusInformations then apply live values, failures and pump states. InitDTM2 creates
 * the PumpStatus that InitApplet later hooks to the cyclic updater; each finished update is
 * marshalled to the UI thread and triggers a redraw. Right-clicks open a tank-limits dialog or a
 * per-pump mode menu, and edits are written back through Download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.DeviceControlsLib;
using DRASATOR.DeviceControlsLib.AbstractDiviceControls;
using DRASATOR.DeviceControlsLib.ApplicationView;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using Config = DRASATOR.DTMLib.Config;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.ProtocolContract;
using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
using ParameterNumber = Ixmetia.DTMKit.DeviceDescription.ParameterNumber;

namespace DRASATOR.LifeViewBoosterControlAdvanced
{
    /// <summary>
    /// Live view of a pressure booster system built from the controls of the DeviceControlsLib.
    /// The view is derived from the base class "AbstractDTMLifeView".
    /// </summary>	
    public class LifeViewBoosterControlAdvanced : AbstractDTMLifeView, IApplet
    {
        /// <summary>
        /// Casts mBo with "as", so a business object of another type makes this property throw on
        /// .Settings; only the tank-limits dialog reads it, for its icon file.
        /// </summary>
        private LevelControlLib.Configuration.DtmSettings Settings => (mBo as LevelControlLib.DTMBO).Settings;
        #region private member

        /// <summary>
        /// Pressure-side panel; created in the constructor and reused for the lifetime of the view,
        /// only its properties change.
        /// </summary>
        private Pressure mPressure;
        /// <summary>
        /// Suction-side panel; its tank panel's right-click opens the tank-limits dialog, and
        /// RepositionControls places it at the left of the pump row.
        /// </summary>
        private Suction mSuction;
        /// <summary>
        /// Created anew on each right-click of the suction tank panel, so it is null until the
        /// first such click.
        /// </summary>
        private TankLimitsControl mTankLimitsControl;
        /// <summary>
        /// Pump controls in left-to-right order; index i is sent to the device as pump number i +
        /// 1, and the list stays null until a pump count different from mPumpsCounter has been
        /// read.
        /// </summary>
        private ArrayList mPumpControlList;
        /// <summary>
        /// One ContextMenu per pump, kept parallel by index to mPumpControlList and rebuilt
        /// together with it.
        /// </summary>
        private ArrayList mPumpContextMenuList;
        /// <summary>
        /// Index of the pump whose context menu was last opened online; SetFunctionInputParameter
        /// sends it plus one as the pump number.
        /// </summary>
        private int mContextMenuAtPump;
        /// <summary>
        /// Last applied pump count; it starts at 0, so a first read of 0 builds no list and
        /// mPumpControlList stays null.
        /// </summary>
        private int mPumpsCounter;
        /// <summary>
        /// Fraction of the suction height used as the suction reference point, e.g. a height of 200
        /// gives (int)(200 * 0.89) = 178.
        /// </summary>
        private const double mRefPointSuctionFactor = 0.89;
        private int mRefPointSuction;
        /// <summary>
        /// Fraction of the pressure height used as the pressure reference point, e.g. a height of
        /// 300 gives 150.
        /// </summary>
        private const double mRefPointPressureFactor = 0.5;
        private int mRefPointPressure;
        /// <summary>
        /// Horizontal shift set by RedrawSystemConfiguration, consumed by RepositionControls and
        /// reset to 0 there, so every redraw starts unshifted.
        /// </summary>
        private int mMovementInX;
        /// <summary>
        /// Vertical shift with the same life cycle as mMovementInX.
        /// </summary>
        private int mMovementInY;
        /// <summary>
        /// Added to the pressure reference point to give every pump's Top.
        /// </summary>
        private const int mCorrectionPumpYValue = 10;
        private const int mSuctionTopStartValue = 5;
        /// <summary>
        /// Left margin added to every X position computed in RepositionControls.
        /// </summary>
        private const int mSuctionLeftStartValue = 8;

        /// <summary>
        /// Slot indices into mConfigParameters; with mNumPum at 0 they run 0 to 9, and inserting
        /// them in ascending order keeps each parameter at its own index.
        /// </summary>
        private int mWsdMod = 1;
        private int mInlSuc = 2;
        private int mPreNom = 3;
        private int mLowLim = 4;
        private int mHigLim = 5;
        private int mDisMod = 6;
        private int mPreUnt = 7;
        private int mTemUni = 8;
        private int mWatUni = 9;
        /// <summary>
        /// Vertical correction added to the suction panel's Top in RepositionControls.
        /// </summary>
        private int mCorrectionSuctionYValue = -14;
        /// <summary>
        /// The four inlet flags are cleared together and at most one is set again by
        /// RedrawInletParameter; they decide which suction symbols, valves and failures apply.
        /// </summary>
        private bool mInletPressureSwitch;
        private bool mInletPressureSensor;
        private bool mInletSupplyValve;
        private bool mInletPropValve;
        /// <summary>
        /// Never assigned, so the pump-count parameter always sits in slot 0.
        /// </summary>
        private int mNumPum;
        /// <summary>
        /// Sizes cached from the controls; mPumpWidth and mPumpHeight are 0 until a pump has been
        /// created.
        /// </summary>
        private int mSuctionWidth;
        private int mSuctionHeight;
        private int mPumpWidth;
        private int mPumpHeight;
        private int mPressureHeight;

        /// <summary>
        /// Function parameter fetched when a pump menu is built; menu clicks use it to fill inputs
        /// and execute, so it must be set before any menu item exists.
        /// </summary>
        private Ixmetia.DTMKit.DeviceDescription.Parameter mPumpOperatingModeFunction;
        private LevelControlLib.Parameter.PumpStatus mPumpStatus;
        private LevelControlLib.Parameter.Manager mLCLibManager;
        private LevelControlLib.Parameter.OnlineManager mOnlineManager;
        /// <summary>
        /// Id of the cyclic upload started by StartCyclicalUpdate; while non-empty no new upload is
        /// started, and it is emptied when an update finishes or the device goes offline.
        /// </summary>
        private string mCyclicalUploadUuid;
        /// <summary>
        /// Makes the full configuration redraw run once per online session, on the first finished
        /// update; going offline resets it.
        /// </summary>
        private bool mRedrawSystemConfigurationDone = false;

        #endregion

        #region public constructor

        /// <summary>
        /// Builds the two fixed panels, caches their sizes for layout and hooks their events; an
        /// exception here is caught and ignored, so fields after the failing step keep their
        /// defaults.
        /// </summary>
        public LifeViewBoosterControlAdvanced() : base(20)
        {
            try
            {
                mSuction = new Suction();
                mSuctionWidth = mSuction.Width;
                mSuctionHeight = mSuction.Height;
                // Cached once because RepositionControls uses it on every redraw, e.g. height 200
                // gives 178.
                mRefPointSuction = (int)(mSuctionHeight * mRefPointSuctionFactor);
                // Only the tank panel of the suction control reacts to the mouse; a right-click
                // there opens the limits dialog.
                mSuction.mPanelTank.MouseDown += TankPanelMouseDown;

                mPressure = new Pressure();
                mPressureHeight = mPressure.Height;
                mRefPointPressure = (int)(mPressureHeight * mRefPointPressureFactor);
                // Raised when the nominal pressure is edited on the pressure panel; the handler
                // validates the new value and writes it to the device.
                mPressure.PressureNominalChangedEvent += PressureNominalChangedEventHandler;
            }
            catch (Exception)
            {
                
            }
        }

        #endregion

        #region "abstract DTM component" overrided methods

        /// <summary>
        /// Initilisation routine of the DTMLib component.
        /// </summary>
        /// <param name="dtm2DataSet">a DeviceParameter DataSet object for read and write operations in
        /// device memory</param>
        /// <param name="bo">Contains the business logic of  the specified DTM</param>
        public override void InitDTM2(ParameterDataSet dtm2DataSet, DTMBObase bo)
        {
            // Runs before the lines below, which read mBo and mParamHandler.
            base.InitDTM2(dtm2DataSet, bo);
            // A new PumpStatus per initialisation; its UpdateRequestFinishedEvent drives every
            // live redraw of this view.
            mPumpStatus = new LevelControlLib.Parameter.PumpStatus(mBo as DTMLib.DTMBO);
            // Cast with "as", so mOnlineManager is null if the handler's manager is of another
            // type, and executing a pump function would then fail.
            mOnlineManager = mParamHandler.OnlineManager as LevelControlLib.Parameter.OnlineManager;
            // InitApplet later hooks this same PumpStatus to the cyclic updater, so this line must
            // run first.
            mPumpStatus.UpdateRequestFinishedEvent += UpdateRequestFinishedEventHandler;
        }

        protected override void InitParameterManager()
        {
            // Direct cast, so a manager of another type throws InvalidCastException here; until
            // this runs GetParameterObject returns null.
            mLCLibManager = (LevelControlLib.Parameter.Manager) mManager;
        }

        /// <summary>
        /// DTMLib releasing memory class
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            // Cyclic hooks are removed first, while both the PumpStatus and the updater still
            // exist.
            if (mPumpStatus != null && CyclicUpdater != null)
            {
                mPumpStatus.UnregisterHighLevelCommands(CyclicUpdater);
                CyclicUpdater.CyclicUploadFinished -= mPumpStatus.UploadPumpStatusFinishedEvent;
            }

            if (mPumpStatus != null)
            {
                mPumpStatus.PrepareToReleaseDTM2();
                mPumpStatus.UpdateRequestFinishedEvent -= UpdateRequestFinishedEventHandler;
            }

            if (CyclicUpdater != null)
            {
                // Undoes the registration InitApplet made with the same GetType() key.
                CyclicUpdater.UnregisterView(GetType());
            }

            // The dialog exists only after a right-click on the tank; its handlers are detached
            // before it is closed.
            if (mTankLimitsControl != null)
            {
                mTankLimitsControl.Load -= TankLimitsControl_Load;
                mTankLimitsControl.TankLowLimitChangedEvent -= TankLowLimitChangedEventHandler;
                mTankLimitsControl.TankHighLimitChangedEvent -= TankHighLimitChangedEventHandler;
                mTankLimitsControl.btnCancel.Click -= TankLimitsControlCancel_Click;
                mTankLimitsControl.Close();
            }

            if (mSuction != null)
            {
                mSuction.PrepareToReleaseDTM2();
                if (mSuction.mPanelTank != null)
                    mSuction.mPanelTank.MouseDown -= TankPanelMouseDown;
            }

            if (mPressure != null)
            {
                mPressure.PrepareToReleaseDTM2();
                mPressure.PressureNominalChangedEvent -= PressureNominalChangedEventHandler;
            }
            // The pump list is null when no pump count has been applied, so there are no pump
            // handlers to remove.
            if (mPumpControlList != null)
            {
                foreach (Pump pump in mPumpControlList)
                {
                    pump.PrepareToReleaseDTM2();
                    pump.PumpRightMouseDownEvent -= PumpRightMouseDownEventHandler;
                }
            }

            // The base release runs last, after every child control and handler of this view has
            // been released.
            base.PrepareToReleaseDTM2();
        }

        public override void OnlineStateChanged(bool isOnline)
        {
            // The base class handles the state change before this view resets its own display.
            base.OnlineStateChanged(isOnline);

            // Only the offline transition does work here; going online waits for the first
            // finished update to redraw.
            if (!isOnline)
            {
                // Clearing these lets the next connection redo the full configuration redraw and
                // start a new cyclic upload.
                mRedrawSystemConfigurationDone = false;
                mCyclicalUploadUuid = "";
                const string zero = "0";
                const int iZero = 0;
                // Offline resets every pump; before the pump list has been built there is no pump
                // to reset.
                foreach (Pump pump in mPumpControlList ?? new ArrayList())
                {
                    pump.Offline = true;
                    // Inside this branch isOnline is false, so every flag assigned from it is
                    // cleared.
                    pump.Error = isOnline;
                    pump.ManualOff = isOnline;
                    pump.WorkingLoad = iZero;
                    pump.Runntime = string.Empty;
                    pump.NumberOfStarts = iZero;
                    pump.NumberOfFailures = iZero;
                    // Pumps show as fixed speed until the discharge mode is read again on the next
                    // redraw.
                    pump.Pumptype = Pump.Type.FixSpeed;
                }

                // Level values only exist for a receiver-tank inlet.
                if (mSuction.ReceiverTank)
                {
                    mSuction.LiquidLevel = iZero;
                    mSuction.LevelHeight = zero;
                    mSuction.LevelProportionalValve = iZero;
                }

                // Restores the normal inlet symbol, replacing any error symbol
                // ExecuteActiveFailures may have set.
                if (mSuction.Manometer)
                {
                    mSuction.Pressure = zero;
                    if (mInletPressureSwitch)
                        mSuction.Inlet = Suction.Symbol.PressureSwitch;
                    if (mInletPressureSensor)
                        mSuction.Inlet = Suction.Symbol.PressureSensor;
                }

                if (mPressure.Temperature)
                {
                    mPressure.TemperatureValue = zero;
                    mPressure.TemperatureAlarm = isOnline;
                }

                mPressure.PressureSensorError = isOnline;
                mPressure.PressureNominal = zero;
                mPressure.PressureActual = zero;

                // Each tank flag is cleared only when it is currently set.
                if (mPressure.Tank1Error)
                    mPressure.Tank1Error = isOnline;

                if (mPressure.Tank2Error)
                    mPressure.Tank2Error = isOnline;

                if (mPressure.Tank3Error)
                    mPressure.Tank3Error = isOnline;

                if (mPressure.Tank1WsdPulses)
                    mPressure.Tank1WsdPulses = isOnline;

                if (mPressure.Tank2WsdPulses)
                    mPressure.Tank2WsdPulses = isOnline;

                if (mPressure.Tank3WsdPulses)
                    mPressure.Tank3WsdPulses = isOnline;
            }
        }

        protected override void FillConfigParameterList()
        {
            // GetParameterObject returns null if the manager is not yet set, so a slot can hold
            // null; the redraw methods check for that and report an error.
            mConfigParameters.Insert(mNumPum, GetParameterObject(StandardRegisters.NumberOfPumps));
            mConfigParameters.Insert(mWsdMod, GetParameterObject(StandardRegisters.WsdMode));
            mConfigParameters.Insert(mInlSuc, GetParameterObject(StandardRegisters.InletSuctionSide));
            mConfigParameters.Insert(mPreNom, GetParameterObject(StandardRegisters.PressureNominal));
            mConfigParameters.Insert(mLowLim, GetParameterObject(StandardRegisters.SuctionLowLimit));
            mConfigParameters.Insert(mHigLim, GetParameterObject(StandardRegisters.SuctionHighLimit));
            mConfigParameters.Insert(mDisMod, GetParameterObject(StandardRegisters.DischargeMode));
            mConfigParameters.Insert(mPreUnt, GetParameterObject(StandardRegisters.PressureUnit));
            mConfigParameters.Insert(mTemUni, GetParameterObject(StandardRegisters.TemperatureUnit));
            mConfigParameters.Insert(mWatUni, GetParameterObject(StandardRegisters.WaterHeightUnit));
        }

        protected override void OnConfigParameterChanged(ParameterChangedEventArgs e)
        {
            // Online only uploaded values count, offline only local edits, so a download echo or a
            // stale offline upload does not trigger a redraw.
            if ((DTMIsOnline && e.ChangedElement == ChangeElement.UploadValueChanged) || (!DTMIsOnline && e.ChangedElement == ChangeElement.ValueChanged))
            {
                // Without a window handle the change cannot be marshalled and is dropped; the next
                // full redraw picks it up.
                if (IsHandleCreated)
                {
                    Ixmetia.DTMKit.Controls.InvokeBugfix.Invoke(this, mGUIDelegateConfigParameterChanged, new object[] { e });
                }
            }
        }

        protected override void OnConfigParameterChangedGUIThread(ParameterChangedEventArgs e)
        {
            // The redraw runs inside mProtector's Protect scope, as the pump-status handler's
            // redraw does.
            using (mProtector.Protect)
            {
                RedrawSystemConfiguration();
            }
        }

        protected override bool StartCyclicalUpdate(ArrayList onlineParams)
        {
            // Only one custom upload is started at a time; the id stays set until an update
            // finishes or the device goes offline.
            if (DTMIsOnline && string.IsNullOrEmpty(mCyclicalUploadUuid))
            {
                // If the Parameters are successfully added to the list, cyclic Upload is started
                var newUploadUuid = Guid.NewGuid().ToString();
                // The helper returns the id it accepted; only when it equals the id passed in is
                // the upload considered started.
                var acceptedUploadUuid = mGUIHelper.UploadCustomParameterList(onlineParams, mDTM2DataSet.Parent, newUploadUuid, false, false, true);
                if (string.Compare(newUploadUuid, acceptedUploadUuid) == 0)
                {
                    this.mCyclicalUploadUuid = newUploadUuid;
                }
            }
            // Returns false on every path, whether or not an upload was started.
            return false;
        }

        #endregion

        /// <summary>
        /// Applies failures, pump states and Wsd pulses in the same order online and during history
        /// playback; in any other state the display keeps its last values.
        /// </summary>
        private void RedrawPumpStatusInformations()
        {
            if (mPumpStatus != null)
            {
                if (DTMIsOnline)
                {
                    // Failures first, because ExecuteActiveFailures resets the inlet symbol and
                    // alarm flags before setting the active ones.
                    ExecuteActiveFailures(mPumpStatus.ActiveFailures);
                    ExecutePumpStatusInfo(mPumpStatus.PumpInformations);
                    ExecuteWsdPulses(mPumpStatus.LiveDataPrevious, mPumpStatus.LiveDataCurrent);
                }
                else if (mHistoryManager != null && mHistoryManager.Playing)
                {
                    ExecuteActiveFailures(mPumpStatus.ActiveFailures);
                    ExecutePumpStatusInfo(mPumpStatus.PumpInformations);
                    ExecuteWsdPulses(mPumpStatus.LiveDataPrevious, mPumpStatus.LiveDataCurrent);
                }
            }
        }

        /// <summary>
        /// Reads each live value in its own try block, so one unreadable value reports an error and
        /// the remaining values are still shown.
        /// </summary>
        private void RedrawSystemParameter()
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = null;
            ParameterValue parameterValue = null;
            ParameterNumber parameterValueNumber = null;
            Ixmetia.Common.Localization.Label label = null;

            #region Temperature

            try
            {
                parameter = mLCLibManager.GetParameter(StandardRegisters.Temperature);
                parameterValue = mDTM2DataSet.Read(parameter);
                parameterValueNumber = parameter as ParameterNumber;
                // Temperature is shown only for a numeric parameter with a unit label; otherwise
                // the previous temperature stays on screen.
                if (parameterValueNumber != null)
                {
                    label = parameterValueNumber.GetUnit(mDTM2DataSet);
                    if (label != null)
                    {
                        mPressure.TemperatureUnit = label.Text.Value;
                        mPressure.TemperatureValue = parameterValue.DisplayValue;
                    }
                }
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value of temperature.\n", ex);
            }

            #endregion Temperature

            #region PressureActual

            try
            {
                parameter = mLCLibManager.GetParameter(StandardRegisters.SystemPressure);
                mPressure.PressureActualText = parameter.Label.Text.Value;
                parameterValue = mDTM2DataSet.Read(parameter);
                mPressure.PressureActual = parameterValue.DisplayValue;
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for PressureActual on pressureside.\n", ex);
            }

            #endregion PressureActual

            #region Pressure

            try
            {
                parameter = mLCLibManager.GetParameter(StandardRegisters.InletPressure);
                parameterValue = mDTM2DataSet.Read(parameter);
                mSuction.Pressure = parameterValue.DisplayValue;
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for Pressure on suctionside.\n", ex);
            }

            #endregion Pressure

            #region SupplyValve

            try
            {
                // The supply valve position is read only for inlet type 3.
                if (mInletSupplyValve)
                {
                    parameter = mLCLibManager.GetParameter(StandardRegisters.PosSupplySelection);
                    parameterValue = mDTM2DataSet.Read(parameter);
                    // The raw value, not the display text, is converted to the valve state.
                    mSuction.SupplyValve = Convert.ToInt32(parameterValue.Value);
                }
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for SupplyValve on suctionside.\n", ex);
            }

            #endregion SupplyValve

            #region LevelProportionalValve

            try
            {
                // The proportional valve percentage is read only for inlet type 4.
                if (mInletPropValve)
                {
                    parameter = mLCLibManager.GetParameter(StandardRegisters.PosSupplySelPercent);
                    parameterValue = mDTM2DataSet.Read(parameter);
                    // int.Parse throws FormatException on text such as "12.5"; the catch below
                    // reports it and the previous value stays.
                    mSuction.LevelProportionalValve = int.Parse(parameterValue.DisplayValue);
                }
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for LevelProportionalValve on suctionside.\n", ex);
            }

            #endregion LevelProportionalValve

            #region LiquidLevel

            try
            {
                parameter = mLCLibManager.GetParameter(StandardRegisters.TankLevel);
                parameterValue = mDTM2DataSet.Read(parameter);
                // Same parsing rule as the valve percentage: only whole-number display text is
                // accepted.
                mSuction.LiquidLevel = int.Parse(parameterValue.DisplayValue);
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for LiquidLevel on suctionside.\n", ex);
            }

            #endregion LiquidLevel

            #region TankLevelHeight

            try
            {
                parameter = mLCLibManager.GetParameter(StandardRegisters.ActInletCondition);
                parameterValue = mDTM2DataSet.Read(parameter);
                mSuction.LevelHeight = parameterValue.DisplayValue;
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for TankLevelHeight on suctionside.\n", ex);
            }

            #endregion TankLevelHeight
            // The discharge mode sets pump types, so it is skipped until the pump list exists.
            if (mPumpControlList != null)
            {
                ReadDischargeModeParameter();
            }

            Refresh();
        }

        /// <summary>
        /// Maps the discharge mode onto each pump's type by index. For example, OneJockey with
        /// three pumps gives Jockey, FixSpeed, FixSpeed. With an empty pump list nothing is set and
        /// an unknown mode is not reported.
        /// </summary>
        private void ReadDischargeModeParameter()
        {
            DischargeMode discharge = DischargeMode.None;
            try
            {
                Parameter parameter = mLCLibManager.GetParameter(StandardRegisters.DischargeMode);
                if (parameter != null)
                {
                    // Any integer converts to the enum; values outside 1 to 6 fall to the default
                    // branch.
                    discharge = (DischargeMode)Convert.ToInt32(mDTM2DataSet.Read(parameter).Value);

                    for (int c = 0; c < mPumpControlList.Count; c++)
                    {
                        switch (discharge)
                        {
                            // FixedSpeed sets every pump to a fixed-speed type.
                            case DischargeMode.FixedSpeed:
                                (mPumpControlList[c] as Pump).Pumptype = Pump.Type.FixSpeed;
                                break;
                            // The first pump is the jockey and the rest are fixed speed.
                            case DischargeMode.OneJockey:
                                if (c == 0)
                                {
                                    (mPumpControlList[c] as Pump).Pumptype = Pump.Type.Jockey;
                                }
                                else
                                {
                                    (mPumpControlList[c] as Pump).Pumptype = Pump.Type.FixSpeed;
                                }
                                break;
                            // The first two pumps are jockeys, e.g. four pumps give Jockey,
                            // Jockey, FixSpeed, FixSpeed.
                            case DischargeMode.TwoJockey:
                                if (c == 0 || c == 1)
                                {
                                    (mPumpControlList[c] as Pump).Pumptype = Pump.Type.Jockey;
                                }
                                else
                                {
                                    (mPumpControlList[c] as Pump).Pumptype = Pump.Type.FixSpeed;
                                }
                                break;
                            // With live data, the pump whose zero-based index equals FrequencyPump
                            // is variable, e.g. FrequencyPump 2 with four pumps gives FixSpeed,
                            // FixSpeed, Variable, FixSpeed. Without live data the first pump is
                            // shown as variable.
                            case DischargeMode.VFDChangOver:
                                if (mPumpStatus == null || mPumpStatus.LiveDataCurrent == null)
                                {
                                    if (c == 0)
                                    {
                                        (mPumpControlList[0] as Pump).Pumptype = Pump.Type.Variable;
                                    }
                                    else
                                    {
                                        (mPumpControlList[c] as Pump).Pumptype = Pump.Type.FixSpeed;
                                    }
                                } 
                                else if (mPumpStatus.LiveDataCurrent.FrequencyPump == c)
                                {
                                    (mPumpControlList[c] as Pump).Pumptype = Pump.Type.Variable;
                                }
                                else
                                {
                                    (mPumpControlList[c] as Pump).Pumptype = Pump.Type.FixSpeed;
                                }
                                break;
                            // The first pump is variable and the rest are fixed speed.
                            case DischargeMode.VFDFixedOne:
                                if (c == 0)
                                {
                                    (mPumpControlList[c] as Pump).Pumptype = Pump.Type.Variable;
                                }
                                else
                                {
                                    (mPumpControlList[c] as Pump).Pumptype = Pump.Type.FixSpeed;
                                }
                                break;
                            // VFDFixedAll makes every pump variable.
                            case DischargeMode.VFDFixedAll:
                                (mPumpControlList[c] as Pump).Pumptype = Pump.Type.Variable;
                                break;
                            default:
                                // Inside the pump loop, so an unknown mode is reported once per
                                // pump.
                                mBo.Kernel.OnError("Error during reading discharge mode: Unknown mode: " + discharge);
                                break;
                        }
                    }
                }
                else
                {
                    // A missing parameter leaves every pump type unchanged.
                    mBo.Kernel.OnError("Error during reading pump type parameter: " + StandardRegisters.DischargeMode);
                }
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError(ex.Message);
            }
        }

        /// <summary>
        /// The order matters. Inlet and Wsd mode set ReceiverTank, NumberOfTanks and Temperature,
        /// which the offset rules below read. The pump count must rebuild the list before
        /// RepositionControls places it, and live values come last so the inlet flags are current.
        /// </summary>
        public override void RedrawSystemConfiguration()
        {
            // Layout is suspended while pumps may be removed and added, and resumed below without
            // forcing an immediate layout.
            SuspendLayout();

            RedrawPressureNominal();

            RedrawInletParameter();

            RedrawWsdModeParameter();

            RedrawNumberOfPumpsParameter();

            RedrawLowLimitParameter();

            RedrawHighLimitParameter();

            // Later rules override earlier ones. For example, no tanks, no temperature and a
            // receiver tank first takes the manometer difference, then 5.
            if (mPressure.NumberOfTanks == 0 && mPressure.Temperature == false)
            {
                mMovementInY = mPressure.PanelLargeTankToManometerDifference;
            }
            if (mPressure.NumberOfTanks == 1 && mPressure.Temperature == false)
            {
                mMovementInY = mPressure.PanelLargeTankToSmallTankDifference;
            }
            if (mPressure.NumberOfTanks == 0 && mPressure.Temperature == false && mSuction.ReceiverTank)
            {
                mMovementInY = 5;
            }
            // The horizontal shift applies only when the suction side has no receiver tank.
            if (mSuction.ReceiverTank == false)
            {
                mMovementInX = mSuction.PanelWidthDifference;
            }

            // Consumes the two offsets and resets them to 0.
            RepositionControls(mPumpControlList, mMovementInX, mMovementInY);

            ResumeLayout(false);
            // Live values are read after the configuration, so inlet flags and pump list are
            // current.
            RedrawSystemParameter();
            Refresh();
        }

        /// <summary>
		/// Read the value of the parameter highlimit of suction
		/// </summary>
        private void RedrawHighLimitParameter()
        {
            try
            {
                Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mConfigParameters[mHigLim] as Ixmetia.DTMKit.DeviceDescription.Parameter;
                ParameterValue parameterValue = mDTM2DataSet.Read(parameter);
                // Convert.ToInt32 on the display text throws for non-integer text; the catch
                // reports it and the previous limit stays.
                mSuction.HighLimit = (Convert.ToInt32(parameterValue.DisplayValue));
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for tank highlimit of suction.\n", ex);
            }
        }

        /// <summary>
		/// Read the value of the parameter lowlimit of suction
		/// </summary>
        private void RedrawLowLimitParameter()
        {
            try
            {
                Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mConfigParameters[mLowLim] as Ixmetia.DTMKit.DeviceDescription.Parameter;
                ParameterValue parameterValue = mDTM2DataSet.Read(parameter);
                // Same conversion rule as the high limit.
                mSuction.LowLimit = Convert.ToInt32(parameterValue.DisplayValue);
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for tank lowlimit of suction.\n", ex);
            }
        }

        /// <summary>
		/// Read the value NumberOfPumps parameter and create dynamically in runtime the pumpsList
		/// </summary>
        private void RedrawNumberOfPumpsParameter()
        {
            try
            {
                // A null slot means the parameter could not be fetched when the list was filled.
                if (mConfigParameters[mNumPum] != null)
                {
                    Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mConfigParameters[mNumPum] as Ixmetia.DTMKit.DeviceDescription.Parameter;
                    ParameterValue parameterValue = mDTM2DataSet.Read(parameter);
                    // Pumps are rebuilt only when the count changes; the same count keeps the
                    // existing pumps and their context menus.
                    if (mPumpsCounter != Convert.ToInt32(parameterValue.DisplayValue))
                    {
                        mPumpsCounter = Convert.ToInt32(parameterValue.DisplayValue);
                        // The panel is emptied and the two fixed panels re-added before the new
                        // pumps, so they stay children of the panel.
                        panelAbstractDTMLifeView.Controls.Clear();
                        panelAbstractDTMLifeView.Controls.Add(mSuction);
                        panelAbstractDTMLifeView.Controls.Add(mPressure);
                        if (mPumpControlList != null)
                        {
                            mPumpControlList.Clear();
                            mPumpContextMenuList.Clear();
                        }
                        // New lists sized to the count; a count of 0 leaves both lists empty and
                        // not null.
                        mPumpControlList = new ArrayList(mPumpsCounter);
                        mPumpContextMenuList = new ArrayList(mPumpsCounter);
                        for (int i = 0; i < mPumpsCounter; i++)
                        {
                            Pump pump = new Pump();
                            mPumpControlList.Add(pump);

                            ContextMenu cmn = new ContextMenu();
                            mPumpContextMenuList.Add(cmn);

                            // All pumps share the size of the last one created, which
                            // RepositionControls uses as the spacing.
                            mPumpHeight = pump.Height;
                            mPumpWidth = pump.Width;
                            panelAbstractDTMLifeView.Controls.Add(pump);
                            pump.PumpRightMouseDownEvent += PumpRightMouseDownEventHandler;
                        }
                    }
                }
                else
                {
                    mBo.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_READPARAMETER_NUMBEROFPUMPS"));
                }
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for NumberOfPumps parameter.\n ", ex);
            }
        }

        /// <summary>
		/// Read the value of the parameter WsdMode and set visibiliy parameter pressuregroup
		/// </summary>
        private void RedrawWsdModeParameter()
        {
            try
            {
                // As with the pump count, a null slot means the parameter was not available when
                // the list was filled.
                if (mConfigParameters[mWsdMod] != null)
                {
                    Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mConfigParameters[mWsdMod] as Ixmetia.DTMKit.DeviceDescription.Parameter;
                    ParameterValue parameterValue = mDTM2DataSet.Read(parameter);

                    // Alarms are cleared first, so an alarm from the previous mode does not stay
                    // visible; the next failure pass sets them again.
                    mPressure.Tank1Error = false;
                    mPressure.Tank2Error = false;
                    mPressure.Tank3Error = false;
                    mPressure.TemperatureAlarm = false;

                    // Values 1 to 4 give 0 to 3 tanks without temperature, 5 to 7 give 1 to 3
                    // tanks with temperature, and 8 gives no tank with temperature. An invalid
                    // value keeps the previous layout.
                    switch (Convert.ToInt32(parameterValue.Value))
                    {
                        case 1:
                            mPressure.NumberOfTanks = 0;
                            mPressure.Temperature = false;
                            break;
                        case 2:
                            mPressure.NumberOfTanks = 1;
                            mPressure.Temperature = false;
                            break;
                        case 3:
                            mPressure.NumberOfTanks = 2;
                            mPressure.Temperature = false;
                            break;
                        case 4:
                            mPressure.NumberOfTanks = 3;
                            mPressure.Temperature = false;
                            break;
                        case 5:
                            mPressure.NumberOfTanks = 1;
                            mPressure.Temperature = true;
                            break;
                        case 6:
                            mPressure.NumberOfTanks = 2;
                            mPressure.Temperature = true;
                            break;
                        case 7:
                            mPressure.NumberOfTanks = 3;
                            mPressure.Temperature = true;
                            break;
                        case 8:
                            mPressure.NumberOfTanks = 0;
                            mPressure.Temperature = true;
                            break;
                        default:
                            mBo.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_INVALIDVALUE_WSDMODE"));
                            break;
                    }
                }
                else
                {
                    mBo.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_READPARAMETER_WSDMODE"));
                }
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for Wsdmode on pressureside.\n", ex);
            }
        }

        /// <summary>
		/// Read the value of the parameter Inlet and set visibiliy parameter suctiongroup
		/// </summary>
        private void RedrawInletParameter()
        {
            try
            {
                if (mConfigParameters[mInlSuc] != null)
                {
                    Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mConfigParameters[mInlSuc] as Ixmetia.DTMKit.DeviceDescription.Parameter;

                    ParameterValue parameterValue = mDTM2DataSet.Read(parameter);
                    // All four flags are reset, so exactly one is true for values 1 to 4 and none
                    // for any other value.
                    mInletPressureSensor = false;
                    mInletPressureSwitch = false;
                    mInletSupplyValve = false;
                    mInletPropValve = false;
                    switch (Convert.ToInt32(parameterValue.Value))
                    {
                        // Value 1 shows a pressure switch with no manometer and no receiver tank.
                        case 1:
                            mInletPressureSwitch = true;
                            mSuction.Inlet = Suction.Symbol.PressureSwitch;
                            mSuction.Manometer = false;
                            mSuction.ReceiverTank = false;
                            break;
                        // Value 2 shows a pressure sensor together with a manometer.
                        case 2:
                            mInletPressureSensor = true;
                            mSuction.Inlet = Suction.Symbol.PressureSensor;
                            mSuction.Manometer = true;
                            mSuction.ReceiverTank = false;
                            break;
                        // Values 3 and 4 show a receiver tank and leave the inlet symbol as it
                        // was.
                        case 3:
                            mInletSupplyValve = true;
                            mSuction.Manometer = false;
                            mSuction.ReceiverTank = true;
                            break;
                        case 4:
                            mInletPropValve = true;
                            mSuction.Manometer = false;
                            mSuction.ReceiverTank = true;
                            break;
                        default:
                            mBo.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_INVALIDVALUE_INLET"));
                            break;
                    }
                }
                else
                {
                    mBo.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_READPARAMETER_INLET"));

                }
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for Inlet on suctionside.\n", ex);
            }
        }

        /// <summary>
		/// Read the value of the parameter PressureNominalValue and sets the property PressureNominal of the PressureControl.
		/// </summary>
        private void RedrawPressureNominal()
        {
            try
            {
                if (mConfigParameters[mPreNom] != null)
                {
                    Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mConfigParameters[mPreNom] as Ixmetia.DTMKit.DeviceDescription.Parameter;
                    // The label text is set before the read, so it shows even when reading the
                    // value fails.
                    mPressure.PressureNominalText = parameter.Label.Text.Value;
                    ParameterValue parameterValue = mDTM2DataSet.Read(parameter);
                    ParameterNumber parameterValueNumber = parameter as ParameterNumber;
                    if (parameterValueNumber != null)
                    {
                        Ixmetia.Common.Localization.Label label = parameterValueNumber.GetUnit(mDTM2DataSet);
                        // The unit label is applied to both panels; without it neither the unit
                        // nor the nominal value changes.
                        if (label != null)
                        {
                            mPressure.PressureUnit = label.Text.Value;
                            mSuction.PressureUnit = label.Text.Value;
                            mPressure.PressureNominal = parameterValue.DisplayValue;
                        }
                    }
                }
                else
                {
                    mBo.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_READPARAMETER_PRESSURENOMINAL"));

                }
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid value for PressureNominal on pressureside.\n", ex);
            }
        }

        /// <summary>
        /// Places the suction panel, pumps and pressure panel from fixed offsets, then sizes the
        /// scroll area. For example, pump height 120, suction reference 178 and pressure reference
        /// 150 with no shift give suction Top 120 - 28 - 14 = 78.
        /// </summary>
        private void RepositionControls(ArrayList pumpList, int movementX, int movementY)
        {
            mSuction.Top = mPumpHeight - (mRefPointSuction - mRefPointPressure) + mCorrectionSuctionYValue - movementY;
            int actualSuctionX = mSuction.Location.X;
            // Subtracting the current X cancels it, so Left always becomes 8 minus the horizontal
            // shift.
            mSuction.Left = mSuction.Location.X - actualSuctionX - movementX + mSuctionLeftStartValue;
            if (pumpList != null)
            {
                // With suction width 200, pump width 100 and no shift, pumps are placed at Left
                // 208, 308, 408 and so on, side by side.
                for (int i = 0; i < pumpList.Count; i++)
                {
                    (pumpList[i] as Pump).Top = mRefPointPressure + mCorrectionPumpYValue - movementY;
                    (pumpList[i] as Pump).Left = mSuctionWidth + mPumpWidth * i - movementX + mSuctionLeftStartValue;
                }
            }
            // A null list counts as zero pumps, so the pressure panel then sits directly right of
            // the suction panel.
            int pumpCounter = mPumpControlList?.Count ?? 0;
            mPressure.Left = mSuctionWidth + mPumpWidth * pumpCounter - movementX + mSuctionLeftStartValue;
            int actualPressureY = mPressure.Location.Y;
            // This also cancels the current Y, so the pressure panel's Top is the negative
            // vertical shift.
            mPressure.Top = mPressure.Location.Y - actualPressureY - movementY;
            // The offsets apply to one layout only; RedrawSystemConfiguration computes them anew
            // each time.
            mMovementInX = 0;
            mMovementInY = 0;

            int minWidth = GetAutoScrollMinWidth();
            int minHeight = GetAutoScrollMinHeight();
            AutoScrollMinSize = new Size(minWidth, minHeight);
        }

        private int GetAutoScrollMinHeight()
        {
            // The scroll height is the lower of the suction bottom and the pump height, whichever
            // is larger.
            int sucHeight = mSuction.Location.Y + mSuction.Height;
            int pumpHeight = mPumpHeight;
            return Math.Max(sucHeight, pumpHeight);
        }

        private int GetAutoScrollMinWidth()
        {
            // The width of the pressure panel's children, measured by the base helper, is added to
            // the panel's X.
            int pSide = GetAutoScrollMinWidthOfControls(mPressure.Controls);
            return pSide + mPressure.Location.X;
        }

        /// <summary>
        /// Copies each reported pump state onto the control at the same index. It only runs when
        /// both counts match, e.g. four pump controls against three reported states are ignored
        /// until they agree.
        /// </summary>
        private void ExecutePumpStatusInfo(List<PumpInfo> pumpStatusList)
        {
            if (pumpStatusList != null)
            {
                if (pumpStatusList.Count == mPumpControlList.Count)
                {
                    try
                    {
                        for (int cPump = 0; cPump < pumpStatusList.Count; cPump++)
                        {
                            PumpInfo pump = pumpStatusList[cPump];

                            Pump actPumpCtrl = mPumpControlList[cPump] as Pump;
                            if (actPumpCtrl != null)
                            {
                                actPumpCtrl.Offline = pump.Offline;
                                actPumpCtrl.ManualOff = pump.ManualOff;
                                actPumpCtrl.Error = pump.Error;
                                actPumpCtrl.WorkingLoad = pump.Load;
                                actPumpCtrl.NumberOfStarts = pump.NumberOfStarts;
                                actPumpCtrl.NumberOfFailures = pump.NumberOfFailures;
                                actPumpCtrl.Runntime = pump.RunningHours;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        mBo.Kernel.OnError("Invalid operation during assignation properties to pump object.\n", ex);
                    }
                }
            }
        }

        private void ExecuteActiveFailures(List<Failure> errorlist)
        {
            // Every indicator is first put back to its normal state, so a failure missing from the
            // list clears its indicator; the valve values are not reset here.
            mSuction.TankLowlevel = false;
            mSuction.TankHighlevel = false;
            if (mInletPressureSwitch)
            {
                mSuction.Inlet = Suction.Symbol.PressureSwitch;
            }
            if (mInletPressureSensor)
            {
                mSuction.Inlet = Suction.Symbol.PressureSensor;
            }

            mPressure.PressureSensorError = false;
            mPressure.Tank1Error = false;
            mPressure.Tank2Error = false;
            mPressure.Tank3Error = false;
            mPressure.TemperatureAlarm = false;

            if (errorlist != null && errorlist.Count > 0)
            {
                try
                {
                    foreach (Failure actFailure in errorlist)
                    {
                        // Each listed id sets one indicator; ids not listed here are ignored.
                        switch (actFailure.Id)
                        {
                            case (0x40000003):	// INLET_PRESSURE_SWITCH_ALARM
                            case (0x4000002C):
                            case (0x4000004F):
                                // The inlet error symbol matches the inlet type; supply-valve and
                                // proportional-valve inlets show none.
                                if (mInletPressureSwitch)
                                {
                                    mSuction.Inlet = Suction.Symbol.PressureSwitchError;
                                }
                                if (mInletPressureSensor)
                                {
                                    mSuction.Inlet = Suction.Symbol.PressureSensorError;
                                }
                                break;
                            case (0x4000002E):
                            case (0x4000002F):
                                mSuction.TankLowlevel = true;
                                break;
                            case (0x4000002D):
                                mSuction.TankHighlevel = true;
                                break;
                            case (0x4000002B):
                                // Writes -1 to whichever valve value the inlet type shows; the
                                // next RedrawSystemParameter writes the read value again.
                                if (mInletSupplyValve)
                                {
                                    mSuction.SupplyValve = -1;
                                }
                                if (mInletPropValve)
                                {
                                    mSuction.LevelProportionalValve = -1;
                                }
                                break;
                            case (0x40000000):	// PRESSURE_SENSOR_ERROR
                            case (0x40000001): 	// PRESSURE_SWITCH_ERROR
                            case (0x4000004E):
                                mPressure.PressureSensorError = true;
                                break;
                            // These cases are written in decimal, not hex.
                            case (1073741830):	// WSD_ALARM_1
                                mPressure.Tank1Error = true;
                                break;
                            case (1073741831):	// WSD_ALARM_2
                                mPressure.Tank2Error = true;
                                break;
                            case (1073741832):  // WSD_ALARM_3
                                mPressure.Tank3Error = true;
                                break;
                            case (1073741833):	// TEMPERATURE_SENSOR_DEFECT
                            case (1073741834):	// TEMPERATURE_SENSOR_NOT_CONNECTED
                            case (1073741895):  // TEMPERATURE_THRESHOLD_LOWER_NOT_REACHED
                                mPressure.TemperatureAlarm = true;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    mBo.Kernel.OnError("Invalid operation during execution of active failures.\n", ex);
                }
            }
        }

        /// <summary>
        /// A tank's pulse flag is set when its counter grew between two samples, e.g. 10 then 12
        /// sets it and 12 then 12 clears it. If either sample is null, the flags keep their
        /// previous values.
        /// </summary>
        private void ExecuteWsdPulses(ReadLiveData previousLiveData, ReadLiveData currentLiveData)
        {
            if (previousLiveData != null && currentLiveData != null)
            {
                mPressure.Tank1WsdPulses = previousLiveData.WsdChannel0Pulses < currentLiveData.WsdChannel0Pulses;
                mPressure.Tank2WsdPulses = previousLiveData.WsdChannel1Pulses < currentLiveData.WsdChannel1Pulses;
                mPressure.Tank3WsdPulses = previousLiveData.WsdChannel2Pulses < currentLiveData.WsdChannel2Pulses;
            }
        }

        /// <summary>
        /// Raised from the pump-status update; when off the UI thread it re-posts itself with
        /// BeginInvoke, so the caller does not wait for the redraw.
        /// </summary>
        private void UpdateRequestFinishedEventHandler(DTMLib.Parameter.PumpStatus ps)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<DTMLib.Parameter.PumpStatus>(UpdateRequestFinishedEventHandler), ps);
            }
            else
            {
                using (mProtector.Protect)
                {
                    // The full configuration redraw runs only on the first update of an online
                    // session; later updates redraw values only.
                    if (mRedrawSystemConfigurationDone == false)
                    {
                        RedrawSystemConfiguration();
                        mRedrawSystemConfigurationDone = true;
                    }
                    RedrawSystemParameter();
                    // Pump status comes after the parameters because it needs the pump list the
                    // configuration built.
                    RedrawPumpStatusInformations();
                    // Clearing the id lets StartCyclicalUpdate begin the next upload.
                    mCyclicalUploadUuid = "";
                }
            }
        }

        private void TankPanelMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A new dialog is built on each right-click, with the icon path taken from the
                // settings.
                mTankLimitsControl = new TankLimitsControl(Settings.DtmFileSettings.DRASATORLogoIconFile.FullName);
                // Handlers are attached before ShowDialog, so Load fills in the current limits
                // when the dialog opens.
                mTankLimitsControl.Load += TankLimitsControl_Load;
                mTankLimitsControl.btnCancel.Click += TankLimitsControlCancel_Click;
                mTankLimitsControl.TankLowLimitChangedEvent += TankLowLimitChangedEventHandler;
                mTankLimitsControl.TankHighLimitChangedEvent += TankHighLimitChangedEventHandler;
                // Modal: the view waits here until the dialog closes, then repaints.
                mTankLimitsControl.ShowDialog();
                Refresh();
            }
        }

        void TankLimitsControl_Load(object sender, EventArgs e)
        {
            // The dialog starts from the limits last shown on the suction panel.
            mTankLimitsControl.HighLimitValue = mSuction.HighLimit;
            mTankLimitsControl.LowLimitValue = mSuction.LowLimit;
        }

        void TankLimitsControlCancel_Click(object sender, EventArgs e)
        {
            mTankLimitsControl.Close();
        }

        private void TankLowLimitChangedEventHandler()
        {
            try
            {
                // Updates the suction display, writes the dialog's value into the parameter, marks
                // it modified and downloads the data set.
                Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mLCLibManager.GetParameter(StandardRegisters.SuctionLowLimit);
                ParameterValue lePara = mDTM2DataSet.Read(parameter);
                int iTemp = mTankLimitsControl.LowLimitValue;
                mSuction.LowLimit = iTemp;
                lePara.SetValue(iTemp, true, false, false);
                lePara.Modified = true;
                Download(mDTM2DataSet, true);
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid operation during read or write lowlimit value of suction.\n", ex);
            }
        }

        private void TankHighLimitChangedEventHandler()
        {
            try
            {
                // Same steps as the low limit, for the high-limit parameter.
                Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mLCLibManager.GetParameter(StandardRegisters.SuctionHighLimit);
                ParameterValue lePara = mDTM2DataSet.Read(parameter);
                int iTemp = mTankLimitsControl.HighLimitValue;
                mSuction.HighLimit = iTemp;
                lePara.SetValue(iTemp, true, false, false);
                lePara.Modified = true;
                Download(mDTM2DataSet, true);
            }
            catch (Exception ex)
            {
                mBo.Kernel.OnError("Invalid operation during read or write highlimit value of suction.\n", ex);
            }
        }

        /// <summary>
        /// Writes the edited nominal pressure text into the parameter, re-reads it and validates it
        /// with Check. If valid, it is marked modified and downloaded; if not, the previous display
        /// text is restored.
        /// </summary>
        private void PressureNominalChangedEventHandler()
        {
            string val = string.Empty;
            ParameterValue para = null;
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mLCLibManager.GetParameter(StandardRegisters.PressureNominal);

            // lets check
            para = mDTM2DataSet.Read(parameter);
            // The old display text is kept so a rejected value can be put back.
            val = para.DisplayValue;

            // Change the display value
            para.SetDisplayValue(mPressure.PressureNominal, false);

            // recheck we are sure.
            para = mDTM2DataSet.Read(parameter);
            string message = "";
            if (para.Check(ref message))
            {
                para.Modified = true;

                // Write to DTM2 memory
                this.Download(mDTM2DataSet, true);
            }
            else
                para.SetDisplayValue(val, false);
        }

        void PumpRightMouseDownEventHandler(object sender, MouseEventArgs e)
        {
            // Online, the right-clicked pump gets its mode menu, built on the first click.
            // Offline, the pump's menu is emptied and detached, so the next online click rebuilds
            // it.
            if (mBo.Kernel.State == Ixmetia.DTMKit.FDT.DTMState.Online)
            {
                for (int i = 0; i < mPumpControlList.Count; i++)
                {
                    if ((mPumpControlList[i] as Pump) == sender)
                    {
                        // Recorded on every online click, so a menu item always refers to the pump
                        // whose menu was opened.
                        mContextMenuAtPump = i;
                        if ((mPumpControlList[i] as Pump).PumpBody.ContextMenu == null)
                        {
                            // wird bei jedem erreichbaren Pump.RightMouseClickEvent des Pumpenbox-Control behandelt.

                            try
                            {
                                mPumpOperatingModeFunction = mLCLibManager.GetParameter(StandardRegisters.StartStopDrive);

                                // The menu is built only when the function is visible under the
                                // current access rights.
                                if (mPumpOperatingModeFunction.CheckVisibility(true, true, mAccessRights, true))
                                {
                                    // Menu entries come from the enum labels of the second input
                                    // of the function's first stage.
                                    Ixmetia.DTMKit.DeviceDescription.Parameter pumpModeValueParameter = (mPumpOperatingModeFunction.FunctionStages[0] as FunctionStage).FunctionInputParameters[1] as Ixmetia.DTMKit.DeviceDescription.Parameter;
                                    if (pumpModeValueParameter != null && pumpModeValueParameter.Enum != null)
                                    {
                                        foreach (Ixmetia.DTMKit.Localisation.Label item in pumpModeValueParameter.Enum.Values)
                                        {
                                            MenuItem menuItem = new MenuItem(item.Text.Value);
                                            menuItem.Click += MenuItemClicked;
                                            (mPumpContextMenuList[i] as ContextMenu).MenuItems.Add(menuItem);
                                        }

                                        (mPumpControlList[i] as Pump).PumpBody.ContextMenu = mPumpContextMenuList[i] as ContextMenu;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                mBo.Kernel.OnError("Invalid operation during read function 1-2-1 value.\n", ex);
                            }
                        }
                    }
                }
                return;
            }
            else
            {
                // Items are cleared on the shared ContextMenu in mPumpContextMenuList, so a later
                // rebuild starts from an empty menu.
                for (int i = 0; i < mPumpControlList.Count; i++)
                {
                    if ((mPumpControlList[i] as Pump) == sender)
                    {
                        if ((mPumpControlList[i] as Pump).PumpBody.ContextMenu != null)
                        {
                            (mPumpControlList[i] as Pump).PumpBody.ContextMenu.MenuItems.Clear();
                            (mPumpControlList[i] as Pump).PumpBody.ContextMenu = null;
                        }
                    }
                }
            }
        }

        private void MenuItemClicked(object sender, EventArgs e)
        {
            // The clicked item's text is used as the display value of the pump mode, then the
            // function runs.
            SetFunctionInputParameter(((sender as MenuItem).Text));
            ExecuteFunction();
        }

        /// <summary>
        /// Get the parameter from the List of LifeViewLib
        /// </summary>
        /// <param name="register">STANDARD_DTM_REGISTERS</param>
        /// <returns>Parameter class</returns>
        public Ixmetia.DTMKit.DeviceDescription.Parameter GetParameterObject(StandardRegisters register)
        {
            // Also stores the result in mParameter; returns null until InitParameterManager has
            // run.
            if (mLCLibManager != null)
            {
                mParameter = mLCLibManager.GetParameter(register);
                return mParameter;
            }
            return null;
        }

        /// <summary>
        /// Get the ArrayList of InputParameter of the Function Parameter
        /// </summary>
        /// <param name="func">Parameter (Function)</param>
        /// <returns>ArrayList (InputParameter)</returns>
        private ArrayList GetFunctionParameter(Ixmetia.DTMKit.DeviceDescription.Parameter func)
        {
            // Only the first function stage is read for input parameters.
            var fs = func.FunctionStages[0] as FunctionStage;
            if (fs == null)
            {
                mBo.Kernel.OnError("Function : " + func.Name + " doesn´t exist in ArrayList of 'FunctionStages'");
            }
            return fs.FunctionInputParameters;
        }

        /// <summary>
        /// Set the function input values
        /// </summary>
        private void SetFunctionInputParameter(string pumpModeValue)
        {
            // Fills the function inputs: the pump number is the menu's pump index plus one, e.g.
            // the third pump sends 3, and the mode is the clicked text.
            Ixmetia.DTMKit.DeviceDescription.Parameter pumpNumberValueParameter = mLCLibManager.GetParameter(StandardRegisters.PumpNumber);
            Ixmetia.DTMKit.DeviceDescription.Parameter pumpModeValueParameter = mLCLibManager.GetParameter(StandardRegisters.PumpMode);

            ArrayList functionInputParameter = GetFunctionParameter(mPumpOperatingModeFunction);
            ParameterValue parameterValue = null;
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter itemParameter in functionInputParameter)
            {
                parameterValue = mDTM2DataSet.Read(itemParameter);

                if (Object.Equals(itemParameter, pumpNumberValueParameter))
                {
                    parameterValue.SetValue(mContextMenuAtPump + 1);
                    parameterValue.Modified = true;
                }

                if (Object.Equals(itemParameter, pumpModeValueParameter))
                {
                    parameterValue.SetDisplayValue(pumpModeValue, false);
                    parameterValue.Modified = true;
                }
            }
        }

        /// <summary>
        /// Execute the function
        /// </summary>
        private void ExecuteFunction()
        {
            // Runs the last stage of the function under a fresh id, with the inputs set in the
            // data set.
            mOnlineManager.ExecuteFunction(Guid.NewGuid().ToString(), mPumpOperatingModeFunction, mPumpOperatingModeFunction.FunctionStages.Count - 1, mDTM2DataSet);
        }

        #region IApplet Members

        /// <summary>
        /// Set in InitApplet and used to resolve parameter descriptors.
        /// </summary>
        private DTMLib.DeviceTypes.DeviceContainer AssociatedDeviceContainer { get; set; }

        /// <summary>
        /// Resolves each descriptor to a parameter and drops any that resolve to null.
        /// </summary>
        private ArrayList GetUploadParameter(List<DeviceParameterDescriptor> deviceParametersDescription)
        {
            ArrayList requestParameters = new ArrayList();

            foreach (DeviceParameterDescriptor parameterDesription in deviceParametersDescription)
            {
                Ixmetia.DTMKit.DeviceDescription.Parameter parameter = GetParameter(parameterDesription);
                if (parameter != null)
                {
                    requestParameters.Add(parameter);
                }
            }
            return requestParameters;
        }

        private Ixmetia.DTMKit.DeviceDescription.Parameter GetParameter(DeviceParameterDescriptor parameterDescriptor)
        {
            return TabbedViewGroupApplet.GetParameter(mLCLibManager, AssociatedDeviceContainer, parameterDescriptor);
        }

        /// <exclude />
        public void InitApplet(DeviceControlsLib.Dtm3Gui.IDtmGuiManagerNew dtmGuiManager, ConfigurationDescriptor appletConfigDescription, DTMLib.DeviceTypes.DeviceContainer associatedDeviceContainer)
        {
            // The updater is stored even when the descriptor does not match, so
            // PrepareToReleaseDTM2 can still unregister.
            this.CyclicUpdater = dtmGuiManager.OnlineServices.CyclicUpdater;
            AssociatedDeviceContainer = associatedDeviceContainer;

            LifeViewAppletDescriptor appletDescription = appletConfigDescription as LifeViewAppletDescriptor;
            // Nothing is registered unless the descriptor is a live-view descriptor and an updater
            // exists.
            if (appletDescription != null && CyclicUpdater != null)
            {
                mUploadParameters = GetUploadParameter(appletDescription.DeviceParametersDescription);
                // The pump status is hooked to the end of each upload only when the upload
                // parameters are registered; high-level commands are registered in either case.
                // The cyclic updater takes data objects: each parameter's slot address is its data
                // object's internal id and its device index the device instance's address.
                var parameterManager = ((DTMLib.ParametersNew)dtmGuiManager.Bo.Kernel.Configuration.Parameters).ParameterManager;
                // First throws InvalidOperationException when no device instance has a parameter's
                // device address index.
                var deviceDataObjects = mUploadParameters.Cast<Ixmetia.DTMKit.DeviceDescription.Parameter>().Select(p => new DRASATOR.BusinessModel.DeviceDataObject(
                    parameterManager.GetDataObject(p.SlotAddress), parameterManager.DeviceInstances.First(d => d.DeviceAddress == p.DeviceAddressIndex))).ToList();
                if (CyclicUpdater.RegisterUploadDeviceDataObjects(deviceDataObjects, GetType()))
                {
                    CyclicUpdater.CyclicUploadFinished += mPumpStatus.UploadPumpStatusFinishedEvent;
                }
                //register Higher Level Commands
                mPumpStatus.RegisterHighLevelCommands(CyclicUpdater);

                //Start Upload, this triggers the Event UpdateRequestFinishedEvent in this IAppView instance
                CyclicUpdater.TryStartCyclicUpload();
            }
        }

        /// <exclude />
        public event Action<IApplet, DeviceParameterDescriptor> ParameterSelected;

        /// <exclude />
        protected virtual void OnParameterSelected(IApplet applet, DeviceParameterDescriptor deviceParameterDescriptor)
        {
            // Raises ParameterSelected only when a handler is attached.
            if (ParameterSelected != null)
            {
                ParameterSelected(applet, deviceParameterDescriptor);
            }
        }

        /// <exclude />
        public void SelectParameter(DeviceParameterDescriptor deviceParameterDescriptor)
        {
            // No tabs are here, so do nothing
        }


        #endregion

        /// <summary>
        /// Values read from the discharge-mode parameter; None is the starting value before any
        /// read.
        /// </summary>
        private enum DischargeMode
        {
            FixedSpeed = 1,
            OneJockey = 2,
            TwoJockey = 3,
            VFDChangOver = 4,
            VFDFixedOne = 5,
            VFDFixedAll = 6,
            None = -1,
        }
    }
}
