/*
 * Adapts the shared communication channel to the pump-control bus. The overrides give the base
 * class a pump-control job manager, a connection object, connect request and response documents,
 * and parsers for disconnect and transaction requests built on mKernel.XMLManager. Each request
 * parser loads the incoming XML, passes the loaded document back through the ref argument and
 * returns its communication reference, or null when loading fails. Device information comes from
 * the inherited device table and is always looked up under bus id 247. Service-protocol IO is
 * forwarded to the job manager when it supports that interface.
 */
using System;
using System.Runtime.InteropServices;

using DRASATOR.DTMLib.Communication;

using DRASATOR.BusinessModel.Fdt.XML.LevelControlLib;
using DRASATOR.BusinessModel.Fdt.XML;

using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;

using Ixmetia.ProtocolContract;
using DRASATOR.CommDTM.DTM;
using DRASATOR.IDTMLib;
using DRASATOR.IDTMLib.Protocols;
using Jigfdt.Fdt100;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.IDTMKit.CommDTM;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.IDTMLib.Kernel;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication
{
    [ComVisibleAttribute(true)]
    public class Channel : DRASATOR.CommDTM.Communication.Channel, IServiceProtocol
    {
        public Channel(Ixmetia.DTMKit.Engine.Kernel kernel, DRASATOR.CommDTM.DTM.Channels channels) : base(kernel, channels)
        {
        }

        /// <summary>
        /// Called by the base class to obtain its job manager; the kernel must be a KernelCommDtm
        /// or the cast throws InvalidCastException.
        /// </summary>
        protected override DRASATOR.DTMLib.Drivers.IOJobManager BuildIOJobManager(Ixmetia.DTMKit.Engine.Kernel kernel)
        {
            return new IOJobManager((KernelCommDtm)kernel);
        }

        protected override Ixmetia.DTMKit.Engine.Channel.Connection NewConnection(IFdtCommunicationEvents cb, string invokeId, string uuid)
        {
            return new DRASATOR.DTMLib.Communication.Connection(cb, invokeId, uuid);
        }

        /// <summary>
        /// Always reports success and builds the reply only from the connection's communication
        /// reference; the parsed request document is not read.
        /// </summary>
        protected override bool OnDisconnect(Ixmetia.DTMKit.Engine.Channel.Connection _con, DocumentHandler _doc, ref string responseDoc)
        {
            DisconnectResponse response = new DisconnectResponse(mKernel.XMLManager);
            response.CommunicationReference = _con.CommunicationReference;
            responseDoc = response.XML;

            return true;
        }

        /// <summary>
        /// Returns null and leaves _doc unchanged when the XML fails to load; otherwise _doc is set
        /// to the loaded request before its communication reference is returned.
        /// </summary>
        protected override string OnDisconnectRequest(string _xmldoc, ref DocumentHandler _doc)
        {
            DisconnectRequest request = new DisconnectRequest(mKernel.XMLManager);
            if (request.Load(_xmldoc) == false)
                return null;

            _doc = request;

            return request.CommunicationReference;
        }

        /// <summary>
        /// Follows the same pattern as the disconnect parser, but for transaction requests.
        /// </summary>
        protected override string OnTransactionRequest(string _xmldoc, ref DocumentHandler _doc)
        {
            TransactionRequest request = new TransactionRequest(mKernel.XMLManager);
            if (request.Load(_xmldoc) == false) return null;

            _doc = request;

            return request.CommunicationReference;
        }

        /// <summary>
        /// Exactly one protocol is advertised, and a fresh array is built on each read.
        /// </summary>
        protected override Guid[] SupportedProtocols
        {
            get { return new Guid[]{ProtocolGuids.BusGUID}; }
        }

        protected override DRASATORConnectResponse CreateConnectResponse()
        {
            return new ConnectResponse(mKernel.XMLManager);
        }

        protected override DRASATORConnectRequest CreateConnectRequest()
        {
            return new ConnectRequest(mKernel.XMLManager);
        }

        /// <summary>
        /// Returns the DeviceType of the entry at bus id 247, or -1 when no such entry is found or
        /// the lookup fails.
        /// </summary>
        private int ConnectedDeviceId()
        {
            int deviceId = -1;

            IDeviceHmi deviceEntry = GetDeviceTableEntry();
            if (deviceEntry != null)
            {
                deviceId = deviceEntry.DeviceType;
            }
            return deviceId;
        }

        /// <summary>
        /// Errors are reported through mKernel.OnError rather than thrown, so callers only see
        /// null. This happens when the table is missing or not available, when no entry exists for
        /// id 247, or when the lookup throws.
        /// </summary>
        private IDeviceHmi GetDeviceTableEntry()
        {
            DRASATOR.DTMLib.Communication.DeviceTableEntryHmi deviceTableEntry = null;
            try
            {
                if (DeviceTable != null && DeviceTable.Available)
                {
                    // The as-cast also yields null if the entry exists but is not a
                    // DeviceTableEntryHmi, and that case reports the same not-found error.
                    deviceTableEntry = ((DRASATOR.DTMLib.Communication.DeviceTable)DeviceTable).GetDeviceTableEntryByCanId(247) as DTMLib.Communication.DeviceTableEntryHmi;
                    
                    if (deviceTableEntry == null)
                        mKernel.OnError(String.Format("Can't find device with bus-DeviceId '{0}' in device-table!", 247));
                }
                else
                    mKernel.OnError(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_DETECT_CHILDS"));
            }
            catch (Exception ex)
            {
                mKernel.OnError(ex.Message);
            }
            return deviceTableEntry;
        }

        #region IServiceProtocol Members

        /// <summary>
        /// The three-argument form always expects a response; for example, IO(frame, out r, out c)
        /// runs as IO(frame, out r, out c, true).
        /// </summary>
        RemoteErrorCodes IServiceProtocol.IO(string frame, out string response, out int nackErrorCode)
        {
            return ((IServiceProtocol)this).IO(frame, out response, out nackErrorCode, true);
        }

        RemoteErrorCodes IServiceProtocol.IO(string frame, out string response, out int nackErrorCode, bool responseExpected)
        {
            response = "";
            nackErrorCode = -1;
            // Service IO works only when the job manager itself implements IServiceProtocol;
            // otherwise UnspecifiedError is returned with an empty response and error code -1.
            if (IOJobManager is IServiceProtocol)
            {
                return ((IServiceProtocol)IOJobManager).IO(frame, out response, out nackErrorCode, responseExpected);
            }

            return RemoteErrorCodes.UnspecifiedError;
        }
        #endregion

        #region ICommDTM Members

        /// <summary>
        /// Unlike GetDeviceTableEntry, this checks HmiExists instead of Available and reports
        /// nothing. It returns null when the table or entry is missing, or when the entry does not
        /// implement ICommDTMInfo.
        /// </summary>
        protected override Ixmetia.IDTMKit.CommDTM.ICommDTMInfo GetCommDTMInfoInternal()
        {
            if (DeviceTable != null && DeviceTable.HmiExists)
            {
                DRASATOR.DTMLib.Communication.DeviceTableEntry dte = ((DRASATOR.DTMLib.Communication.DeviceTable)DeviceTable).GetDeviceTableEntryByCanId(247);
                if (dte != null)
                {
                    return dte as Ixmetia.IDTMKit.CommDTM.ICommDTMInfo;
                }
            }
            return null;
        }

        #endregion
    }
}
