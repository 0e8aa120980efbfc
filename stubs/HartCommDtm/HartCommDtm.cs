// Stands in for a HART communication DTM (another vendor's component, with its HART modem): a root
// DTM with one channel that gives its child DTMs IFdtCommunication for the HART protocol. A connect
// to the polling address of the device in its table gets a communication reference; each
// DataExchangeRequest is answered by that device (HartDevice). The table is positioner.txt beside
// this assembly, or the file $HART_DEVICE_TABLE names. Documents follow the FDT HART
// communication schema as the HART DTMs read them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;
using Jigfdt.Fdt100;

namespace HartCommDtm
{
    [ProgId("HartCommDtm.Modem")]
    public class Modem : IDtm, IDtmChannel
    {
        HartChannel mChannel;

        public bool Environment(string systemTag, IFdtContainer container)
        {
            string table = System.Environment.GetEnvironmentVariable("HART_DEVICE_TABLE") ?? Path.Combine(Path.GetDirectoryName(typeof(Modem).Assembly.Location), "positioner.txt");
            mChannel = new HartChannel(systemTag + "/HART", HartDevice.Load(table));
            return true;
        }

        public bool InitNew(string deviceType) => true;
        public bool Config(string user) => true;
        public bool SetLanguage(int languageId) => true;
        public bool PrivateDialogEnabled(bool value) => true;
        /// <summary>On the PC's own port: a root DTM gets no communication.</summary>
        public bool SetCommunication(IFdtCommunication communication) => communication == null;
        public bool PrepareToReleaseCommunication() => true;
        public bool ReleaseCommunication() => true;
        public bool PrepareToDelete() => true;
        public bool PrepareToRelease() => true;
        public bool InvokeFunctionRequest(string invokeId, string functionCall) => false;
        public string GetFunctions(string operationState) => "<FDT xmlns=\"x-schema:DTMFunctionsSchema.xml\"/>";

        public IFdtChannelCollection GetChannels() => new Channels(mChannel);

        class Channels : IFdtChannelCollection
        {
            readonly IFdtChannel[] mList;
            public Channels(IFdtChannel channel) { mList = new[] { channel }; }
            public IFdtChannel get_Item(ref object item) => mList[Convert.ToInt32(item) - 1];
            public int Count => mList.Length;
            public IEnumerator GetEnumerator() => mList.GetEnumerator();
        }
    }

    /// <summary>The modem's channel: HART connections to the device, answered at once.</summary>
    public class HartChannel : IFdtChannel, IFdtCommunication
    {
        public const string HartProtocol = "036D1498-387B-11D4-86E1-00E0987270B9";
        const string Head = "<FDT xmlns=\"x-schema:FDTHARTCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">";

        readonly string mPath;
        readonly HartDevice mDevice;
        readonly Dictionary<string, IFdtCommunicationEvents> mConnections = new Dictionary<string, IFdtCommunicationEvents>();
        int mReferences;

        public HartChannel(string path, HartDevice device)
        {
            mPath = path;
            mDevice = device;
        }

        /// <summary>The DataExchangeRequest documents received, in order.</summary>
        public List<string> Requests { get; } = new List<string>();

        public string GetChannelPath() => mPath;
        public string GetChannelParameters(string path, string protocolId) => "<FDT/>";
        public bool SetChannelParameters(string path, string document, string protocolId) => false;

        public string GetSupportedProtocols() =>
            "<FDT xmlns=\"x-schema:DTMProtocolsSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><fdt:BusCategories><fdt:BusCategory busCategory=\"" + HartProtocol + "\"/></fdt:BusCategories></FDT>";

        /// <summary>&lt;ConnectRequest fdt:tag&gt;&lt;ShortAddress shortAddress/&gt;: connects when the device answers at that polling address.</summary>
        public bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string document)
        {
            if (!string.Equals(protocolId, HartProtocol, StringComparison.OrdinalIgnoreCase)) return false;
            var request = Element(document, "ConnectRequest");
            var address = (XmlElement)request.GetElementsByTagName("ShortAddress")[0];
            string tag = SecurityElement.Escape(request.GetAttribute("tag", "x-schema:FDTDataTypesSchema.xml"));
            // A connect to any other short address gets a CommunicationError straight away. A real
            // modem gives up only after polling that address and getting no answer.
            if (address == null || address.GetAttribute("shortAddress") != mDevice.PollingAddress.ToString())
            {
                callback.OnConnectResponse(invokeId, Head + "<fdt:CommunicationError communicationError=\"no device answers at short address " +
                    SecurityElement.Escape(address?.GetAttribute("shortAddress")) + "\"/></FDT>");
                return true;
            }
            string reference = "hart-" + ++mReferences;
            mConnections[reference] = callback;
            callback.OnConnectResponse(invokeId, Head + $"<ConnectResponse fdt:tag=\"{tag}\" communicationReference=\"{reference}\" preambleCount=\"5\" primaryMaster=\"1\">" +
                $"<ShortAddress shortAddress=\"{mDevice.PollingAddress}\"/></ConnectResponse></FDT>");
            return true;
        }

        /// <summary>&lt;DataExchangeRequest commandNumber communicationReference&gt;, data bytes in fdt:CommunicationData byteArray on a write.</summary>
        public bool TransactionRequest(string invokeId, string document)
        {
            Requests.Add(document);
            var request = Element(document, "DataExchangeRequest");
            string reference = request.GetAttribute("communicationReference");
            if (!mConnections.TryGetValue(reference, out var callback)) return false;
            int command = int.Parse(request.GetAttribute("commandNumber"));
            var data = (XmlElement)request.GetElementsByTagName("CommunicationData", "*")[0];
            string hex = data?.GetAttribute("byteArray") ?? "";
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            var answer = mDevice.Answer(command, bytes, out byte responseCode);
            // The reply reaches the callback before this call returns, and its device status and
            // communication status are always 0. Over a real HART modem, the reply arrives only
            // after the transaction on the wire, and its status bytes carry the field device's
            // status and any communication error.
            callback.OnTransactionResponse(invokeId, Head + $"<DataExchangeResponse commandNumber=\"{command}\" communicationReference=\"{reference}\">" +
                $"<fdt:CommunicationData byteArray=\"{BitConverter.ToString(answer).Replace("-", "")}\"/>" +
                $"<Status deviceStatus=\"0\"><CommunicationStatus value=\"0\"/><CommandResponse value=\"{responseCode}\"/></Status></DataExchangeResponse></FDT>");
            return true;
        }

        public bool DisconnectRequest(string invokeId, string document)
        {
            string reference = Element(document, "DisconnectRequest").GetAttribute("communicationReference");
            if (!mConnections.TryGetValue(reference, out var callback)) return false;
            mConnections.Remove(reference);
            callback.OnDisconnectResponse(invokeId, Head + $"<DisconnectResponse communicationReference=\"{reference}\"/></FDT>");
            return true;
        }

        public void Abort(string communicationReference) => mConnections.Remove(communicationReference);
        public bool SequenceBegin(string document) => true;
        public bool SequenceStart(string document) => true;
        public bool SequenceEnd(string document) => true;

        static XmlElement Element(string document, string name)
        {
            var d = new XmlDocument();
            d.LoadXml(document);
            return (XmlElement)d.GetElementsByTagName(name)[0] ?? throw new ArgumentException("no " + name + " in " + document);
        }
    }
}
