/*
 * Routes service-protocol request frames to ProtocolCommand objects looked up by function code,
 * adds retry handling and error-to-response conversion, and runs firmware download jobs over the
 * same path. Every send goes through TransmitJobToDevice, then the retry loop, then
 * OnTransmitJobToDevice, which executes the command and forwards its AfterIOExecuted events.
 * Serial settings are taken, in order of precedence, from settings handed over by a high-level
 * transport handler, from DTM settings loaded per device identification, and from configuration
 * defaults. The string-based IServiceProtocol entry points and the firmware helpers build request
 * frames and read back Reply and Error. Both constructors call Init, which casts the kernel and
 * hooks command logging.
 */
using System;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.Kernel;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.Firmware;
using log4net;
using Ixmetia.DTMKit.Drivers;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.Communication {
  /// <summary>
  /// IServiceProtocol is implemented explicitly, so the string-frame IO methods can be reached only
  /// through that interface.
  /// </summary>
  public abstract class IOTransportHandler : DRASATOR.DTMLib.Drivers.IOTransportHandler, IServiceProtocol {
    /// <summary>
    /// Looked up by function code in OnTransmitJobToDevice; Init forwards its Logging event to the
    /// IO result logger.
    /// </summary>
    protected CommandManager mCommandManager = new CommandManager();
    /// <summary>
    /// Null until LoadDtmSettings finds settings for the device, and null again after
    /// DeleteOldDtmSettings; while it is null, CurrentIOSettings and
    /// IsHighLevelProtocolRequiredForDtm fall back to defaults.
    /// </summary>
    private DtmSettingsNewDeviceType mDeviceDtmSettings;
    private IConfigurationManager mConfigurationManager;
    private KernelCommDtm mKernelCommDtm;

    public event AfterIOExecutedDelegate AfterIOExecuted;

    #region init Fields

    /// <summary>
    /// Used only to look up per-device-type firmware timings. A high-level handler may replace it,
    /// and a null replacement is swapped for a fresh loader.
    /// </summary>
    private IDeviceConfigLoaderCommDtm mDeviceConfigLoader = new DeviceConfigLoader();


    /// <summary>
    /// When set, it overrides every other source of serial settings in CurrentIOSettings.
    /// </summary>
    private DRASATOR.DTMLib.Configuration.SerialDriverSettings mIOSettingsFromHighLevelTransportHandler;

    #endregion Fields


    public IOTransportHandler(
      DRASATOR.DTMLib.Drivers.IIOJobManager ioJobManager,
      Ixmetia.DTMKit.Trace.KitLogger ioResultLogger,
      Ixmetia.DTMKit.Engine.Kernel kernel,
      DeviceDriverType driverType,
      string namedPipeName,
      string uniqueName)
      : base(ioJobManager, false, ioResultLogger, kernel, driverType, namedPipeName, uniqueName) {
      Init(kernel);
    }

    protected IOTransportHandler(
      DRASATOR.DTMLib.Drivers.IIOJobManager ioJobManager,
      Ixmetia.DTMKit.Trace.KitLogger ioResultLogger,
      Ixmetia.DTMKit.Engine.Kernel kernel,
      DRASATOR.DTMLib.Drivers.IDriver driver)
      : base(ioJobManager, false, ioResultLogger, kernel, driver) {
      Init(kernel);
    }

    /// <summary>
    /// The cast throws InvalidCastException if the kernel is not a KernelCommDtm, so both
    /// constructors fail for any other kernel type.
    /// </summary>
    private void Init(Ixmetia.DTMKit.Engine.Kernel kernel) {
      mKernelCommDtm = (KernelCommDtm)kernel;
      mConfigurationManager = mKernelCommDtm.ConfigurationManager;
      mCommandManager.Logging += CommandLoggingEventhandler;
    }



    #region loadDtmSettings

    /// <summary>
    /// Returns new-device-type settings when the device is registered as a new device type, even if
    /// it is also installed. A device that is only installed gets the regular settings, and a
    /// device that is neither gets null.
    /// </summary>
    public static DtmSettingsNewDeviceType LoadDtmSettings(
      IConfigurationManager configurationManager,
      int deviceID,
      string productID) {
      if (configurationManager.CheckIsDtmInstalled(deviceID, productID) ||
          configurationManager.CheckIsNewDeviceType(deviceID, productID)) {
        if (configurationManager.CheckIsNewDeviceType(deviceID, productID)) {
          return configurationManager.LoadDtmSettingsNewDeviceType(deviceID, productID);
        } else {
          return configurationManager.LoadDtmSettings(deviceID, productID);
        }
      } else {
        return null;
      }
    }


    /// <summary>
    /// Copies the firmware-updater flags from the kernel into each device table manager this
    /// handler creates.
    /// </summary>
    protected override void OnDeviceTableManagerCreated(DeviceTableManager deviceTableManager) {
      deviceTableManager.DeviceIDFromFirmwareUpdaterExe = mKernelCommDtm.DeviceIDFromFirmwareUpdaterExe;
      deviceTableManager.IsRunningInFirmwareUpdaterExe = mKernelCommDtm.IsRunningInFirmwareUpdaterExe;
      deviceTableManager.OverwriteBootloaderFromFirmwareUpdaterExe = mKernelCommDtm.OverwriteBootloaderFromFirmwareUpdaterExe;
    }
    #endregion loadDtmSettings


    /// <summary>
    /// The exception is passed to the logger only when one is given; the message text is the same
    /// in both cases.
    /// </summary>
    protected void LogSendError(string error, string tracemsg, Exception ex) {
      if (ex == null)
        IOResultLogger.Error(string.Format("Send failed. Error: {0} TraceMessage: {1}", error, tracemsg));
      else
        IOResultLogger.Error(string.Format("Send failed. Error: {0} TraceMessage: {1}", error, tracemsg), ex);
    }

    /// <summary>
    /// Order of precedence: a CRC override on the first sub-device, then the HMI entry of the
    /// device table, then CRC disabled. The first sub-device is only checked when generated-DTM
    /// settings are loaded, and the list must not be empty then.
    /// </summary>
    public CRCEnum GetCrcCalcMode() {
      if (mDeviceDtmSettings is DtmSettingsDtmGenerator generatedSettings) {
        DRASATOR.DTMLib.DeviceTypes.DRASATORSubDevice subDevice = generatedSettings.DRASATORDevice.SubDevices[0];

        if (subDevice.OverwriteCrcCalcMode) {
          return subDevice.CrcCalcMode;
        }
      }

      var deviceTable = TopTransporthandler.DeviceTable as DeviceTable;
      if (deviceTable != null) {
        var hmiEntry = deviceTable.HmiEntry;
        if (hmiEntry != null) {
          return hmiEntry.CRCCalcMode;
        }
      }
      return CRCEnum.CRC_None;
    }

    #region settings

    /// <summary>
    /// Intentionally left empty; serial settings are resolved by CurrentIOSettings rather than
    /// loaded per device id.
    /// </summary>
    protected override void LoadSerialDriverSettings(int deviceId) {
    }

    protected override void DeleteOldDtmSettings() {
      mDeviceDtmSettings = null;
    }

    /// <summary>
    /// Replaces the cached settings with the static loader's result, which is null for a device
    /// that is neither installed nor a new device type.
    /// </summary>
    protected override void LoadDtmSettings(DRASATOR.DTMLib.Communication.DeviceIdentificationInfo deviceIdentificationInfo) {
      mDeviceDtmSettings = LoadDtmSettings(mConfigurationManager, deviceIdentificationInfo.DeviceId,
        deviceIdentificationInfo.ProductId);
    }

    protected override bool IsHighLevelProtocolRequiredForDtm {
      get {
        if (mDeviceDtmSettings != null)
          return mDeviceDtmSettings.IsHighLevelProtocolRequired;
        return base.IsHighLevelProtocolRequiredForDtm;
      }
    }

    /// <summary>
    /// Precedence: settings handed over by UseIOSettingsFromHighLevelTransporthandler, then loaded
    /// DTM settings, then configuration defaults, then the base class value when there is no
    /// configuration manager.
    /// </summary>
    public override DRASATOR.DTMLib.Configuration.SerialDriverSettings CurrentIOSettings {
      get {
        if (mIOSettingsFromHighLevelTransportHandler != null) {
          return mIOSettingsFromHighLevelTransportHandler;
        }

        if (mDeviceDtmSettings == null) {
          if (mConfigurationManager != null) {
            return mConfigurationManager.SerialDriverDefaultSettings;
          } else {
            return base.CurrentIOSettings;
          }
        }
        return mDeviceDtmSettings.SerialDriverSettings;
      }
    }
    #endregion settings



    #region IO

    /// <summary>
    /// Uses the handler's ProtocolSettings property; both overloads end in the retry loop.
    /// </summary>
    public ProtocolResponseFrame TransmitJobToDevice(
      ProtocolRequestFrame protocolRequestFrame,
      RequestSettings requestSettings) {
      return TransmitJobToDevice(protocolRequestFrame, requestSettings, ProtocolSettings);
    }

    /// <summary>
    /// Turns failures into an error response instead of throwing, except IOResponseException, which
    /// propagates unchanged. Its catch clause comes before the general Exception clause, so the
    /// general handler never swallows it.
    /// </summary>
    public ProtocolResponseFrame TransmitJobToDevice(
      ProtocolRequestFrame protocolRequestFrame,
      RequestSettings requestSettings,
      ProtocolSettings protocolSettings) {
      try {
        return TransmitJobToDeviceRetryLoop(protocolRequestFrame, requestSettings, protocolSettings);
      } catch (ProtocolCommandException protocolCommandException) {

        const string add = "Error '{0}' in command with functioncode '{1}' occured.";
        string logmsg = "";

        // The inner exception's message is preferred when there is one, and that exception is also
        // passed to the logger.
        if (protocolCommandException.InnerException == null) {
          logmsg = string.Format(add, protocolCommandException.Message,
            protocolCommandException.ProtocolCommand.FunctionCodeServiceProtocol);
          IOResultLogger.Error(logmsg);
        } else {
          logmsg = string.Format(add, protocolCommandException.InnerException.Message,
            protocolCommandException.ProtocolCommand.FunctionCodeServiceProtocol);
          IOResultLogger.Error(logmsg, protocolCommandException.InnerException);
        }

        return CreateServiceProtocolErrorResponse(logmsg);

      } catch (IOResponseException) {
        throw;
      } catch (Exception exception) {
        IOResultLogger.Error(exception.Message, exception);
        return CreateServiceProtocolErrorResponse(exception.ToString());
      }
    }

    /// <summary>
    /// Resends the request until a stop condition holds: an unknown program exception, no response
    /// expected, retries used up for BUSY or empty replies, or any outcome other than a
    /// device-in-configuration-level NACK. Example with MaxNumberOfRetries 3: four BUSY replies in
    /// a row raise the counter to 4, which exceeds 3, so the request was sent four times and the
    /// last BUSY frame is returned.
    /// </summary>
    private ProtocolResponseFrame TransmitJobToDeviceRetryLoop(ProtocolRequestFrame protocolRequestFrame,
      RequestSettings requestSettings, ProtocolSettings protocolSettings) {

      ProtocolResponseFrame responseFrame = new ProtocolResponseFrame(true);

      TimeSpan timespan = TimeSpan.Zero;
      var startTime = DateTime.Now;
      var endTime = DateTime.Now;
      var waitForRetryCounter = 0;

      while (true) {
        bool hasBytesReceived;
        responseFrame = TransmitJobToDeviceOnce(protocolRequestFrame, requestSettings, protocolSettings, out hasBytesReceived);
        // When no response is expected there is nothing to judge, so a single send is final.
        if (responseFrame.IsUnknownProgrammExceptionOccurred || (requestSettings.ExpectResponse == false)) {
          break;
        }

        // BUSY and empty replies share one counter that is never reset, even when
        // configuration-level NACKs come in between.
        if ((responseFrame.NackErrorCode == NACKErrorCode.BUSY) || (responseFrame.Reply.Length == 0)) {
          waitForRetryCounter++;
          if (waitForRetryCounter > CurrentIOSettings.MaxNumberOfRetries) {
            break;
          }
        } else {
          // Any reply other than NACK_DevInCfgLvl, including success and other NACKs, ends the
          // loop.
          if (responseFrame.NackErrorCode != NACKErrorCode.NACK_DevInCfgLvl) {
            break;
          }

          // Configuration-level NACKs are retried by the time elapsed since the loop started, not
          // by count. For example, with MaxSecondsToWait 5, the loop stops at the first such reply
          // that arrives more than 5 seconds in.
          endTime = DateTime.Now;
          timespan = endTime.Subtract(startTime);
          if (!(timespan.TotalSeconds <= CurrentIOSettings.MaxSecondsToWait)) {
            break;
          }
        }
      }

      return responseFrame;
    }


    /// <summary>
    /// Makes a single attempt with no retry and no exception handling; hasBytesReceived copies the
    /// response's HasBytesReceived flag.
    /// </summary>
    public ProtocolResponseFrame TransmitJobToDeviceOnce(
      ProtocolRequestFrame protocolRequestFrame,
      RequestSettings requestSettings, ProtocolSettings protocolSettings, out bool hasBytesReceived) {
      var responseFrame = OnTransmitJobToDevice(protocolRequestFrame, requestSettings, protocolSettings);
      hasBytesReceived = responseFrame.HasBytesReceived;
      return responseFrame;
    }

    /// <summary>
    /// The message goes in Error and Data is set to an empty string; OnPWRemoteIO treats any
    /// non-empty Error as a communication failure.
    /// </summary>
    protected ProtocolResponseFrame CreateServiceProtocolErrorResponse(string errorMessage) {

      var response = new ProtocolResponseFrame {
        Error = errorMessage,
        Data = ""
      };
      return response;
    }

    /// <summary>
    /// Throws when no command exists for the function code, and TransmitJobToDevice turns that into
    /// an error response. The event handler is attached only while Execute runs and is removed in
    /// finally, even if Execute throws, so handlers do not pile up on a command object that is
    /// returned again.
    /// </summary>
    protected virtual ProtocolResponseFrame OnTransmitJobToDevice(
      ProtocolRequestFrame protocolRequestFrame,
      RequestSettings requestSettings, ProtocolSettings protocolSettings) {
      ProtocolCommand protocolCommand = mCommandManager.GetCommand(protocolRequestFrame.FunctionCode);
      if (protocolCommand == null)
        throw new Exception(
          string.Format("No protocol command for the function code '{0}' available.", protocolRequestFrame.FunctionCode.ToString()));
      protocolCommand.AfterIOExecuted += OnIOExecuted;
      try {
        return protocolCommand.Execute(protocolRequestFrame, requestSettings, protocolSettings);
      } finally {
        protocolCommand.AfterIOExecuted -= OnIOExecuted;
      }
    }

    /// <summary>
    /// Re-raises the command's event with this handler as the sender.
    /// </summary>
    private void OnIOExecuted(object sender, AfterIOExecutedEventArgs e) {
      if (AfterIOExecuted != null)
        AfterIOExecuted(this, e);
    }

    #endregion IO



    #region helper functions for async calls
    /// <summary>
    /// Sends with a response expected, CRC disabled, no data type and no mapped variable; the
    /// reply string is returned and the error text goes back by ref.
    /// </summary>
    protected string TransmitFdtJobToDevice(int address, int functionCode, string data, ref string error) {
      return TransmitFdtJobToDevice(address, functionCode, data, ParameterDataType.NoType, "", ref error);
    }

    /// <summary>
    /// The request carries no serial number, and CRC is disabled whatever GetCrcCalcMode would
    /// return.
    /// </summary>
    private string TransmitFdtJobToDevice(int address, int functionCode, string data,
      ParameterDataType parameterDataType,
      string mapToVariable,
      ref string error) {
      ProtocolRequestFrame request = new ProtocolRequestFrame(address, null, functionCode, data);
      RequestSettings settings =
        new RequestSettings(true, CRCEnum.CRC_None, mapToVariable, parameterDataType);
      ProtocolResponseFrame response = TransmitJobToDevice(request, settings);
      error = response.Error;
      return response.Reply;
    }

    /// <summary>
    /// Returns the field at index in a ';'-separated reply, or "" for null, empty or too-short
    /// input. Example: "12;34;56" with index 1 gives "34", and with index 3 gives "".
    /// </summary>
    protected string GetData(string response, int index) {
      if (response != null && response.Length > 0) {
        string[] values = response.Split(';');
        if (values.Length >= index + 1) {
          return values[index];
        }
      }
      return "";
    }


    /// <summary>
    /// The overload used by IServiceProtocol.IO without a flag; it always expects a response.
    /// </summary>
    private RemoteErrorCodes OnPWRemoteIO(string frame, out string response, out int nackErrorCodes) {
      return OnPWRemoteIO(frame, out response, out nackErrorCodes, true);
    }

    /// <summary>
    /// Any non-empty error text is reported as CommunicationFailed, whatever the cause; the raw NACK code
    /// is passed on as an int.
    /// </summary>
    protected virtual RemoteErrorCodes OnPWRemoteIO(string frame, out string response, out int nackErrorCodes,
      bool responseExpected) {
      ProtocolRequestFrame request = ParseRequestFrame(frame);
      // CRC is disabled for every string-frame request.
      CRCEnum crcCalcMode = CRCEnum.CRC_None;
      RequestSettings settings =
        new RequestSettings(responseExpected, crcCalcMode);

      ProtocolResponseFrame resp = TransmitJobToDevice(request, settings);

      response = resp.Reply;
      nackErrorCodes = (int)resp.NackErrorCode;

      if ((resp.Error != null) && (resp.Error.Length > 0)) {
        return RemoteErrorCodes.CommunicationFailed;
      }

      return RemoteErrorCodes.NoError;
    }

    /// <summary>
    /// A null or empty frame yields a default-constructed request with no fields set.
    /// </summary>
    private ProtocolRequestFrame ParseRequestFrame(string frame) {
      ProtocolRequestFrame request = new ProtocolRequestFrame();
      if (frame != null && frame.Length > 0) {
        string[] values = frame.Split(';');
        int address = -1;
        FunctionCodes fc = FunctionCodes.GET_PARAMETER_USING_ID;
        string data = "";
        request.Address = address;
        request.FunctionCode = (int)fc;
        request.Data = data;
      }
      return request;
    }

    #endregion helper functions for async calls



    #region Service Protocol

    /// <summary>
    /// Both explicit interface methods forward to OnPWRemoteIO; the one without a flag expects a
    /// response.
    /// </summary>
    RemoteErrorCodes IServiceProtocol.IO(string frame, out string response, out int nackErrorCodes) {
      return OnPWRemoteIO(frame, out response, out nackErrorCodes);
    }

    RemoteErrorCodes IServiceProtocol.IO(string frame, out string response, out int nackErrorCodes,
      bool responseExpected) {
      return OnPWRemoteIO(frame, out response, out nackErrorCodes, responseExpected);
    }

    #endregion Service Protocol


    #region Command Logging

    protected void CommandLoggingEventhandler(object sender, LoggingCommandEventArgs e) {
      LogIOResult(IOResultLogger, e);
    }

    /// <summary>
    /// Static, so any logger can be passed in. Entries with an exception go to Error, and all
    /// others go to Info.
    /// </summary>
    public static void LogIOResult(Ixmetia.DTMKit.Trace.KitLogger iologger, LoggingCommandEventArgs e) {
      if (e.Exception == null) {
        iologger.Info(e.LogMessage);
      } else {
        iologger.Error(e.LogMessage, e.Exception);
      }
    }

    #endregion Command Logging

    /// <summary>
    /// Passing null clears the override, so CurrentIOSettings falls back to DTM or default settings
    /// again.
    /// </summary>
    public void UseIOSettingsFromHighLevelTransporthandler(DRASATOR.DTMLib.Configuration.SerialDriverSettings ioSettingsFromHighLevelTransporthandler) {
      mIOSettingsFromHighLevelTransportHandler = ioSettingsFromHighLevelTransporthandler;
    }

    /// <summary>
    /// A null loader is replaced by a new DeviceConfigLoader, so the field is never null after this
    /// call.
    /// </summary>
    public void UseDeviceConfigLoaderFromHighLevelTransporthandler(IDeviceConfigLoaderCommDtm deviceConfigLoader) {
      mDeviceConfigLoader = deviceConfigLoader;
      if (mDeviceConfigLoader == null) {
        mDeviceConfigLoader = new DeviceConfigLoader();
      }
    }

    #region firmware download

    /// <summary>
    /// Handles only LevelControlLib firmware jobs and returns "done" for them; any other job type
    /// is ignored and gets an empty string. After the send, the driver is closed while the handler
    /// waits on a job that expects no response or reselects the transport handler, and then it is
    /// reopened. A polling job then waits for the device to answer again unless the send reported
    /// an error. A non-polling job sleeps for WaitAfter and may rebuild the device table.
    /// </summary>
    protected override string OnExecuteFirmwareJob(DRASATOR.DTMLib.Firmware.FirmwareJob job) {
      var fwJob = job as DRASATOR.LevelControlLib.Firmware.FirmwareJob;
      if (fwJob != null) {
        fwJob = TransmitFirmwareJobToDevice(fwJob);

        if (fwJob.NoReponse || fwJob.ReselectTransporthandler) {
          TopTransporthandler.CloseDriver();
          if (fwJob.NoReponse) {
            Wait(fwJob);
          }
          if (fwJob.ReselectTransporthandler) {
            // If reselection fails, any earlier error text is replaced by a ping-failure message.
            if (!mIOJobManager.SelectTransporthandler()) {
              if (string.IsNullOrEmpty(fwJob.Error)) {
                fwJob.Error = "Ping failed!";
              } else {
                fwJob.Error = "- Ping failed!";
              }
            }

          }
          TopTransporthandler.OpenDriver();
        }
        if (fwJob.Poll) {
          if (string.IsNullOrEmpty(fwJob.Error)) {
            WaitForDevice(fwJob);
          }
        } else {
          Wait(fwJob);
          if (fwJob.RebuildDevicetable) {
            // The result is checked afterwards; a missing table or no connected device is reported
            // through the kernel's localized error rather than thrown.
            TopTransporthandler.BuildDeviceTable(true);
            if (TopTransporthandler.DeviceTable == null || !TopTransporthandler.DeviceTable.DeviceConnected) {
              mKernel.OnError(mKernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_BUILD_DEVICTABLE_AFTER_FIRMWARE"));
            }
          }
        }

        return "done";
      }
      return string.Empty;
    }

    /// <summary>
    /// CRC follows GetCrcCalcMode only when the job asks for it. The response is copied back into
    /// the same job object, and an empty error becomes null.
    /// </summary>
    private DRASATOR.LevelControlLib.Firmware.FirmwareJob TransmitFirmwareJobToDevice(DRASATOR.LevelControlLib.Firmware.FirmwareJob fwJob) {

      CRCEnum crcCalcMode = CRCEnum.CRC_None;

      if (fwJob.withCRC) {
        crcCalcMode = GetCrcCalcMode();
      }

      ProtocolRequestFrame request = new ProtocolRequestFrame(
        fwJob.Address,
        fwJob.SerialNumber,
        (int)fwJob.FunctionCode,
        fwJob.Data,
        fwJob.ToDevice,
        fwJob.DownloadFileSize,
        fwJob.FWType
        );

      // A response is expected unless the job is marked NoReponse; the upload byte count and the
      // last-download flag travel in the request settings.
      RequestSettings settings = new RequestSettings(!fwJob.NoReponse, crcCalcMode, fwJob.NumberOfBytesUploadData, fwJob.IsLastDownloadJob);

      ProtocolResponseFrame resp = TransmitJobToDevice(request, settings);

      fwJob.FromDevice = resp.UploadData;
      fwJob.Reply = resp.Reply;
      fwJob.Error = string.IsNullOrEmpty(resp.Error) ? null : resp.Error;

      return fwJob;
    }

    private void Wait(DRASATOR.LevelControlLib.Firmware.FirmwareJob fwJob) {
      System.Threading.Thread.Sleep(fwJob.WaitAfter);
    }

    /// <summary>
    /// Polls repeatedly until the device acknowledges or the per-device wait time runs out.
    /// Example: with a wait time of 30 seconds, failed polls keep repeating, and the loop ends at
    /// the first check after more than 30 seconds have passed. When a rebuild is requested, the
    /// first successful poll decides: a connected device table ends the loop, and otherwise the
    /// error is reported and the method returns.
    /// </summary>
    private void WaitForDevice(DRASATOR.LevelControlLib.Firmware.FirmwareJob fwJob) {

      DateTime startTime = DateTime.Now;
      do {
        IOResultLogger.Info("OnWorkerThread-POLL");

        if (PollDevice(fwJob.Address, fwJob.SerialNumber, fwJob.withCRC)) {
          if (fwJob.RebuildDevicetable) {
            TopTransporthandler.BuildDeviceTable(false);

            if (TopTransporthandler.DeviceTable != null && TopTransporthandler.DeviceTable.DeviceConnected == true) {
              break;
            }
            mKernel.OnError(mKernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_BUILD_DEVICTABLE_AFTER_FIRMWARE"));
            return;
          } else {
            break;
          }
        } else {
          IOResultLogger.Error("Poll failed after firmware download, received timeout");
        }

        var endTime = DateTime.Now;
        var timespan = endTime.Subtract(startTime);
        // Looked up again on every pass rather than once before the loop.
        int waitTime = GetWaitSecondsAfterPollACKFWUpdate(fwJob.Address);
        if (timespan.TotalMilliseconds > TimeSpan.FromSeconds(waitTime).TotalMilliseconds) {
          break;
        }
      } while (true);
    }

    /// <summary>
    /// Prefers the firmware timings for the device type at this address in the handler's own device
    /// table, when that entry is an HMI entry and timings exist; otherwise it uses the IO settings
    /// value.
    /// </summary>
    private int GetWaitSecondsAfterPollACKFWUpdate(int address)
    {
      DeviceTable deviceTable = DeviceTable as DeviceTable;
      if (deviceTable != null) {
        var deviceTableEntry = deviceTable.GetDeviceTableEntryByCanId(address);
        DeviceTableEntryHmi deviceTableEntryHmi = deviceTableEntry as DeviceTableEntryHmi;
        if (deviceTableEntryHmi != null) {
          FirmwareTimings firmwareTimings = mDeviceConfigLoader.LoadFirmwareTimings(deviceTableEntryHmi.DeviceTypeCode);
          if (firmwareTimings != null) {
            return firmwareTimings.WaitSecondsAfterPollACKFWUpdate;
          }
        }
      }

      return CurrentIOSettings.WaitSecondsAfterPollACKFWUpdate;
    }

    /// <summary>
    /// The device counts as reachable when no error text comes back or the device acknowledges. An
    /// error response from TransmitJobToDevice has a non-null Error, so it gives false unless the
    /// frame is also an acknowledge.
    /// </summary>
    private bool PollDevice(int address, SerialNumber serialNumber, bool withCRC) {
      var crcCalcMode = CRCEnum.CRC_None;

      ProtocolRequestFrame request = new ProtocolRequestFrame(address, serialNumber, (int)FunctionCodes.POLL, "");
      RequestSettings settings = new RequestSettings(true, crcCalcMode);

      ProtocolResponseFrame resp = TransmitJobToDevice(request, settings);

      return resp.Error == null || resp.IsAcknowledge ? true : false;
    }
    #endregion

  }
}
