using System.Collections.Generic;
using System.Xml;
using Jigfdt.Fdt100;

namespace HartLib.Tests
{
    /// <summary>
    /// HART channel stand-in: connects at once and answers each DataExchangeRequest with the data
    /// bytes the device table holds for its command number.
    /// </summary>
    internal class HartChannel : IFdtCommunication
    {
        const string Head = "<FDT xmlns=\"x-schema:FDTHARTCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">";
        IFdtCommunicationEvents mCallback;

        public Dictionary<int, string> Device { get; } = new Dictionary<int, string>();
        public List<string> Requests { get; } = new List<string>();

        public bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string document)
        {
            mCallback = callback;
            callback.OnConnectResponse(invokeId, Head + "<ConnectResponse communicationReference=\"hart1\"><ShortAddress shortAddress=\"0\"/></ConnectResponse></FDT>");
            return true;
        }

        public bool TransactionRequest(string invokeId, string document)
        {
            Requests.Add(document);
            var request = new XmlDocument();
            request.LoadXml(document);
            string command = ((XmlElement)request.GetElementsByTagName("DataExchangeRequest")[0]).GetAttribute("commandNumber");
            mCallback.OnTransactionResponse(invokeId, Head + $"<DataExchangeResponse commandNumber=\"{command}\" communicationReference=\"hart1\">" +
                $"<fdt:CommunicationData byteArray=\"{Device[int.Parse(command)]}\"/></DataExchangeResponse></FDT>");
            return true;
        }

        public void Abort(string communicationReference) { }
        public bool DisconnectRequest(string invokeId, string document) => true;
        public bool SequenceBegin(string document) => false;
        public bool SequenceStart(string document) => false;
        public bool SequenceEnd(string document) => false;
        public string GetSupportedProtocols() => null;
    }
}
