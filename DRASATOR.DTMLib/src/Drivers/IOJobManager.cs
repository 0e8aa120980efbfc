/*
 * Keeps the transport handlers a device connection can use and picks the one that actually talks
 * to the device. The derived class fills IOTransportHandlers in CreateTransportHandlers, which the
 * constructor calls. SelectTransporthandler pings either handlers in list order until one answers
 * (auto mode) or only the handler named by device parameter 3. The winner is stored in
 * mIOTransportHandler, which BuildDeviceTable, OnClose, DeviceInformation and firmware jobs then
 * use. OnWorkerThread routes FDT jobs to the derived override and firmware jobs to the selected
 * handler.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKitRemote;

namespace DRASATOR.DTMLib.Drivers
{
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
    public abstract class IOJobManager : Ixmetia.DTMKit.Engine.Channel.IOJobManager, IIOJobManager
    {
        protected KitLogger mIOLogger;

        /// <summary>
        /// Null until a handler is selected, and reset to null at the start of every search.
        /// </summary>
        public IOTransportHandler mIOTransportHandler;

        /// <summary>
        /// Untyped list; the foreach loops cast each entry to IOTransportHandler, so any other
        /// element type throws InvalidCastException.
        /// </summary>
        public ArrayList IOTransportHandlers = new ArrayList();

        public delegate void DeviceInformationCompletedEventHandler(IOJobManager ioJobManager);

        public event DeviceInformationCompletedEventHandler DeviceInformationCompleted;

#region Constructor

        public IOJobManager(Kernel _kernel)
            : base(_kernel)
        {
            mIOLogger = _kernel.GetLogger(Config.IOResultsLoggerName);            
            // Runs inside the base constructor call chain, before a derived constructor body
            // executes, so the override can rely only on field initializers and base state.
            CreateTransportHandlers();
        }

        protected abstract void CreateTransportHandlers();
#endregion

        protected override void OnAfterOpen(bool openSucceeded)
        {
            // Warns only after a successful open when the device table reports an HMI in boot
            // mode. The open itself is not failed.
            if (openSucceeded && 
                mIOTransportHandler!=null && 
                mIOTransportHandler.DeviceTable!=null && 
                mIOTransportHandler.DeviceTable.CheckIsHmiInBootmode())
            {
                string message = mKernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_CONNECT_BOOTMODE");
                mIOLogger.Warn(message);
                mKernel.OnWarning(message);
            }
        }

        protected override void OnPrepareToRelease()
        {
            base.OnPrepareToRelease();

            // Now tell all driver that they should purpose for releasing
            foreach (IOTransportHandler handler in IOTransportHandlers)
            {               
                handler.PrepareToRelease();
            }
        }

#region Search and Find Devices

        public bool BuildDeviceTable()
        {
            // Requires a selected handler. DeviceInformationCompleted is raised only when the
            // table was built.
            bool result = mIOTransportHandler.BuildDeviceTable(false);
            if (result)
            {                
                DeviceInformationCompleted?.Invoke(this);
            }

            return result;
        }

        protected override void OnIOThreadException(Exception ex)
        {
            mIOLogger.Error(string.Format("EXCEPTION ex: {0} : {1}", ex.Message, ex.StackTrace), ex);
        }
#endregion



        protected override bool OnClose()
        {
            bool success = true;
            if (mIOTransportHandler != null)
            {
                // Clears the device table before closing the driver. Without a handler the result
                // is true, and OnCloseSerialDriver is raised in both cases.
                mIOTransportHandler.ClearDeviceTable();

                success = mIOTransportHandler.CloseDriver();
            }
            if (OnCloseSerialDriver != null)
            {
                OnCloseSerialDriver(this, new EventArgs());
            }

            return success;
        }

        public event EventHandler OnCloseSerialDriver;
        
        
#region Connection related methods

        public IOTransportHandler GetConnectedTransporthandler(ref PingInformation pingInformation)
        {
            // Cleared first so that a failed search returns null rather than the previously
            // selected handler.
            mIOTransportHandler = null;


            string transportHandlerUniqueName = GetTransportHandler();

            // Das "Pingen" klappte in der Schleife unterhalb nicht bei jedem Rootusb!?
            System.Threading.Thread.Sleep(500);

            // Both this index and the name above come from parameter 3. A null index, meaning no
            // value or a read error, is not 0, so it selects manual mode, where only a handler
            // whose name equals the returned text is tried.
            bool autoSearch = (GetTransportHandlerIndex() == 0);
            foreach (IOTransportHandler transportHandler in IOTransportHandlers)
            {
                if (autoSearch)
                {
                    if (IsDeviceConnected(transportHandler, ref pingInformation))
                    {
                        mIOTransportHandler = transportHandler;					
                        break;
                    }
                    // Overwritten for each failed handler, so after a fully failed search the
                    // summary describes the last handler tried.
                    AddTransportHandlerSummary(pingInformation, transportHandler);
                }
                else
                {
                    // Only the first handler with a matching name is tried. If it does not answer,
                    // the loop stops instead of falling back to the others.
                    if (string.Compare(transportHandler.UniqueName, transportHandlerUniqueName) == 0)
                    {
                        if (IsDeviceConnected(transportHandler, ref pingInformation))
                        {
                            mIOTransportHandler = transportHandler;
                            break;
                        }
                        AddTransportHandlerSummary(pingInformation, transportHandler);

                        string message = string.Format("Connect to Device via user selected TransportHandler '{0}' failed!", transportHandlerUniqueName);
                        mIOLogger.Error(message);
                        break;
                    }
                }
            }

            mIOLogger.Info(string.Format("Selected transport handler is (unique name): '{0}'", mIOTransportHandler != null ? mIOTransportHandler.UniqueName : string.Empty));

            return mIOTransportHandler;
        }

        private void AddTransportHandlerSummary(PingInformation pingInformation, IOTransportHandler transportHandler)
        {
            // Named-pipe handlers report their pipe name; all others report the COM port text from
            // parameter 1.
            var port = transportHandler.DriverType == DeviceDriverType.NAMEDPIPE ? transportHandler.NamedPipeName : GetComport();
            pingInformation.SearchConnectedTransportHandlerSummary = transportHandler.Configurations + ", " + port;
        }

        string GetComport()
        {
            // Any failure, including a failed cast of the kernel parameters, is logged and yields
            // an empty string.
            try
            {
                var parameters = ((Parameters)mKernel.Parameters).Manager;
                Parameter parameter = parameters.GetParameter(1);
                ParameterValue parameterValue = parameters.InstanceDataSet.Read(parameter);
                if (parameterValue != null)
                {
                    return parameterValue.DisplayValue;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                mIOLogger.Error(string.Format("Message: {0}", ex.Message), ex);
                return string.Empty;
            }
        }


        protected bool SelectTransporthandler()
        {
            var transportHandlerPingInformation = new PingInformation();
            mIOTransportHandler = this.GetConnectedTransporthandler(ref transportHandlerPingInformation);

            if (mIOTransportHandler == null)
            {
                ThrowExceptionNoDeviceConnected();
                return false;
            }
            else
            {
                mIOLogger.Info(string.Format("Selected transporthandler is (unique name): '{0}'", mIOTransportHandler.UniqueName));
            }

            return true;
        }

        protected void ThrowExceptionNoDeviceConnected()
        {
            string comPort = GetComPort();

            mKernel.OnError(string.Format(mKernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_CONNECT_NO_DEVICE_ON_COMPORT"), comPort));
        }

        /// <summary>
        /// Unlike GetComport, this reads ProjectValue through IParameters and has no try block, so
        /// exceptions reach the caller.
        /// </summary>
        private string GetComPort()
        {
            return ((Ixmetia.IDTMKitRemote.Kernel.IParameters)((Parameters)mKernel.Parameters).Manager).GetParameter(0, 1).ProjectValue;
        }

        protected IDevices2 DeviceInformation
        {
            get
            {
                // Null when no handler is selected or its table is not an IDevices2.
                if (mIOTransportHandler != null)
                {
                    return mIOTransportHandler.DeviceTable as IDevices2;
                }
                return null;
            }
        }

        private bool IsDeviceConnected(IOTransportHandler transportHandler, ref PingInformation pingInformation)
        {
            bool isConnected = false;
            
            try
            {
                // Ping may fill pingInformation, which the caller passes through every attempt.
                isConnected = transportHandler.Ping(ref pingInformation);

                if (isConnected)
                {
                    mIOLogger.Info(string.Format("Device understands '{0}', Driver = '{1}'.", transportHandler.ProtocolName, transportHandler.DriverName));
                }
                else
                {
                    mIOLogger.Info(string.Format("Device doesn't understand '{0}', Driver = '{1}'.", transportHandler.ProtocolName, transportHandler.DriverName));
                }
            }
            catch (Exception ex)
            {
                // A ping that throws counts as no device.
                isConnected = false;
                mIOLogger.Error("Error occurred while trying to ping Transporthandler", ex);
            }
            finally
            {
                // Closes the driver after every ping, successful or not, so the chosen handler is
                // returned with its driver closed.
                transportHandler.CloseDriver();
            }

            return isConnected;
        }

        private string GetTransportHandler()
        {
            try
            {
                var parameters = ((Parameters)mKernel.Parameters).Manager;
                Parameter parameter = parameters.GetParameter(3);
                ParameterValue parameterValue = parameters.InstanceDataSet.Read(parameter);
                if (parameterValue != null)
                {
                    // Returns empty text when the value is missing or reading fails, and logs the
                    // reason.
                    return parameterValue.DisplayValue;
                }
                string errorMessage = "No value for transporthandler parameter available! Connect not possible";
                mIOLogger.Error(errorMessage);
                return string.Empty;
            }
            catch (Exception ex)
            {
                mIOLogger.Error(string.Format("Message: {0}", ex.Message), ex);
                return string.Empty;
            }
        }

        private int? GetTransportHandlerIndex()
        {
            try
            {
                var parameters = ((Parameters)mKernel.Parameters).Manager;
                Parameter parameter = parameters.GetParameter(3);
                ParameterValue parameterValue = parameters.InstanceDataSet.Read(parameter);
                if (parameterValue != null)
                {
                    // Uses the raw Value, not DisplayValue. A conversion failure is logged and
                    // gives null.
                    return Convert.ToInt32(parameterValue.Value);
                }
            }
            catch (Exception ex)
            {
                mIOLogger.Error(string.Format("Message: {0}", ex.Message), ex);
            }
            return null;
        }
#endregion
        protected override string OnWorkerThread(DeviceJob job)
        {
            // FDT jobs are checked first, then firmware jobs; any other job type yields an empty
            // string.
            var fdtJob = job as FDTDeviceJob;
            if (fdtJob != null)
            {
                return OnWorkerThread(fdtJob);
            }

            var fwJob = job as FirmwareJob;

            if (fwJob != null)
            {
                return OnWorkerThread(fwJob);
            }

            return string.Empty;
        }

        protected abstract string OnWorkerThread(FDTDeviceJob fdtJob);

        protected string OnWorkerThread(FirmwareJob fwJob)
        {
            // Requires a selected handler.
            return mIOTransportHandler.ExecuteFirmwareJob(fwJob);
        }

        /// <summary>
        /// Explicit interface implementation that exposes the protected method to IIOJobManager
        /// callers.
        /// </summary>
        bool IIOJobManager.SelectTransporthandler()
        {
            return SelectTransporthandler();
        }
    }
}
