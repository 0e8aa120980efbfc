/*
 * Implements the PumpDrive communication channel on top of the shared channel base class,
 * supplying its own IO job manager, connection type, connect/disconnect/transaction request
 * parsing and scan answer for a single high-level protocol. When a Calio child DTM is projected,
 * the channel finds the Calio transport handler and flags it, and clears that flag again when a
 * child is removed. High-level commands are wrapped in an XML transaction request and queued as a
 * RemoteJob on the IO job manager. The answer comes back either by blocking on an AutoResetEvent
 * (synchronous path) or through the CommandFinished event (asynchronous path). Binary device data
 * is delegated to a new BinaryLoadManager per call, and topology rebuilds switch the Reel
 * handler's HMI detect job flag off before and on after.
 */
using DRASATOR.CommDTM.Communication.Modbus.Calio;
using DRASATOR.CommDTM.DTM;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.TopologyScan;
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.Protocols;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.PumpDriveLib.Communication.XML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKit.CommDTM;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpDrive.Communication
{
    /// <summary>
    /// Implementation of a PumpDrive Communication Channel
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Channel : CommDTM.Communication.Channel, IBinaryload2, IBinaryload, IHighLevelCommandExecuter2, IHighlevelCommandExecuter
    {
        #region Construction

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="channels"></param>
        public Channel(Ixmetia.DTMKit.Engine.Kernel kernel, CommDTM.DTM.Channels channels)
            : base(kernel, channels)
        {
            // Keeps the kernel for the overrides below, which use its topology manager, XML
            // manager, configuration and error reporting.
            mKernel = kernel;
        }

        /// <summary>
        /// Build the communication DTM specific IO job manager object.
        /// </summary>
        /// <param name="kernel"></param>
        /// <returns></returns>
        protected override DTMLib.Drivers.IOJobManager BuildIOJobManager(Ixmetia.DTMKit.Engine.Kernel kernel)
        {
            // The cast requires the kernel to be a KernelCommDtm; any other kernel type throws
            // InvalidCastException here.
            return new IOJobManager((KernelCommDtm)kernel);
        }

        /// <summary>
        /// Create the communication DTM specific communication object.
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="invokeId"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        protected override Ixmetia.DTMKit.Engine.Channel.Connection NewConnection(Jigfdt.Fdt100.IFdtCommunicationEvents cb, string invokeId, string uuid)
        {
            return new DRASATOR.DTMLib.Communication.Connection(cb, invokeId, uuid);
        }

        #endregion

        #region Projection

        /// <summary>
        /// Adds the projected DTM to the calio iocommunication part, which handles the repeater on the childs.
        /// </summary>
        /// <param name="tag"></param>
        protected override void OnChannelAddChild(string tag)
        {
            // The DTM obtained here must be released again, which the finally block does even if
            // SetParameters or the device id check throws.
            var dtm = this.mKernel.TopologyManager.GetDtmForSystemTag(tag);
            try
            {
                ((Jigfdt.Fdt100.IDtmParameter)dtm).SetParameters("", "");

                // Only a child whose DTM type maps to CalioDeviceId affects the Calio transport
                // handler; other children just get their parameters set.
                if (DRASATOR.DTMLib.DTMBO.DeviceID(dtm.GetType()) == CalioDeviceId)
                {
                    // Takes a snapshot of the registered transport handlers so the search below
                    // works on a fixed array.
                    object[] transportHandlers = IOJobManager.IOTransportHandlers.ToArray();
                    // Matches the exact CalioIOTransportHandler type only, so a derived handler
                    // type would not be found and the field becomes null.
                    mCalioIOTransportHandler = transportHandlers.FirstOrDefault(x => x.GetType() == typeof(CalioIOTransportHandler))
                        as CalioIOTransportHandler;

                    if (mCalioIOTransportHandler != null)
                    {
                        mCalioIOTransportHandler.IsCalioDTMProjected = true;
                    }
                    else
                    {
                        // Without the handler the projection cannot be signalled, so the problem
                        // is reported through the kernel instead of throwing.
                        mKernel.OnError("'CalioIOTransportHandler' could not be found.");
                    }
                }
            }
            finally
            {
                mKernel.TopologyManager.ReleaseDtmForSystemTag(tag);
            }
        }

        /// <summary>
        /// Removes the projected DTM to the calio iocommunication part.
        /// </summary>
        /// <param name="tag"></param>
        protected override void OnChannelRemoveChild(string tag)
        {
            // Works on the handler cached by OnChannelAddChild; if none was found there, removing
            // a child does nothing.
            if (mCalioIOTransportHandler != null)
            {
                mCalioIOTransportHandler.IsCalioDTMProjected = false;
            }
        }
        #endregion

        #region Communication

        /// <summary>
        /// Disconnection from the device.
        /// </summary>
        /// <param name="_con"></param>
        /// <param name="_doc"></param>
        /// <param name="responseDoc"></param>
        /// <returns></returns>
        protected override bool OnDisconnect(Ixmetia.DTMKit.Engine.Channel.Connection _con, DocumentHandler _doc, ref string responseDoc)
        {
            // Builds the disconnect response by echoing the connection's communication reference;
            // the request document is not inspected and the result is always true.
            DisconnectResponse response = new DisconnectResponse(mKernel.XMLManager);
            response.CommunicationReference = _con.CommunicationReference;

            responseDoc = response.XML;
            return true;
        }

        /// <summary>
        /// Build the disconnect request object.
        /// </summary>
        /// <param name="_xmldoc"></param>
        /// <param name="_doc"></param>
        /// <returns></returns>
        protected override string OnDisconnectRequest(string _xmldoc, ref DocumentHandler _doc)
        {
            DisconnectRequest request = new DisconnectRequest(mKernel.XMLManager);
            // On invalid XML null is returned and _doc is left as the caller passed it.
            if (request.Load(_xmldoc) == false)
            {
                return null;
            }
            _doc = request;
            return request.CommunicationReference;
        }

        /// <summary>
        /// Build the high level transaction request object.
        /// </summary>
        /// <param name="_xmldoc"></param>
        /// <param name="_doc"></param>
        /// <returns></returns>
        protected override string OnTransactionRequest(string _xmldoc, ref DocumentHandler _doc)
        {
            // Also used by ExecuteHighLevelCommandAsynchron to turn a freshly built request back
            // into a loaded document; invalid XML returns null without touching _doc.
            HighLevelTransactionRequest request = new HighLevelTransactionRequest(mKernel.XMLManager);
            if (!request.Load(_xmldoc))
            {
                return null;
            }

            _doc = request;
            return request.CommunicationReference;
        }

        /// <summary>
        /// Gets the protcols supported by this communication dtm., see IDTMLib
        /// </summary>
        protected override Guid[] SupportedProtocols
        {
            get
            {
                // Only the high-level protocol is advertised; a new array is returned on each
                // read.
                return new Guid[] { ProtocolGuids.HighLeveGuid };
            }
        }

        /// <summary>
        /// Handles the scan request, e.g. HHT special devices.
        /// </summary>
        /// <param name="scanRequestEventArgs"></param>
        /// <returns></returns>
        protected override bool OnScanRequest(ScanRequestEventArgs scanRequestEventArgs)
        {
            // A scan is answered only when a device table exists and reports a connected device;
            // the device id from the table is then reported under the high-level protocol id,
            // otherwise the scan is declined with false.
            if ((DeviceTable != null) && (DeviceTable.DeviceConnected))
            {
                int deviceId = DeviceTable.GetDeviceId();
                SetConnectedDeviceId(scanRequestEventArgs, deviceId, ProtocolGuids.HighLeveGuid.ToString());

                return true;
            }

            return false;
        }

        /// <summary>
        /// Create the communication DTM specific connection response.
        /// </summary>
        /// <returns></returns>
        protected override DRASATORConnectResponse CreateConnectResponse()
        {
            return new ConnectResponse(mKernel.XMLManager);
        }

        /// <summary>
        /// Create the communication DTM specific connection request.
        /// </summary>
        /// <returns></returns>
        protected override DRASATORConnectRequest CreateConnectRequest()
        {
            return new ConnectRequest(mKernel.XMLManager);
        }

        #endregion

        #region Channel

        private void OnNumberOfChildsChanged()
        {
            mKernel.Configuration.Functions.Changed();
        }

        #endregion

        #region IBinaryload2

        public DeviceBinary2 GetBinaryDdfData(int userId)
        {
            // Online binary loading depends on the device table of the connected device, so
            // without it the error is reported and null returned.
            if (this.DeviceTable == null)
            {
                mKernel.OnError("Couln't get device table information for loading the binaries.");
                return null;
            }
            else
            {
                // Requires the device table to be the concrete DTMLib DeviceTable; a new manager
                // is built for every call.
                var manager = new BinaryLoadManager((DRASATOR.DTMLib.Communication.DeviceTable)DeviceTable, mKernel);

                return manager.GetBinaryDdfData(userId);
            }
        }

        public DeviceBinary2 GetBinaryDdfDataHMI()
        {
            if (this.DeviceTable == null)
            {
                mKernel.OnError("Couln't get device table information for loading the binaries.");
                return null;
            }
            else
            {
                // Same guard and cast as GetBinaryDdfData, differing only in the manager method
                // called.
                var manager = new BinaryLoadManager((DRASATOR.DTMLib.Communication.DeviceTable)DeviceTable, mKernel);

                return manager.GetBinaryDdfDataHMI();
            }
        }

        /// <summary>
        /// Gets the binary data from the device resource files
        /// </summary>
        /// <param name="internalHmiType"></param>
        /// <param name="internalFieldbusType"></param>
        /// <param name="hmiType"></param>
        /// <param name="motorParameterCollection"></param>
        /// <returns></returns>
        public DeviceBinary2 GetBinaryDdfDataHMIOffline(HMIType internalHmiType,
            FieldbusModuleType internalFieldbusType,
            HMIType hmiType,
            List<MotorParameter> motorParameterCollection)
        {
            // Offline loading needs no device table, so the manager is built from the kernel
            // alone.
            var manager = new BinaryLoadManager(mKernel);

            return manager.GetBinaryDdfDataHMIOffline(internalHmiType, internalFieldbusType, hmiType, motorParameterCollection);
        }

        /// <summary>
        /// Gets the offline binary data from the device resource files
        /// </summary>
        /// <param name="internalHmiType"></param>
        /// <param name="internalFieldbusType"></param>
        /// <param name="fieldbusModuleType"></param>
        /// <param name="motorParameterCollection"></param>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        public DeviceBinary2 GetBinaryDdfDataOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, FieldbusModuleType fieldbusModuleType, List<MotorParameter> motorParameterCollection, ModuleType moduleType)
        {
            // Like the HMI offline variant, works without a connected device and passes all
            // selection arguments straight to the manager.
            var manager = new BinaryLoadManager(mKernel);

            return manager.GetBinaryDdfDataOffline(internalHmiType, internalFieldbusType, fieldbusModuleType, motorParameterCollection, moduleType);
        }
        #endregion

        #region CommDTMInfo

        /// <summary>
        /// No commDTM info object is provided by this communication DTM.
        /// </summary>
        /// <returns></returns>
        protected override ICommDTMInfo GetCommDTMInfoInternal()
        {
            return null;
        }
        #endregion
        #region Topology

        /// <summary>
        /// Set the hmi detect scan job flag after parleiling the communication DTM.
        /// </summary>
        protected override void OnAfterBuildTopology()
        {
            SetHmiDetectJobStartPossible(true);
        }

        /// <summary>
        /// Reset hmi detect scan flag before parleiling the communication DTM.
        /// </summary>
        protected override void OnBeforeBuildTopology()
        {
            SetHmiDetectJobStartPossible(false);
        }

        /// <summary>
        /// Shared by both topology hooks so HMI detection is blocked while the topology is being
        /// built and allowed again afterwards.
        /// </summary>
        private void SetHmiDetectJobStartPossible(bool isHmiDetectJobStartPossible)
        {
            var reelIOJobManager = this.IOJobManager as IOJobManager;
            // The flag is only touched when the job manager is this PumpDrive IOJobManager and its
            // transport handler is the Reel one; for any other setup the call has no effect.
            if (reelIOJobManager != null && reelIOJobManager.mIOTransportHandler is DRASATOR.CommDTM.PumpDrive.Communication.Reel.ReelIOTransportHandler)
            {
                reelIOJobManager.HmiDetectJobStartPossible = isHmiDetectJobStartPossible;
            }
        }
        #endregion

        #region IHighLevelCommandExecuter


        /// <summary>
        /// Wait until the command high level command has finished.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        string IHighlevelCommandExecuter.Execute(string command)
        {
            // Queues the command with the synchronous handler and then blocks until that handler
            // signals mExecuteEvent; if the job could not be queued, no wait happens and the
            // current value of mExecuteResponse is returned.
            bool isJobAdded = ExecuteHighLevelCommandAsynchron(command, RemoteJobDoneSynchronEventhandler);
            if (isJobAdded)
            {
                // Waits without a timeout, so the calling thread stays blocked until the remote
                // job reports completion.
                mExecuteEvent.WaitOne();
            }

            return mExecuteResponse;
        }

        /// <summary>
        /// Execute the high level command asynchronously
        /// </summary>
        /// <param name="command"></param>
        /// <param name="jobDoneDelegate"></param>
        /// <returns></returns>
        private bool ExecuteHighLevelCommandAsynchron(string command, RemoteJob.DoneDelegate jobDoneDelegate)
        {
            DocumentHandler doc = null;
            // The command string becomes the SerializedData of a new transaction request, whose
            // XML is then parsed by OnTransactionRequest so doc holds the loaded request document.
            HighLevelTransaction transaction = new HighLevelTransactionRequest(mKernel.XMLManager) { SerializedData = command };
            OnTransactionRequest(transaction.XML, ref doc);

            // Each job gets a new GUID as its identifier.
            RemoteJob remoteJob = new RemoteJob(System.Guid.NewGuid().ToString(), doc);
            // Removing before adding keeps the handler from being attached twice to the same job.
            remoteJob.DoneEvent -= jobDoneDelegate;
            remoteJob.DoneEvent += jobDoneDelegate;

            // Queuing depends on the IO job manager; when it is missing the job is dropped and
            // false tells the caller no completion will follow.
            if (IOJobManager != null)
            {
                IOJobManager.Add(remoteJob);
                return true;
            }
            return false;
        }

        /// <summary>
        /// One event shared by all synchronous executions; it resets automatically after releasing
        /// a waiting thread.
        /// </summary>
        private AutoResetEvent mExecuteEvent = new AutoResetEvent(false);
        /// <summary>
        /// Holds the serialized result of the most recently completed synchronous command and is
        /// overwritten by each completion.
        /// </summary>
        private string mExecuteResponse = "";

        /// <summary>
        /// Delegate for getting feedback on a triggered hlc command.
        /// </summary>
        /// <param name="remoteJob"></param>
        private void RemoteJobDoneSynchronEventhandler(RemoteJob remoteJob)
        {
            try
            {
                // Detaches itself so the job holds no further reference to this channel's
                // synchronous handler.
                remoteJob.DoneEvent -= RemoteJobDoneSynchronEventhandler;
                string communicationError = "";

                // On the synchronous path the communication error is read but not passed on; only
                // the serialized response reaches the caller.
                mExecuteResponse = GetSerializedCommandResponse(remoteJob, out communicationError);
            }
            finally
            {
                // Signalled in finally so the waiting Execute call is released even if parsing the
                // response throws, in which case mExecuteResponse keeps its earlier value.
                mExecuteEvent.Set();
            }
        }

        /// <summary>
        /// Gets the serialized data from the response.
        /// </summary>
        /// <param name="remoteJob"></param>
        /// <param name="communicationError"></param>
        /// <returns></returns>
        private string GetSerializedCommandResponse(RemoteJob remoteJob, out string communicationError)
        {
            // Parses the job's response XML into a transaction response, from which both the
            // communication error text and the serialized payload are taken.
            HighLevelTransactionResponse response = new HighLevelTransactionResponse(mKernel.XMLManager);
            response.Load(remoteJob.ResponseData);
            communicationError = response.CommunicationError;

            return response.SerializedData;
        }
        #endregion

        #region IBinaryload

        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.")]
        IDTMLib.BinaryLoading.DeviceBinary IDTMLib.BinaryLoading.IBinaryload.GetBinaryDdfData(int userId)
        {
            // The old IBinaryload members are kept only as explicit implementations that reject
            // every call; the IBinaryload2 methods above carry the working logic.
            throw new NotSupportedException();
        }

        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.")]
        IDTMLib.BinaryLoading.DeviceBinary IDTMLib.BinaryLoading.IBinaryload.GetBinaryDdfDataHMI()
        {
            throw new NotSupportedException();
        }

        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.")]
        IDTMLib.BinaryLoading.DeviceBinary IDTMLib.BinaryLoading.IBinaryload.GetBinaryDdfDataHMIOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, DRASATOR.IDTMLib.BinaryLoading.HMIType hmiType)
        {
            throw new NotSupportedException();
        }

        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.")]
        IDTMLib.BinaryLoading.DeviceBinary IDTMLib.BinaryLoading.IBinaryload.GetBinaryDdfDataOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType fieldbusModuleType)
        {
            throw new NotSupportedException();
        }

        

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IHighLevelCommandExecuter2.ExecuteAsynchron(Command command)
        {
            // The Command object is serialized first so it can travel through the same
            // string-based job path as the synchronous Execute.
            string serializedCommand = Serializer.Serialize(command);
            // The return value only says whether the job was queued; the result arrives later
            // through CommandFinished.
            return ExecuteHighLevelCommandAsynchron(serializedCommand, RemoteJobDoneAsynchronEventhandler);
        }

        /// <summary>
        /// Delegate for getting feedback on a triggered hlc command.
        /// </summary>
        /// <param name="remoteJob"></param>
        private void RemoteJobDoneAsynchronEventhandler(RemoteJob remoteJob)
        {
            // Detaches itself from the job before processing, as the synchronous handler does.
            remoteJob.DoneEvent -= RemoteJobDoneAsynchronEventhandler;
            string errMsg = "";
            Command upCmd = null;

            string serializedUploadCmd = "";

            try
            {
                //response
                string communicationError = "";
                serializedUploadCmd = GetSerializedCommandResponse(remoteJob, out communicationError);

                // A reported communication error is turned into an exception so it ends in the
                // same catch block as a deserialization failure.
                if (!string.IsNullOrEmpty(communicationError))
                {
                    throw new Exception(communicationError);
                }

                // Check for the existence of serialized data.
                if (string.IsNullOrEmpty(serializedUploadCmd))
                {
                    throw new Exception("No serialized data available.");
                }

                // Deserialization is reached only with a non-empty payload and no communication
                // error.
                upCmd = Ixmetia.ProtocolContract.Serializer.Deserialize(serializedUploadCmd);
            }
            catch (Exception ex)
            {
                // The message carries the raw serialized data and the exception text; upCmd stays
                // null in this case.
                errMsg = string.Format(
                  "Unknown error on deserializing high level upload command.\nSerialized data:\n{0}\n{1}",
                  serializedUploadCmd, ex.Message);
                mKernel.ErrorLogger.Error(errMsg);
            }
            finally
            {
                // Raised in finally so every completed job notifies subscribers: with the
                // deserialized command and an empty message on success, or with a null command and
                // the error text on failure.
                if (this.mCommandFinished != null)
                {
                    this.mCommandFinished(this, new HighLevelCommandExecuterEventArgs(upCmd, errMsg));
                }
            }
        }

        /// <summary>
        /// Backing delegate for the explicitly implemented CommandFinished event, since an explicit
        /// interface event needs its own add and remove accessors.
        /// </summary>
        private EventHandler<HighLevelCommandExecuterEventArgs> mCommandFinished;
        event EventHandler<HighLevelCommandExecuterEventArgs> IHighLevelCommandExecuter2.CommandFinished
        {
            add
            {
                this.mCommandFinished += value;
            }

            remove
            {
                this.mCommandFinished -= value;
            }
        }
        #endregion

        /// <summary>
        /// Set by OnChannelAddChild when a Calio child is projected and used again by
        /// OnChannelRemoveChild to clear the projection flag.
        /// </summary>
        private DRASATOR.CommDTM.Communication.Modbus.Calio.CalioIOTransportHandler mCalioIOTransportHandler;

        /// <summary>
        /// Compared with the device id of a newly projected child DTM to decide whether the Calio
        /// transport handler must be flagged.
        /// </summary>
        public const int CalioDeviceId = 4407628;
    }
}
