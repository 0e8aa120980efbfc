/*
 * Implements the FDT communication side of a channel: child DTMs connect, send transactions and
 * disconnect through the IFdtCommunication methods, while subclasses supply protocol-specific
 * steps through abstract and virtual hooks. Connections live in an IOManager keyed by
 * communication reference; for transactions and disconnects a subclass reads that reference from
 * the request XML, and the matching Connection is found before its hook runs. Adding or removing a
 * child raises NumberOfChildChanged. The class also reports its supported bus categories as XML
 * and relays serial-port change notifications to subscribers.
 */
using System;
using System.Text;
using System.Collections;

using Ixmetia.DTMKit.XML;
using Jigfdt.Fdt100;
using Ixmetia.IDTMKit.Driver.SerialPort;
using System.Collections.Generic;

namespace Ixmetia.DTMKit.Engine.Channel
{
    /// <summary>
    /// Carries the child count passed when NumberOfChildChanged is raised.
    /// </summary>
    public class NumberOfChildsChangedEventArgs
    {
        private int mNumberOfChilds;

        public NumberOfChildsChangedEventArgs(int numberOfChilds)
        {
            mNumberOfChilds = numberOfChilds;
        }

        public int NumberOfChilds
        {
            get
            {
                return mNumberOfChilds;
            }
        }
    }

	[System.Runtime.InteropServices.ComVisible(true)]
    public abstract class CommunicationChannel : Channel, IFdtCommunication, IFdtChannelSubTopology, ISerialPortService
	{
        /// <summary>
        /// Registry of this channel's open connections, created with the channel itself.
        /// </summary>
        protected IOManager mManager;

        public CommunicationChannel(Kernel kernel)
            : base(kernel)
		{
			mManager = new IOManager(this);
		}

        public bool IsChildDtmOnline
        {
            get
            {
                // True while at least one connection is registered.
                return mManager.Connections.Count > 0;
            }
        }

        #region Public events, event handlers, fields and properties

        public event NumberChildsChangedEventhandler NumberOfChildChanged;

        protected virtual void OnNumberChildsChanged(int numberOfChilds)
        {
            // The handler list is copied to a local so that an unsubscribe between the null check
            // and the call cannot leave a null delegate to invoke.
            var numberOfChildChanged = NumberOfChildChanged;
            if (numberOfChildChanged != null)
            {
                numberOfChildChanged(this, new NumberOfChildsChangedEventArgs(numberOfChilds));
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// returns the childs of the channel
        /// </summary>
        protected string[] Childs
        {
            get
            {
                // Child tags are looked up under the topology path made of the system tag, a slash
                // and this channel's reference.
                return mKernel.TopologyManager.GetChildNodes(mKernel.Systemtag + "/" + ChanRef);
            }

        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Parameterless overload, distinct from the abstract two-argument OnDisconnectRequest that
        /// extracts the connection reference.
        /// </summary>
        protected virtual bool OnDisconnectRequest()
        {
            return true;
        }

        protected virtual void OnChannelAddChild(string tag)
        {
        }

        protected virtual bool OnChannelValidateAddChild(string tag)
        {
            return true;
        }

        protected virtual void OnChannelRemoveChild(string tag)
        {
        }

        protected virtual bool OnChannelValidateRemoveChild(string tag)
        {
            return true;
        }

        #endregion

        #region Abstract methods

        protected abstract bool OnNewConnection(Connection c, string xmldoc, ref string response);

        protected abstract bool OnFirstConnection(Connection c);

        protected abstract void OnLastConnectionClosed();

        /// <summary>
        /// Must return the communication reference named in the request XML and may return the
        /// parsed document through _doc; a null return makes TransactionRequest report false.
        /// </summary>
        protected abstract string OnTransactionRequest(string _xmldoc, ref DocumentHandler _doc);

        /// <summary>
        /// Same contract as OnTransactionRequest, for disconnect requests; a null return makes
        /// DisconnectRequest report false.
        /// </summary>
        protected abstract string OnDisconnectRequest(string _xmldoc, ref DocumentHandler _doc);

        protected abstract bool OnDisconnect(Connection _con, DocumentHandler _doc, ref string responseDoc);

        protected abstract bool OnTransaction(string _invokeId, Connection _connection, DocumentHandler _doc);

        protected abstract Guid[] SupportedProtocols { get; }

        #endregion

        #region Connection Management

        void IFdtCommunication.Abort(string doc)
        {
        }

        /// <summary>
        /// Request for connection start
        /// </summary>
        /// <param name="cb">FdtCommunication events interface</param>
        /// <param name="invokeId">Request's identification number</param>
        /// <param name="uuid">Connection's identification</param>
        /// <param name="doc">Request detail and inputs for e.g. connect</param>
        /// <returns>true if the request was accepted false if something is wrong</returns>
        bool IFdtCommunication.ConnectRequest(IFdtCommunicationEvents cb, string invokeId, string uuid, string doc)
        {
            mKernel.BO.FdtLogger.Info(string.Format("IFdtCommunication.ConnectRequest(invokeid={0}, protocolId={1}, doc={2})", invokeId, uuid, doc));

            // The connection is registered under a fresh reference before any hook runs, so the
            // count already includes it and the first-connection hook fires when it reaches 1.
            Connection connection = mManager.NewConnection(NewConnection(cb, invokeId, uuid));

            if (mManager.NConnections == 1)
            {
                OnFirstConnection(connection);
            }

            string response = null;
            // A rejected connection is removed again, and if none remain the last-connection hook
            // runs, keeping the first and last connection hooks paired.
            if (!OnNewConnection(connection, doc, ref response))
            {
                mManager.Delete(connection);

                if (mManager.NConnections == 0)
                {
                    OnLastConnectionClosed();
                }

                return false;
            }
            // The answer is sent through the caller's callback only when non-empty; a null or
            // empty response returns false while the connection stays registered.
            if (response != null && response.Length > 0)
            {
                connection.Callback.OnConnectResponse(invokeId, response);
            }
            else return false;

            return true;
        }

        /// <summary>
        /// Virtual factory so subclasses can return a derived Connection; whatever it returns is
        /// what the manager stores.
        /// </summary>
        protected virtual Connection NewConnection(IFdtCommunicationEvents cb, string invokeId, string uuid)
        {
            return new Connection(cb, invokeId, uuid);
        }

        /// <summary>
        /// Request for connection close
        /// </summary>
        /// <param name="invokeId">Request's identification number</param>
        /// <param name="xmldoc">Request detail for the disconnect</param>
        /// <returns>true if the request was accepted false if something is wrong</returns>
        bool IFdtCommunication.DisconnectRequest(string invokeId, string xmldoc)
        {
            DocumentHandler doc = null;
            string reference = OnDisconnectRequest(xmldoc, ref doc);
            if (reference == null)
            {
                return false;
            }

            Connection connection = mManager.Get(reference);
            if (connection == null)
            {
                return false;
            }

            string response = null;
            bool r = OnDisconnect(connection, doc, ref response);
            // The response is sent and the connection removed only when the hook succeeded with a
            // non-empty response; a hook that succeeds without one keeps the connection and still
            // returns true.
            if (r && response != null && response.Length > 0)
            {
                connection.Callback.OnDisconnectResponse(invokeId, response);
                mManager.Delete(connection);

                if (mManager.NConnections == 0)
                {
                    OnLastConnectionClosed();
                }
            }
            return r;
        }

        bool IFdtCommunication.SequenceBegin(string doc)
        {
            return true;
        }

        bool IFdtCommunication.SequenceEnd(string doc)
        {
            return true;
        }

        bool IFdtCommunication.SequenceStart(string doc)
        {
            return true;
        }

        #endregion

        bool IFdtCommunication.TransactionRequest(string invokeId, string xmldoc)
        {
            DocumentHandler doc = null;
            string reference = OnTransactionRequest(xmldoc, ref doc);
            if (reference == null)
            {
                return false;
            }

            Connection connection = mManager.Get(reference);
            if (connection == null) return false;

            // The hook decides acceptance; no response is sent from here.
            return OnTransaction(invokeId, connection, doc);
        }

        #region Protocols

        string IFdtCommunication.GetSupportedProtocols()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\"?>");
            sb.Append("<FDT " + "xmlns=\"x-schema:DTMProtocolsSchema.xml\" " + "xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"" + ">");
            sb.Append("<fdt:BusCategories>");
            foreach (Guid g in SupportedProtocols)
            {
                // Each GUID is written in its default hyphenated form, upper-cased, as one
                // self-closing BusCategory element.
                sb.Append("<fdt:BusCategory busCategory=\"" + g.ToString().ToUpper() + "\" />");
            }
            sb.Append("</fdt:BusCategories>");
            sb.Append("</FDT>");
            return sb.ToString();
        }

        #endregion

        #region Connections

        protected void Delete(Connection connection)
        {
            mManager.Delete(connection);
        }

        protected void Change(Connection connection, string reference)
        {
            // Re-keys the connection so later requests carrying the new reference find it.
            mManager.Change(connection, reference);
        }

        #endregion

        #region IFdtChannelSubTopology Members

        void IFdtChannelSubTopology.OnAddChild(string childtag)
        {
            OnChannelAddChild(childtag);
            // The subclass hook runs before the count event is raised.
            OnNumberChildsChanged(NumberOfChildDTMs);
        }

        void IFdtChannelSubTopology.OnRemoveChild(string childtag)
        {
            OnChannelRemoveChild(childtag);
            OnNumberChildsChanged(NumberOfChildDTMs);
        }

        bool IFdtChannelSubTopology.ValidateAddChild(string childtag)
        {
            return OnChannelValidateAddChild(childtag);
        }

        bool IFdtChannelSubTopology.ValidateRemoveChild(string childtag)
        {
            return OnChannelValidateRemoveChild(childtag);
        }

        bool IFdtChannelSubTopology.ScanRequest(string invokeId)
        {
            // Scanning is not supported; the request is refused.
            return false;
        }
        #endregion

        public event EventHandler<SerialPortsChangedEventArgs> SerialPortsChanged;

        /// <summary>
        /// Raises the SerialPortsChanged event.
        /// </summary>
        /// <param name="serialPortsChangedEventType">
        /// The type of CommUtilities.SerialPortsChangedEventArgs to pass to subscribers of the event.
        /// </param>
        /// <param name="changedSerialPorts">
        /// The collection of serial ports that changed.
        /// </param>
        public void OnSerialPortsChanged(SerialPortsChangedEventType serialPortsChangedEventType, IEnumerable<string> changedSerialPorts)
        {
            // Same local-copy pattern as OnNumberChildsChanged.
            var serialPortsChanged = SerialPortsChanged;
            if (serialPortsChanged != null)
            {
                serialPortsChanged(this, new SerialPortsChangedEventArgs(serialPortsChangedEventType, changedSerialPorts));
            }
        }
	}
}
