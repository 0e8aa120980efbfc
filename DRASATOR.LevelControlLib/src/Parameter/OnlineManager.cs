/*
 * Specialises the high-level online manager for the level control device. It supplies the concrete
 * XML message classes for connect, transaction and disconnect. It builds read requests for value
 * and string parameters and adds them to the request list. It runs device resets whose completion
 * handler waits, schedules parameter uploads and raises reset events. It also sends telemetry: a
 * device session is recorded on the transition to connected, all read parameters are reported
 * after an upload, and the parameters gathered for a request id are reported after a download.
 * Each queued telemetry call first waits for the most recently stored task to complete.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Tracking;
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.Tracking;
using DRASATOR.LevelControlLib.Xml;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Remoting;
using Ixmetia.DTMKit.XML;
using Ixmetia.ProtocolContract;
using ParameterValue = Ixmetia.DTMKit.DeviceDescription.ParameterValue;
using ParameterString = Ixmetia.DTMKit.DeviceDescription.ParameterString;

namespace DRASATOR.LevelControlLib.Parameter
{
  using Communication = DRASATOR.BusinessModel.Fdt.XML.Communication;

  #region Class OnlineManager

  public class OnlineManager : HighLevelOnlineManager
  {
    /// <summary>
    /// Set on the first successful Connect and cleared on Disconnect, so the connect telemetry goes
    /// out once per connection rather than on every successful Connect call.
    /// </summary>
    private bool mIsConnected;
    /// <summary>
    /// Task of the most recently started telemetry call; EnqueueAsyncFunc awaits it before starting
    /// the next one.
    /// </summary>
    private Task mActiveTask;
    /// <summary>
    /// Session id returned by the connect telemetry and passed to every later tracking call; it is
    /// Guid.Empty before that call returns and again after Disconnect.
    /// </summary>
    private Guid mDeviceSessionId;

    /// <summary>
    /// Modified parameters collected before a download, keyed by the download's request id;
    /// TrackChangedParameterAsync removes an entry once its changes have been reported.
    /// </summary>
    private readonly ConcurrentDictionary<string, IList<TrackingParameter>>
      mTrackingParameterByDownloadRequestId = new ConcurrentDictionary<string, IList<TrackingParameter>>();

    /// <summary>
    /// These factory overrides give the base class this library's XML message classes for connect,
    /// transactions and disconnect, each bound to the given XML manager.
    /// </summary>
    protected override DRASATORConnectRequest CreateConnectRequest(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      return new ConnectRequest(xmlManager);
    }

    protected override DRASATORConnectResponse CreateConnectResponse(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      return new ConnectResponse(xmlManager);
    }

    protected override Communication CreateTransactionResponse(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      return new TransactionResponse(xmlManager);
    }

    protected override Communication CreateTransactionRequest(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      return new TransactionRequest(xmlManager);
    }

    protected override DRASATORDisconnectRequest CreateDisconnectRequest(Ixmetia.DTMKit.XML.Manager manager)
    {
      return new DisconnectRequest(manager);
    }

    public override DRASATOR.DTMLib.Parameter.PumpStatus PumpStatus
    {
      get
      {
        // Achtung, setzt etwas früh schon das BO voraus
        return mPumpStatus ?? (mPumpStatus = new PumpStatus(mBO as DRASATOR.DTMLib.DTMBO));
      }
    }

    public OnlineManager(DTMBObase bo) : base(bo)
    {
      // The tracker is fetched once from the shared service and used for every telemetry call of
      // this instance.
      TelemetryTracker = TelemetryTrackerService.Instance.GetTelemetryTracker();
    }

    // Command for normal transaction
    private void SetupCommandFunction(int slaveAddress, DeviceFunction function, string description, int waitAfterSeconds)
    {
      // Removing the handler before adding it keeps it attached only once, even if the same
      // function object is set up again.
      if (function != null)
      {
        function.ExecutedEvent -= OnFunctionExecuted;
        function.ExecutedEvent += OnFunctionExecuted;
      }

      // The function's own code and frame become the XML request. It carries no data type and an
      // empty variable mapping, because a command carries no parameter value.
      function.XMLRequest = ReadRequest((byte)slaveAddress, function.FC, function.Frame,
        ParameterDataType.NoType, "", waitAfterSeconds);
    }

    /// <summary>
    /// Execute a job with the given function and description.
    /// </summary>
    /// <remarks>If IO is performed use StartJob instead.</remarks>
    public new Job Command(int slaveAddress, DeviceFunction function, string description)
    {
      // Delegates with a wait-after time of 0 seconds.
      return Command(slaveAddress, function, description, 0);
    }

    private Job Command(int slaveAddress, DeviceFunction function, string description, int waitAfterSeconds)
    {
      SetupCommandFunction(slaveAddress, function, description, waitAfterSeconds);
      return base.Command(function, description);
    }

    /// <summary>
    /// Same as the overload below, with the progress bar switched off.
    /// </summary>
    private Job Command(int slaveAddress, DeviceFunction function, string description, bool startIO,
      int waitAfterSeconds)
    {
      return Command(slaveAddress, function, description, startIO, false, waitAfterSeconds);
    }

    private Job Command(int slaveAddress, DeviceFunction function, string description, bool startIO,
      bool showProgressbar, int waitAfterSeconds)
    {
      // The XML request must be on the function before the base class receives it, because
      // base.Command gets only the function and description.
      SetupCommandFunction(slaveAddress, function, description, waitAfterSeconds);
      return base.Command(function, description, startIO, showProgressbar);
    }

    /// <summary>
    /// Detaches itself on the first execution, so it runs once per setup. It then joins the
    /// response values with ";" in order; for example, "1" and "2" give "1;2".
    /// </summary>
    private void OnFunctionExecuted(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
    {
      DeviceFunction command = function as DeviceFunction;
      if (command != null)
      {
        command.ExecutedEvent -= OnFunctionExecuted;

        string strResponseValues = "";
        if (command.ResponseValues != null && command.ResponseValues.Length > 0)
        {
          int index = 0;
          foreach (string value in command.ResponseValues)
          {
            if (index > 0)
            {
              strResponseValues += ";";
            }
            strResponseValues += value;
            index = index + 1;
          }
        }
      }
    }

    /// <summary>
    /// When called off the GUI thread, it re-posts itself to the thread of mHackGuiThreadControl
    /// and returns. Only the GUI-thread call detaches the handler, waits, schedules uploads and
    /// raises the reset-finished event.
    /// </summary>
    private void OnResetExecuted(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
    {
      try
      {
        if (mHackGuiThreadControl != null && mHackGuiThreadControl.InvokeRequired)
        {
          mHackGuiThreadControl.BeginInvoke(
            new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(OnResetExecuted), function);
        }
        else
        {
          // Detached here so it runs once per reset; ExecuteReset attaches it to each new reset
          // function.
          function.ExecutedEvent -= OnResetExecuted;

          // Waits for the configured reset time before anything is read, because the device may
          // not answer while it restarts. The dialog blocks until the time is up.
          WaitForm.ShowWaitAfterResetDialog(mBO.Kernel.Localization, mBO.Kernel.LanguageId,
            TimeSpan.FromSeconds((mBO as DTMBO).Settings.ParameterSettings.ResetAfterChangeVal));

          // The flag makes the two upload branches exclusive. A full upload already covers the
          // dependent parameters, so the list is used only when no full upload was asked for.
          var uploadNeeded = false;
          if (function.DoUploadOfAllParameters)
          {
            // Upload all parameters
            DoUploadAfterLastJobFinished(mManager.Views.AllParameters, function.DataSet);
            uploadNeeded = true;
          }

          if (!uploadNeeded && (function.UploadListOfDependentParams != null) &&
              (function.UploadListOfDependentParams.Count > 0))
          {
            // Only upload the maintainance parameters
            DoUploadAfterLastJobFinished(function.UploadListOfDependentParams, function.DataSet);
            uploadNeeded = true;
          }

          ((IBOInternal)mBO).RaiseResetFinishedEvent();
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Supplies this library's parameter Manager to the base class.
    /// </summary>
    protected override DRASATOR.DTMLib.Parameter.Manager CreateNewManager()
    {
      return new Manager(mBO);
    }

    /// <summary>
    /// Picks the request by the parameter's runtime class. Functions get no job, value and string
    /// parameters get their own read requests, and any other kind also returns null.
    /// </summary>
    protected override Job Upload(Ixmetia.DTMKit.DeviceDescription.Parameter _p, ParameterDataSet dataSet,
      bool showProgressBar, string requestId)
    {
      if (_p.IsFunction)
      {
        return null;
      }

      ValueParameter nc = _p as ValueParameter;
      if (nc != null)
      {
        return UploadValueParameter(nc, dataSet, showProgressBar, requestId);
      }
      else
      {
        ParameterString ns = _p as ParameterString;
        if (ns != null)
        {
          return UploadStringParameter(ns, dataSet, showProgressBar, requestId);
        }
      }

      return null;
    }

    private Job UploadValueParameter(ValueParameter _p, ParameterDataSet dataSet, bool showProgressBar,
      string requestId)
    {
      // The parameter's address index selects an entry in Kernel.Addresses whose UserId is used as
      // the slave address.
      byte slaveId = (byte)Kernel.Addresses[(int)_p.DeviceAddressIndex].UserId;

      string readRequest = ReadRequest(slaveId, FunctionCodes.GET_PARAMETER_USING_ID,
        _p.SlotAddress, _p.DeviceDataType, _p.MapToVariable, 0);

      // The parameter's value object from the data set and the caller's request id go into the
      // request list together with the read request.
      ParameterValue value = dataSet.Read(_p);
      return mRequests.Add(true, false, readRequest, value, _p.Name, showProgressBar, requestId);
    }

    private Job UploadStringParameter(ParameterString _p, ParameterDataSet dataSet, bool showProgressBar,
      string requestId)
    {
      FunctionCodes functionCode = FunctionCodes.STRING_PARAMETER;

      // String parameters are read with STRING_PARAMETER, unless the protocol marks them as
      // functions; then EXECUTE_FUNCTION is used.
      if (_p.ParameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Function)
      {
        functionCode = FunctionCodes.EXECUTE_FUNCTION;
      }

      string readRequest =
        ReadRequest((byte)Kernel.Addresses[(int)_p.DeviceAddressIndex].UserId, functionCode,
          _p.SlotAddress, _p.DeviceDataType, _p.MapToVariable, 0);

      ParameterValue value = dataSet.Read(_p);
      return mRequests.Add(true, false, readRequest, value, _p.Name, showProgressBar, requestId);
    }

    /// <summary>
    /// Builds the frame from the slot address and ";". For string reads "0;;" is appended, so slot
    /// 12 gives "12;0;;" for STRING_PARAMETER and "12;" for any other code.
    /// </summary>
    private string ReadRequest(byte _slv, FunctionCodes _fc, uint slotAddress, ParameterDataType dataType,
      string mapToVariable, int waitAfterSeconds)
    {
      string tmpFrame = slotAddress + ";";

      if (_fc == FunctionCodes.STRING_PARAMETER)
      {
        tmpFrame += "0;;";
      }

      return ReadRequest(_slv, _fc, tmpFrame, dataType, mapToVariable, waitAfterSeconds);
    }

    /// <summary>
    /// XmlRequest is one shared object whose fields are overwritten on each call. The fields are
    /// set and its XML text is taken inside the Protect scope, so the returned string holds this
    /// call's values.
    /// </summary>
    private string ReadRequest(byte _slv, FunctionCodes _fc, string frame, ParameterDataType dataType,
      string mapToVariable, int waitAfterSeconds)
    {
      using (mReadRequestProtector.Protect)
      {
        TransactionRequest readRequest = (TransactionRequest)XmlRequest;
        readRequest.CommunicationReference = CommunicationReference;
        readRequest.FunctionCode = (int)_fc;
        readRequest.SlaveAddress = _slv;
        readRequest.DataType = dataType;
        readRequest.MapToVariable = mapToVariable;
        readRequest.Data = frame;
        readRequest.WaitAfterSeconds = waitAfterSeconds;

        return XmlRequest.XML;
      }
    }

    /// <summary>
    /// Builds a RESET function that carries the data set and what must be uploaded afterwards. It
    /// starts the function as an IO job whose wait-after time is the configured reset time.
    /// RaiseResetExecutedEvent fires as soon as Command returns, while OnResetExecuted raises the
    /// finished event when the function has executed.
    /// </summary>
    public void ExecuteReset(bool doUploadOfAllParameters, ParameterDataSet dataSet, uint deviceAddressIndex,
      ArrayList uploadListOfAllDependentParams)
    {
      DeviceFunction func = new DeviceFunction(FunctionCodes.RESET, mBO.Kernel.XMLManager);
      func.DataSet = dataSet;
      func.DoUploadOfAllParameters = doUploadOfAllParameters;
      func.UploadListOfDependentParams = uploadListOfAllDependentParams;
      
      // Attached before Command so the handler is in place when the function executes.
      func.ExecutedEvent += OnResetExecuted;

      var tmpTimeout = (mBO as DTMBO).Settings.ParameterSettings.ResetAfterChangeVal;

      Command((byte)Kernel.Addresses[(int)deviceAddressIndex].UserId, func, "reset", true, tmpTimeout);
      ((IBOInternal)mBO).RaiseResetExecutedEvent();
    }
    #region special methods to support LegacyPump V1

    /// <summary>
    /// The same reset setting that ExecuteReset passes and the reset wait dialog uses.
    /// </summary>
    protected override int WaitAfterReset
    {
      get
      {
        return (mBO as DTMBO).Settings.ParameterSettings.ResetAfterChangeVal;
      }
    }

    /// <summary>
    /// Sets the FactoryReset function's value to "0"; other functions are left as they are.
    /// </summary>
    protected override void HackForFactoryResetErrorInXmlFile(Function functionCommand)
    {
      if (functionCommand.Func.InternalId == (int)Registers.FactoryReset)
      {
        functionCommand.Func.Value = "0";
      }
    }

    /// <summary>
    /// Reports every finished parameter upload as handled, with no further work here.
    /// </summary>
    protected override bool OnParamUploadFinished(Job job)
    {
      return true;
    }

    /// <summary>
    /// Telemetry for the changed parameters is queued only when the base download handling
    /// succeeded. The base result is returned unchanged.
    /// </summary>
    protected override bool OnDownloadFinished(string xmldoc, Job job)
    {
      var baseDownloadResult = base.OnDownloadFinished(xmldoc, job);
      if (baseDownloadResult)
        EnqueueAsyncFunc(() => TrackChangedParameterAsync(job.RequestId));
      return baseDownloadResult;
    }

    /// <summary>
    /// The factory is built now from the current manager and data set; building the parameter list
    /// is deferred into the queued telemetry call.
    /// </summary>
    protected override void TrackParameterAfterUpload(DRASATOR.DTMLib.Parameter.Manager manager, Command highLevelUploadCommand,
      ParameterDataSet dataSet)
    {
      var factory = new TrackingParameterFactory(manager, dataSet);
      EnqueueAsyncFunc(() =>
        TelemetryTracker.TrackReadAllParametersAsync(mDeviceSessionId, factory.GetAllParameters(highLevelUploadCommand)));
    }

    /// <summary>
    /// Returns null for every parameter, so no download job is created here.
    /// </summary>
    protected override Job Download(Ixmetia.DTMKit.DeviceDescription.Parameter _p, ParameterDataSet dataSet,
      string requestId)
    {
      return null;
    }

    #endregion

    /// <summary>
    /// Read from the settings on each access.
    /// </summary>
    protected override int WaitTimeBeforeReloadData
    {
      get
      {
        return (mBO as DTMBO).Settings.ParameterSettings.WaitBeforeReloadData;
      }
    }

    #region Connect, Disconnect

    /// <summary>
    /// Connect telemetry is queued only on the change to connected. Further successful Connect
    /// calls while already connected queue nothing.
    /// </summary>
    public override bool Connect()
    {
      var connected = base.Connect();

      if (connected && !mIsConnected)
      {
        mIsConnected = true;
        EnqueueAsyncFunc(TrackDeviceConnectedAsync);
      }

      return connected;
    }

    /// <summary>
    /// After a successful disconnect the session id is cleared. Tracking calls that run before the
    /// next connect telemetry completes send Guid.Empty.
    /// </summary>
    public override bool Disconnect()
    {
      var disconnected = base.Disconnect();

      if (disconnected)
      {
        mIsConnected = false;
        mDeviceSessionId = Guid.Empty;
      }

      return disconnected;
    }

    /// <summary>
    /// The session id is stored only after the await. Calls queued after this one still get it,
    /// because each waits for this task first.
    /// </summary>
    private async Task TrackDeviceConnectedAsync()
    {
      var deviceId = mBO.Kernel.GetDeviceId();
      mDeviceSessionId = await TelemetryTracker.TrackDeviceConnectedAsync(deviceId, GetSerialNumberDevice(),
        GetFirmwareVersionDevice());
    }

    #endregion

    #region Device serial number and firmware version

    /// <summary>
    /// Returns the serial number of the first device on the active channel that implements
    /// IDeviceHmi, or an empty string when none does.
    /// </summary>
    private string GetSerialNumberDevice()
    {
      TopologyManager topologyManager = new TopologyManager(mBO);
      IDevices3 tmpList = topologyManager.GetActiveChannelOfCommDtm();

      foreach (IDevice device in tmpList.Devices)
      {
        IDeviceHmi curHmi = device as IDeviceHmi;
        if (curHmi != null)
        {
          return curHmi.SerialNumber;
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// Asks the channel for the device at address 0xF7, but only when the channel reports an HMI. A
    /// null list, no HMI, a missing device or a null version all give an empty string.
    /// </summary>
    private string GetFirmwareVersionDevice()
    {
      TopologyManager topologyManager = new TopologyManager(mBO);
      IDevices3 tmpList = topologyManager.GetActiveChannelOfCommDtm();

      if (tmpList != null)
      {
        if (tmpList.HmiExists)
        {
          IDeviceHmi curHmi = tmpList.GetDevice(0xF7) as IDeviceHmi;
          if ((curHmi != null) && (curHmi.FirmwareVersion != null))
          {
            return curHmi.FirmwareVersion;
          }
        }
      }

      return string.Empty;
    }

    #endregion

    /// <summary>
    /// The function is started only after the previously stored task completes, and its task
    /// becomes the one the next call waits for. Exceptions from awaiting the previous task or from
    /// starting this one are logged, not thrown. As an async void method it returns to the caller
    /// at its first pending await.
    /// </summary>
    private async void EnqueueAsyncFunc(Func<Task> func)
    {
      try
      {
        await WaitForActiveTask();
        mActiveTask = func();
      }
      catch (Exception ex)
      {
        mBO.Kernel.ErrorLogger.Error("Data tracking request failed.", ex);
      }
    }

    private ITelemetryTracker TelemetryTracker { get; }

    /// <summary>
    /// Records a download's modified parameters under its request id before the download runs; a
    /// repeated request id replaces the earlier entry.
    /// </summary>
    protected override void GatherDownloadTrackingInformation(ParameterDataSet editDataSet,
      ArrayList validDownloadParameters, string requestId)
    {
      var trackingParameterFactory = new TrackingParameterFactory(mManager, editDataSet);
      mTrackingParameterByDownloadRequestId[requestId] =
        trackingParameterFactory.GetModifiedTrackingParameters(validDownloadParameters);
    }

    /// <summary>
    /// Returns at once when no task is stored or the stored one has completed.
    /// </summary>
    private async Task WaitForActiveTask()
    {
      if (mActiveTask != null && !mActiveTask.IsCompleted)
        await mActiveTask;
    }

    /// <summary>
    /// Reports each stored parameter in order, awaiting each call, then removes the entry. A
    /// request id with no entry sends nothing.
    /// </summary>
    private async Task TrackChangedParameterAsync(string requestId)
    {
      if (mTrackingParameterByDownloadRequestId.ContainsKey(requestId))
      {
        foreach (var trackingParameter in mTrackingParameterByDownloadRequestId[requestId])
          await TelemetryTracker.TrackParameterChangedAsync(mDeviceSessionId, trackingParameter);
        mTrackingParameterByDownloadRequestId.TryRemove(requestId, out _);
      }
    }
  }

  #endregion
}
