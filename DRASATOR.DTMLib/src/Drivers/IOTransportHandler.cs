namespace DRASATOR.DTMLib.Drivers
{
    using System;
    using System.Collections;
    using Configuration;
    using Engine;

    using DRASATOR.BusinessModel.Firmware;
    using DRASATOR.DTMLib.Communication;
    using DRASATOR.DTMLib.DeviceTypes;
    using Ixmetia.DTMKit;
    using Ixmetia.Common.Localization;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.DTMKit.Trace;
    using Ixmetia.IDTMKitRemote.Kernel;
    using Firmware;
    using Ixmetia.DTMKit.Drivers.RS232;
    using DRASATOR.IDTMLib.DeviceInformation;
    using System.Threading;
    using Ixmetia.DTMKit.Drivers;

    /// <summary>
    /// The IO transport handler class.
    /// </summary>
    public abstract class IOTransportHandler
    {
        #region Public Fields

        /// <summary>
        /// Index of <see cref="GlobalParameters.TransportHandlerSerial"/> parameter
        /// that indicates auto search for device. 
        /// </summary>
        public const int TRANSPORT_HANDLER_AUTO_INDEX = 0;

        /// <summary>
        /// The receive request timeout.
        /// </summary>
        public const int RS232_TIMEOUT_BETWEEN_RETRIES_FOR_PING = 100;

        /// <summary>
        /// The default rs 232 rcv timeout.
        /// </summary>
        public const int RS232_MAX_TIMEOUT_OF_ALL_RETRIES_FOR_PING = 200;

        /// <summary>
        /// The max number of retries
        /// </summary>
        public const int MAX_NUMBER_OF_RETRIES = -1;

        /// <summary>
        /// The max count of unacknowledged requests
        /// </summary>
        public const int MAX_NUMBER_OF_UNACKNOWLEDGED_REQUESTS = -1;

        #endregion Public Fields

        #region Protected Fields

        /// <summary>
        /// <see cref="IDriver"/>
        /// </summary>
        protected IDriver mDriver;

        protected KitLogger IOResultLogger;

        /// <summary>
        /// <see cref="IIOJobManager"/>
        /// </summary>
        protected IIOJobManager mIOJobManager;

        /// <summary>
        /// <see cref="DRASATOR.DTMLib.Engine.Kernel"/>
        /// </summary>
        protected Engine.Kernel mKernel;

        /// <summary>
        /// <see cref="IParameters"/>
        /// </summary>
        protected IParameters mParameterManager;

        /// <summary>
        /// <see cref="DeviceTableManager"/>
        /// </summary>
        protected DeviceTableManager mDeviceTableManager;

        /// <summary>
        /// <see cref="DeviceIdentificationInfo"/>
        /// </summary>
        protected DeviceIdentificationInfo mDeviceIdentificationInfo;

        /// <summary>
        /// <see cref="DeviceTableBase"/>
        /// </summary>
        private Communication.DeviceTableBase mDeviceTable;

        /// <summary>
        /// transporthandler name.
        /// </summary>
        protected string mUniqueName;

        #endregion

        #region Private Fields
            
        /// <summary>
        /// Reference to the transporthandler parameter inside kernel parameter list.
        /// </summary>
        private Parameter mTransportHandlerParameter;

        private KitLogger mErrorLogger;

        private DeviceDriverType mDriverType;
        private string mNamedPipeName;
        #endregion

        #region Constructor

        public abstract string ProtocolName { get; }
        public abstract DeviceProtocolType ProtocolType { get; }



        protected abstract DeviceTableManager OnCreateDeviceTableManager();
        protected abstract string OnExecuteFirmwareJob(FirmwareJob fwJob);

        /// <summary>
        /// Initializes a new instance of the <see cref="IOTransportHandler" /> class.
        /// </summary>
        /// <param name="ioJobManager">
        /// Manager that is dealing with io jobs.
        /// </param>
        /// <param name="hasHighLevelProtocol">
        /// Indicates whether there are any high level protocol above or not.
        /// </param>
        /// <param name="ioResultLogger">
        /// Logger that is used to log all IO results.
        /// </param>
        /// <param name="kernel">
        /// <see cref="IKernel"/>.
        /// </param>
        /// <param name="driverType">
        /// <see cref="DeviceDriverType"/>.
        /// </param>
        /// <param name="namedPipeName">
        /// For RS232 drivertype, you can pass null.
        /// For NamedPipe drivertype, you need to pass a valid named pipe.
        /// </param>
        /// <param name="uniqueName">
        ///  uniqueName.
        /// </param>
        protected IOTransportHandler(IIOJobManager ioJobManager, bool hasHighLevelProtocol, KitLogger ioResultLogger, Ixmetia.DTMKit.Engine.Kernel kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName): 
            this(ioJobManager, hasHighLevelProtocol, ioResultLogger, kernel, null)
        {
            // Runs before the fields below are assigned, so a driver factory override sees
            // DriverType and NamedPipeName unset; it does see mKernel and IOResultLogger, which
            // the chained constructor has already filled.
            this.InstantiateDriver(driverType, namedPipeName);

            this.mUniqueName    = uniqueName;
            this.mDriverType    = driverType;
            this.mNamedPipeName = namedPipeName;
            // Null when no parameter manager exists or parameter 3 is not a Parameter; in that
            // case this handler is simply not listed in the selection enumeration.
            mTransportHandlerParameter = TransportHandlerParameter();
            if (mTransportHandlerParameter != null)
            {
                AddHandlerToTransportHandlerParamEnumeration();
            }
        }
        private bool mDoOpenCloseDriverDuringPing = true;
        private bool mIsComportNeeded=  true;
        /// <summary>
        /// Initializes a new instance of the <see cref="IOTransportHandler" /> class.
        /// </summary>
        /// <param name="ioJobManager">
        /// Manager that is dealing with io jobs.
        /// </param>
        /// <param name="hasHighLevelProtocol">
        /// Indicates whether there are any high level protocol above or not.
        /// </param>
        /// <param name="ioResultLogger">
        /// Logger that is used to log all IO results.
        /// </param>
        /// <param name="kernel">
        /// <see cref="IKernel"/>.
        /// </param>
        /// <param name="driver"></param>
        protected IOTransportHandler(
           IIOJobManager ioJobManager,
           bool hasHighLevelProtocol,
           KitLogger ioResultLogger,
           Ixmetia.DTMKit.Engine.Kernel kernel,
          IDriver driver)
        {
            // The cast yields null for any kernel that is not the DRASATOR kernel, and the next
            // line then throws, so only that kernel type is accepted here.
            this.mKernel    = kernel as DRASATOR.DTMLib.Engine.Kernel;
            var par         = this.mKernel.Parameters as Parameters;
            this.mIOJobManager = ioJobManager;

            // It can be null!
            this.mParameterManager = par.Manager;

            // We use here a special logger. This logger will trace all Rx and Tx bytes into a stand alone file.
             IOResultLogger = ioResultLogger;

            // Null when reached from the driver-type constructor; InstantiateDriver then sets the
            // driver, except for OPC, EASYKIT or a failed setup, where it stays null.
            this.mDriver = driver;

            this.HasHighLevelProtocol = hasHighLevelProtocol;

            // The error logger is looked up once per instance and kept for its lifetime.
            this.mErrorLogger = this.mKernel.GetLogger(Ixmetia.DTMKit.Engine.Kernel.ErrorLoggerName);
        }
        #endregion Constructor

        #region IO Transport handler Events                                
        /// <summary>
        /// Occurs when the driver is finished Rx and read all response buffer.
        /// </summary>
        public event BeforeExecutingIORequestDelegate BeforeExecutingIORequestEvent;
        #endregion
                
        #region Public Properties

        /// <summary>
        /// Defaults to true; only a derived handler can switch it off.
        /// </summary>
        public bool IsComportNeeded
        {
            get { return mIsComportNeeded; }
            protected set { mIsComportNeeded = value; }
        }

        /// <summary>
        /// Gets the name of this instance - this is the name of the transport handler.
        /// </summary>
        public string Name
        {
            get
            {
                return this.GetType().FullName;
            }
        }
        /// <summary>
        /// Gets or sets the unique name of the transporthandler instance.
        /// This name is used by the TransportHandlerEnumeration to select the
        /// corresponding transport handler, that is currently in use.
        /// The name is used by the driver to setup the port parameters.
        /// </summary>
        public string UniqueName
        {
            get { return this.mUniqueName; }
        }

        /// <summary>
        /// Gets the name of the IO driver.
        /// </summary>
        public string DriverName
        {
            get
            {
                if (mDriver == null)
                {
                    return "null";
                }
                return mDriver.GetType().Name;
            }
        }

        public DeviceDriverType DriverType
        {
            get { return mDriverType; }
            protected set { mDriverType = value; }
        }

        public string NamedPipeName
        {
            get 
            {
                // Returns an empty string, not the stored name, for every driver type other than
                // NAMEDPIPE.
                if (DriverType != DeviceDriverType.NAMEDPIPE)
                    return "";
                return mNamedPipeName; 
            }
            protected set 
            {
                mNamedPipeName = value; 
            }
        }
        public IDriver Driver { get { return this.mDriver; } }

        public string Configurations
        {
            get
            {
                return
                  "\nTransportHandler: " + UniqueName +
                  ", " + DriverType.ToString() +
                  ", " + ProtocolType.ToString() ;
            }
        }
        /// <summary>
        /// Get the top level transporthandler.
        /// </summary>
        public IOTransportHandler TopTransporthandler
        {
            get
            {
                // With no higher-level handler set, this handler is its own top.
                if (mHighLevelTransporthandler == null)
                {
                    return this;
                }
                return mHighLevelTransporthandler;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called after the device table manager has been created.
        /// </summary>
        /// <param name="deviceTableManager">
        /// The device table manager.
        /// </param>
        protected virtual void OnDeviceTableManagerCreated(DeviceTableManager deviceTableManager)
        {
        }

        /// <summary>
        /// Creates the device table manager.
        /// </summary>
        /// <returns>
        /// Device table manager.
        /// </returns>
        protected DeviceTableManager CreateDeviceTableManager()
        {
            // The subclass creates the manager, gets its post-creation hook, and only then is the
            // settings event subscribed. A null manager throws on that subscription.
            var deviceTableManager = this.OnCreateDeviceTableManager();

            this.OnDeviceTableManagerCreated(deviceTableManager);

            // A new manager is created on every Ping, so each subscription is tied to that one
            // manager instance.
            deviceTableManager.SerialDriverSettingsAvailableEvent += new DeviceTableManager.SerialDriverSettingsAvailableEventHandler(OnSerialDriverSettingsAvailable);

            return deviceTableManager;
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets a default IO settings
        /// This is later loaded from serial XML Driversettings
        /// </summary>
        public virtual SerialDriverSettings CurrentIOSettings
        {
            get
            {
                // A fresh settings object on every read: changing a property on the returned value
                // has no effect on later reads. Only the two ping timings are set here; the
                // remaining settings keep the class defaults.
                SerialDriverSettings settings = new SerialDriverSettings()
                {
                    // This is the default behaviour for PING.
                    RS232MaxTimeoutOfAllRetries = RS232_MAX_TIMEOUT_OF_ALL_RETRIES_FOR_PING,

                    // This is the default behaviour for PING.
                    RS232TimeoutBetweenRetries = RS232_TIMEOUT_BETWEEN_RETRIES_FOR_PING,
                };
                return settings;
            }
        }

        public ProtocolSettings ProtocolSettings
        {
            get
            {
                // CurrentIOSettings is rebuilt four times here; an override that loads from a file
                // therefore runs its loader once per argument.
                var protocolSettings = new ProtocolSettings(
                    CurrentIOSettings.RS232TimeoutBetweenRetries,
                    CurrentIOSettings.RS232MaxTimeoutOfAllRetries,
                    CurrentIOSettings.MaxNumberOfRetries,
                    CurrentIOSettings.MaxNumberOfUnacknowledgedRequests);

                // Protocol handling is off unless a subclass overrides GetProtocolTimings.
                protocolSettings.SetProtocolTimings(GetProtocolTimings());

                return protocolSettings;
            }
        }

        protected virtual ProtocolTimings GetProtocolTimings()
        {
            return new ProtocolTimings() { ProtocolHandlingActivated = false };
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Cleanups the com port.
        /// </summary>
        /// <param name="driver">
        /// The <see cref="IDriverTransaction"/> driver instance.
        /// </param>
        /// <param name="rs232TimeoutBetweenRetries">The receive request timeout in milliseconds.</param>
        /// <param name="rs232MaxTimeoutOfAllRetries">The default rs 232 rcv timeout in milliseconds.</param>
        protected void CleanUpComPort(IDriverTransaction driver, int rs232TimeoutBetweenRetries, int rs232MaxTimeoutOfAllRetries)
        {
            // Drains stale bytes in blocks of 5. The loop stops at the first short read, meaning
            // the port is empty, or once more than 1000 bytes have been drained. Example: 200 full
            // reads give 1000, one more is allowed, so at most 1005 bytes are read.
            var cleanUpSize = 5;
            var readBuffer = new byte[cleanUpSize];

            var sumBytesRead = 0;
            var bytesRead = cleanUpSize;

            while (bytesRead == cleanUpSize && sumBytesRead <= 1000)
            {
                // A fresh buffer each pass, so the log line shows only this read's bytes.
                readBuffer = new byte[cleanUpSize];
                bytesRead = driver.Receive(
                    readBuffer, 
                    rs232TimeoutBetweenRetries, 
                    rs232MaxTimeoutOfAllRetries);

                sumBytesRead += bytesRead;

                // Trace received bytes.
                var bytesReceived = Ixmetia.DTMKit.Drivers.RS232.SerialDriver.GetByteArrayLogString(   
                    readBuffer,
                    bytesRead);

                this.IOResultLogger.Info(string.Format("[{0}] clean com port, bytes received: {1}",
                    this.ProtocolName,
                    bytesReceived));
            }
        }

        public bool OpenDriver()
        {
            bool result = false;
            try
            {
                // Returns false when no driver exists instead of throwing; exceptions from Open
                // are logged and also turned into false.
                if (mDriver != null)
                {
                    result = mDriver.Open();
                }
            }
            catch (Exception ex)
            {
                IOResultLogger.Error(string.Format("Message: {0}",ex.Message),ex);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Closes the driver.
        /// </summary>
        /// <returns>
        /// False - otherwise
        /// True - if closed.
        /// </returns>
        public bool CloseDriver()
        {
            try
            {
                if (mDriver != null)
                {
                    mDriver.Close();
                }
                // Also returns true when no driver exists.
                return true;
            }
            catch (Exception ex)
            {
                IOResultLogger.Error("Error on trying to close driver!", ex);
                return false;
            }
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Instantiates the driver.
        /// </summary>
        /// <param name="driverType"><see cref="DeviceDriverType"/></param>
        /// <param name="namedPipeName">
        /// For RS232 drivertype, you can pass null.
        /// For NamedPipe drivertype, you need to pass a valid named pipe.
        /// </param>
        private void InstantiateDriver(DeviceDriverType driverType, string namedPipeName)
        {
            bool isErrorOccured = false;
            switch (driverType)
            {
                case DeviceDriverType.NAMEDPIPE:
                    // A null or empty pipe name leaves mDriver null and only logs an error; the
                    // constructor does not throw.
                    if (namedPipeName != null && namedPipeName.Length > 0)
                    {
                        mDriver = new NamedPipeDriver(namedPipeName);
                    }
                    else
                    {
                        isErrorOccured = true;
                    }
                    break;
                case DeviceDriverType.RS232:
                    mDriver = OnCreateRS232Driver();
                    break;
                // OPC and EASYKIT get no driver here and no error logged; mDriver stays as the
                // chained constructor left it.
                case DeviceDriverType.OPC:
                    break;
                case DeviceDriverType.EASYKIT:
                    break;
                default:
                    isErrorOccured = true;
                    break;
            }
            if (isErrorOccured)
            { 
                string txt = "Error: No communication driver defined or wrong settings in CommDTMConfig.xml!";
                // Uses the kernel's error logger; mKernel is already set, because the chained
                // constructor runs before this method.
                mKernel.ErrorLogger.Error(txt);
            }
            // Only drivers exposing the pre-request event get the hook; for other drivers no
            // request event is raised and no delay between requests is applied.
            if (mDriver is IDriverTransaction2)
            {
                (mDriver as IDriverTransaction2).BeforeExecutingIOReqeust += new BeforeExecutingIORequestDelegate(BeforeExecutingIOReqeustHandler);
            }
        }

        private void BeforeExecutingIOReqeustHandler(object sender, BeforeExecutingIORequestEventArgs e)
        {
            // Subscribers are notified first, then the minimum delay, if any, is applied before
            // the request goes out.
            if (BeforeExecutingIORequestEvent != null)
            {
                    BeforeExecutingIORequestEvent(this, e);
            }
            if (CurrentIOSettings.MinDelayBetweenRequests > 0)
            {
                WaitBetweenRequests();
            }
        }

        protected virtual void WaitBetweenRequests()
        {
            IOResultLogger.Info(string.Format(
                "Waiting {0} ms between last response and next request (see minDelayBetweenRequests in CommDTMConfig.xml)",
                CurrentIOSettings.MinDelayBetweenRequests
                ));
            // Blocks the calling IO thread for the whole configured delay.
            System.Threading.Thread.Sleep(
                System.Convert.ToInt32(
                CurrentIOSettings.MinDelayBetweenRequests));
        }
        /// <summary>
        /// Called when creating RS232 driver
        /// </summary>
        protected virtual IDriver OnCreateRS232Driver()
        {
            log4net.ILog ioLogger = null;
            if (IOResultLogger != null)
            {
                ioLogger = IOResultLogger.Log4NetLogger;
            }
            // The driver gets the log4net logger behind the IO result logger, so driver traces
            // land in the same Rx/Tx log; with no IO logger it gets null.
            return new DRASATORDriver(mKernel, ioLogger);
        }

        public virtual ArrayList CreateParameters()
        {
            return new ArrayList();
        }
        public virtual string GetParameterGroupName()
        {
            return string.Empty;
        }
        public bool Ping(ref PingInformation pingInformation)
        {
            // The device table manager is replaced on every Ping, even when this handler ends up
            // not pinging. BuildDeviceTable and CheckDeviceIsAlive rely on a Ping having run
            // first.
            this.mDeviceTableManager = this.CreateDeviceTableManager();

            try
            {
                if (IsTransporthandlerToPing(pingInformation))
                {
                    // With open/close per ping turned off, the driver is assumed to be open
                    // already and is used as it is.
                    if (DoOpenCloseDriverDuringPing == false ||
                      (DoOpenCloseDriverDuringPing == true && OpenDriver()))
                    {
                        // Ping always uses the fixed short timings (100 ms between retries, 200 ms
                        // in total), not the device's loaded settings, and a retry and
                        // unacknowledged-request limit of -1.
                        var protocolSettings = new ProtocolSettings(
                          RS232_TIMEOUT_BETWEEN_RETRIES_FOR_PING,
                          RS232_MAX_TIMEOUT_OF_ALL_RETRIES_FOR_PING,
                          MAX_NUMBER_OF_RETRIES,
                          MAX_NUMBER_OF_UNACKNOWLEDGED_REQUESTS);

                        mDeviceIdentificationInfo = mDeviceTableManager.CheckDeviceIdentification(protocolSettings, ref pingInformation);
                        // Old settings are discarded before the identification result is checked,
                        // so an unidentified device leaves no settings from a previous device.
                        DeleteOldDtmSettings();
                        if (mDeviceTableManager.IsDeviceIdentified(mDeviceIdentificationInfo))
                        {
                            // DTM settings are loaded before serial settings; serial settings are
                            // keyed by the identified device id.
                            LoadDtmSettings(mDeviceIdentificationInfo);
                            LoadSerialDriverSettings(mDeviceIdentificationInfo.DeviceId);
                        }
                        
                        OnBeforePingFinished(protocolSettings, ref pingInformation);
                        return OnPing(mDeviceIdentificationInfo, ref pingInformation);
                    }

                    var msg = string.Format(
                        "Ping could not be executed for transporthandler '{0}' and its driver '{1}'. Reason: Could not open the driver.",
                        this.Name, this.DriverName);

                    IOResultLogger.Info(msg);
                }
            }
            catch (Exception ex)
            {
                // log the exception in trace file.
                IOResultLogger.Error(ex.Message, ex);
                // write the error into message window.
                this.mKernel.OnError(ex.Message);
            }
            finally
            {
                // The driver is closed even after a successful ping, when open/close per ping is
                // on; later IO must open it again.
                if (DoOpenCloseDriverDuringPing)
                {
                    CloseDriver();
                }
            }
            return false;
        }
        /// <summary>
        /// Called after the ping settings are stored.
        /// </summary>
        protected virtual void OnDtmSettingsLoaded()
        {
        }

        /// <summary>
        /// If there was an identification device succeeded
        /// the device and protocol settings are stored in XML
        /// files. Called when the Transporthandler is setting
        /// up for communication 
        /// </summary>
        /// <param name="devicetablemanager"></param>
        /// <param name="deviceId"></param>
        protected virtual void OnSerialDriverSettingsAvailable(DeviceTableManager devicetablemanager, int deviceId)
        {
        }
        /// <summary>
        /// Called when ping settings are loaded.
        /// </summary>
        protected virtual void LoadSerialDriverSettings(int deviceId)
        {
        }

        protected virtual void DeleteOldDtmSettings()
        {
        }

        protected virtual void LoadDtmSettings(DeviceIdentificationInfo deviceIdentificationInfo)
        {
        }

        private bool IsTransporthandlerToPing(PingInformation pingInformation)
        {
            // && binds tighter than ||: ping when no device has been found yet, or when a device
            // was found whose high-level-protocol requirement matches this handler.
            return
              pingInformation.IsDeviceConnected == false ||
              pingInformation.IsDeviceConnected == true &&
              pingInformation.IsHighLevelProtocolRequiredForDtm == HasHighLevelProtocol;
        }

        protected bool HasHighLevelProtocol { get; set; }
        /// <summary>
        /// Called ping is finished.
        /// </summary>
        /// <param name="protocolSettings">Information protocol pinging.</param>
        /// <param name="pingInformation"></param>
        protected virtual void OnBeforePingFinished(
          ProtocolSettings protocolSettings,
         ref PingInformation pingInformation)
        {
        }
        protected bool DoOpenCloseDriverDuringPing
        {
            get { return mDoOpenCloseDriverDuringPing; }
            set { mDoOpenCloseDriverDuringPing = value; }
        }

        protected virtual bool OnPing(DeviceIdentificationInfo deviceIdentificationInfo, ref PingInformation pingInformation)
        {
            if (deviceIdentificationInfo != null && deviceIdentificationInfo.IsDeviceConnected)
            {
                // Writes this handler's requirement into the shared ping information, so later
                // handlers in the chain match against it.
                pingInformation.IsHighLevelProtocolRequiredForDtm = IsHighLevelProtocolRequiredForDtm;

                if (pingInformation.IsHighLevelProtocolRequiredForDtm == HasHighLevelProtocol)
                {
                    this.OnPingSucceded(deviceIdentificationInfo);
                    return true;
                }
            }

            return false;
        }
        protected virtual void OnPingSucceded(DeviceIdentificationInfo deviceIdentificationInfo)
        {
        }
        protected virtual bool IsHighLevelProtocolRequiredForDtm
        {
            get
            {
                // By default a high-level protocol is required; handlers without one must override
                // this to ever succeed a ping.
                return true;
            }
        }

        /// <summary>
        /// Builds the device table.
        /// </summary>
        /// <param name="doDeviceIdentification">
        /// set to TRUE, if a device identification should be executed. Could be FALSE - 
        /// for example after manually setting of the comport configuration.
        /// </param>
        /// <returns>
        /// Fill <see cref="DeviceTable"/> with a valid <see cref="DeviceTable"/> object if any data are identified.
        /// Returns TRUE if everything is OK (processing is done successfully); otherwise; FALSE.
        /// </returns>
        public bool BuildDeviceTable(bool doDeviceIdentification)
        {
            try
            {
                if (doDeviceIdentification)
                {
                    // Uses the full ProtocolSettings, not the ping timings. mDeviceTableManager
                    // must already exist from a Ping, or a NullReferenceException here ends up in
                    // the catch below.
                    mDeviceIdentificationInfo = mDeviceTableManager.CheckDeviceIdentification(ProtocolSettings);
                }
                // Without identification, the identification info from the last Ping or from the
                // setter is reused.
                mDeviceTable = mDeviceTableManager.ReadDeviceInformation(DeviceIdentificationInfo, ProtocolSettings);

                this.OnDeviceTableBuildCompleted(mDeviceTable);

                // A null table counts as failure, but OnDeviceTableBuildCompleted has already been
                // called with that null.
                return mDeviceTable != null;
            }
            catch (Exception ex)
            {
                mKernel.OnError(this.Localization.GetResString(
                  DRASATOR.DTMLib.Config.DefaultResource + "IOTransportHandler_BuildDeviceTable_Error_during_building_the_device_table",
                  ex.Message), ex);
            }

            return false;
        }


        protected virtual void OnDeviceTableBuildCompleted(DeviceTableBase deviceTable)
        {
        }
        /// <summary>
        /// The device table that is created after executing ping/hardware identification.
        /// </summary>
        public DeviceTableBase DeviceTable
        {
            get
            {
                return this.mDeviceTable;
            }
        }
        public bool IsLogEncrypted
        {
            get
            {
                var encryptResult = true;

                if (mKernel != null)
                {
                    var family = DeviceFamily.LevelControl;
                    // Logs are left unencrypted only when no beta right exists and both factory
                    // and developer levels are granted. With no kernel, encryption stays on.
                    encryptResult = 
                        mKernel.DongleUserRights.CheckBetaVersion(family) == false &&
                        (mKernel.DongleUserRights.FactoryLevel(family) == false || 
                         mKernel.DongleUserRights.DeveloperLevel(family) == false);
                }

                return encryptResult;
            }

        }
        public DeviceIdentificationInfo DeviceIdentificationInfo
        {
            get { return mDeviceIdentificationInfo; }
            set { mDeviceIdentificationInfo = value; }
        }

        public bool CheckDeviceIsAlive()
        {
            // Throws if no driver was created. Identification runs with the full ProtocolSettings,
            // and the driver is left open afterwards.
            if (mDriver.IsOpen == false)
            {
                if (OpenDriver() == false)
                    return false;
            }

            var ps = ProtocolSettings;
            
            var info = mDeviceTableManager.CheckDeviceIdentification(ps);
                    
            return info.IsDeviceConnected;           
        }
        public string ExecuteFirmwareJob(FirmwareJob fwJob)
        {
            return OnExecuteFirmwareJob(fwJob);
        }

        /// <summary>
        /// Clears the device table.
        /// </summary>
        public void ClearDeviceTable()
        {
            this.mDeviceTable = null;
        }
        public IFirmwareZipfileManager GetFirmwareZipfileManager()
        {
            return mDeviceTableManager?.GetFirmwareZipfileManager();
        }

        public void PrepareToRelease()
        {
            OnPrepareToRelease();
        }

        protected virtual void OnPrepareToRelease()
        {

        }
        public ParameterGroup CreateTransporthandlerGroup()
        {
            return OnCreateTransportHandlerGroup();
        }
        protected virtual ParameterGroup OnCreateTransportHandlerGroup()
        {
            var par = (Parameters)mKernel.Parameters;
            var name = GetParameterGroupName();

            var group = new ParameterGroup(name,
                                new Label(Localization, name, name),
                                new Label(Localization, "", ""),
                                par.Manager.InstanceDataSet);
            return group;
        }


        private void AddHandlerToTransportHandlerParamEnumeration()
        {
            if (this.mTransportHandlerParameter != null)
            {
                // The next index is the current count, so handlers are numbered in order of
                // construction; index 0 is the auto-search entry.
                var index = this.mTransportHandlerParameter.Enum.Values.Count;
                this.mTransportHandlerParameter.Enum.Add(index,
                                                     new Label(Localization,
                                                               this.UniqueName,
                                                               ""));
            }
        }

        private Parameter TransportHandlerParameter()
        {
            Parameter par = null;
            if (mParameterManager != null)
            {
                // Parameter id 3 is the transport handler selection parameter whose enumeration
                // the handlers are added to.
                par = mParameterManager.GetParameter(3) as Parameter;
            }
            return par;
        }
        #endregion
        protected ILocalizationManager Localization
        {
            get { return mKernel.Localization; }
        }

        private IOTransportHandler mHighLevelTransporthandler;

        public void SetHighLevelTransporthandler(IOTransportHandler highLevelTransportHandler)
        {
            // Passing null makes this handler its own top again.
            mHighLevelTransporthandler = highLevelTransportHandler;
        }

    }


}
