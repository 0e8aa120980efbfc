/*
 * Unit tests for the DTM kit's building blocks: CRC byte order, the IO job queue, number decoding,
 * system tag lists, parameter checks, persist stream and XML packing, FDT attribute names,
 * connection lookup, label copies and the communication channel. Most tests build the object under
 * test directly. The channel tests use the private AnsweringChannel, which accepts each disconnect
 * at once, and the private Topology container, which answers child nodes only for the path
 * pump/ch. The child lookup also needs FdtDocumentTests.Host with an environment set, so the
 * channel can reach Topology through that DTM's kernel.
 */
using System.Runtime.Serialization;
using System.Xml;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Drivers.RS232;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;
using Jigfdt.Fdt100;
using ParameterDataType = Ixmetia.ProtocolContract.ParameterDataType;
using NUnit.Framework;

namespace DTMKit.Tests
{
    public class DTMKitTests
    {
        // Modbus: a read holding registers request; CCITT: CRC-16/CCITT-FALSE of "123456789" is 0x29B1.
        [TestCase(CRCTool.CRCCode.Modbus, new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A }, 0xCDC5UL, new byte[] { 0xC5, 0xCD }, TestName = "ModbusCrcOfReadHoldingRegistersIsCdC5")]
        [TestCase(CRCTool.CRCCode.CRC_CCITT, new byte[] { 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39 }, 0x29B1UL, new byte[] { 0x29, 0xB1 }, TestName = "CcittCrcIsSentHighByteFirst")]
        public void CrcIsSentInTheCodesByteOrder(CRCTool.CRCCode code, byte[] frame, ulong value, byte[] sent)
        {
            var crc = new CRCTool();
            crc.Init(code);
            // crctablefast returns the CRC as a number and CalculateCRCFast returns the two bytes
            // to send: for Modbus 0xCDC5 goes low byte first as C5 CD, for CCITT 0x29B1 goes high
            // byte first as 29 B1.
            Assert.That(crc.crctablefast(frame), Is.EqualTo(value));
            Assert.That(crc.CalculateCRCFast(frame), Is.EqualTo(sent));
        }

        [Test]
        public void IoJobsRunHighPriorityFirstThenInOrder()
        {
            var requests = new RequestManager();
            // The first flag sets the type (true gave Up and false Down in the asserts below), the
            // second marks high priority, and the last argument is the request id.
            Job a = requests.Add(true, false, "<a/>", null, "a", "r1");
            Job b = requests.Add(false, false, "<b/>", null, "b", "r2");
            Job high = requests.Add(true, true, "<h/>", null, "h", "r3");

            // NextJob(true) looks only at high priority jobs, so high comes out first although it
            // was added last, and the next such call finds none.
            Assert.That(requests.NextJob(true), Is.SameAs(high));
            Assert.That(requests.NextJob(true), Is.Null, "only high priority jobs were asked for");
            // NextJob(false) takes the remaining jobs in the order they were added.
            Assert.That(requests.NextJob(false), Is.SameAs(a));
            Assert.That(requests.NextJob(false), Is.SameAs(b));
            Assert.That(a.Type, Is.EqualTo(Job.JobType.Up));
            Assert.That(b.Type, Is.EqualTo(Job.JobType.Down));
            // Get finds a job by its invokeId even after NextJob has handed it out.
            Assert.That(requests.Get(b.invokeId), Is.SameAs(b));
        }

        [Test]
        public void JobIsLastOfItsRequestOnlyWhenNoOtherJobOfItIsLeft()
        {
            var requests = new RequestManager();
            // Both jobs share the request id "req", so whether a job is last depends on the other
            // one.
            Job first = requests.Add(true, false, "<a/>", null, "a", "req");
            Job second = requests.Add(true, false, "<b/>", null, "b", "req");
            requests.NextJob(false);
            // second is still pending under the same request, so first is not the last.
            Assert.That(requests.IsLastJobOfRequest(first), Is.False);
            requests.Remove(first);
            requests.NextJob(false);
            // After first is removed and second is taken, no other job of "req" is left.
            Assert.That(requests.IsLastJobOfRequest(second), Is.True);
        }

        [Test]
        public void DeviceNumbersAreDecodedAtTheirFullWidth()
        {
            // UInt24 reads three bytes little endian: 01 02 03 gives 0x030201, keeping the third
            // byte.
            Assert.That(ParameterDataTypeUtil.GetNumeralValueFromLittleEndianBytes(new byte[] { 0x01, 0x02, 0x03 }, ParameterDataType.UInt24),
                Is.EqualTo(0x030201u));
            // Int64 joins eight hex byte strings most significant first: 00 00 00 01 00 00 00 02
            // gives 0x100000002, a value that needs more than 32 bits.
            Assert.That(ParameterDataTypeUtil.ConvertHexStringArrayToParameterValue(new[] { "00", "00", "00", "01", "00", "00", "00", "02" }, ParameterDataType.Int64),
                Is.EqualTo(0x100000002L));
        }

        [Test]
        public void ChildAndParentSystemTagListsAreKeptApart()
        {
            var tags = new XMLDTMSystemTagList(new Ixmetia.DTMKit.XML.Manager(new LocalizationManager()));
            // Parent and child tags sit in separate DtmSystemTagList elements, so Load has to file
            // each tag by its enclosing list.
            Assert.That(tags.Load("<FDT xmlns=\"x-schema:DTMSystemTagListSchema.xml\">" +
                "<DtmParentList><DtmSystemTagList><DtmSystemTag systemTag=\"parent\"/></DtmSystemTagList></DtmParentList>" +
                "<DtmChildList><DtmSystemTagList><DtmSystemTag systemTag=\"child1\"/><DtmSystemTag systemTag=\"child2\"/></DtmSystemTagList></DtmChildList></FDT>"), Is.True);
            Assert.That(tags.DtmChildList, Is.EqualTo(new[] { "child1", "child2" }));
            Assert.That(tags.DtmParentList, Is.EqualTo(new[] { "parent" }));
        }

        private class FourCharacterText : ParameterString
        {
            /// <summary>
            /// Passes 4 to the base; the test below shows six characters fail and three pass
            /// against it.
            /// </summary>
            public FourCharacterText(ILocalizationManager localization) : base(localization, 4) { }
        }

        [Test]
        public void RemoteCheckMeasuresTheProposedText()
        {
            var localization = new LocalizationManager();
            var text = new FourCharacterText(localization);
            var dataSet = new ParameterDataSet(localization, null, false);
            // The stored "ab" is valid, so the result depends only on the proposed text.
            dataSet.Add(text, "ab");
            string info;
            // "abcdef" has six characters, more than four, so the check fails; "abc" has three and
            // passes.
            Assert.That(dataSet.Read(text).CheckValidityForRemote("abcdef", out info), Is.False);
            Assert.That(dataSet.Read(text).CheckValidityForRemote("abc", out info), Is.True);
        }

        private class Number : ParameterNumber
        {
            public Number(ILocalizationManager localization) : base(localization) { }
        }

        [Test]
        public void LinkedLimitsWithoutValueInTheDataSetFallBackToTheFixedOnes()
        {
            var localization = new LocalizationManager();
            // Both limits are linked to parameters that are never added to dataSet.
            var number = new Number(localization) { MaximumParam = new Number(localization), MinimumParam = new Number(localization) };
            var dataSet = new ParameterDataSet(localization, null, false);
            dataSet.Add(number, 1.0);
            // With no value for the linked limits in the data set, both limits come out as 0.0,
            // the fixed limits of a Number made without any.
            Assert.That(number.GetMaximum(dataSet), Is.EqualTo(0.0));
            Assert.That(number.GetMinimum(dataSet), Is.EqualTo(0.0));
        }

        [Test]
        public void PersistStreamRecordReadsBackWhatWasWritten()
        {
            string saved = "<Parameters><P id=\"1a\">42</P></Parameters>";
            // The string goes through the persist stream encoding and must come back equal.
            byte[] bytes = Codec.ObjectToByteArray(saved);
            Assert.That(Codec.ByteArrayToObject(bytes), Is.EqualTo(saved));
        }

        [Test]
        public void PersistStreamWithForeignHeaderIsRejected()
        {
            byte[] bytes = Codec.ObjectToByteArray("x");
            // Overwriting the first byte breaks the stream's header, which must raise
            // SerializationException rather than return an object.
            bytes[0] = 0x7F;
            Assert.Throws<SerializationException>(() => Codec.ByteArrayToObject(bytes));
        }

        [Test]
        public void SerializerPackUnpackRoundTrip()
        {
            string packed = Serializer.Pack(new[] { "a", "b" });
            // The packed text has no XML declaration, and unpacking it as string[] gives back the
            // same two items.
            Assert.That(packed, Does.Not.Contain("<?xml"));
            Assert.That(Serializer.UnPack(packed, typeof(string[])), Is.EqualTo(new[] { "a", "b" }));
        }

        [Test]
        public void UserMessageDocumentUsesFdtSchemaNames()
        {
            var manager = new Ixmetia.DTMKit.XML.Manager(new LocalizationManager());
            // The enum values are written as their member names under the FDT attribute names
            // checked below.
            var message = new XMLUserMessage(manager, MessageButtonsEnum.buttonsYesNo, MessageDefaultEnum.buttonYes,
                MessageTypesEnum.messageQuestion, "Title", "Go online?");
            var doc = new XmlDocument();
            doc.LoadXml(message.XML);
            XmlNode node = doc.GetElementsByTagName("FDTUserMessage")[0];
            Assert.That(node.Attributes["messageType"].Value, Is.EqualTo("messageQuestion"));
            Assert.That(node.Attributes["messageButtons"].Value, Is.EqualTo("buttonsYesNo"));
            Assert.That(node.Attributes["messageDefault"].Value, Is.EqualTo("buttonYes"));
        }

        [Test]
        public void StatesAreWrittenAsFdtAttributes()
        {
            // Each state gives a leading space and an fdt-prefixed attribute, so the text can be
            // appended straight into an element's tag.
            Assert.That(Util.ToXML(DataSetState.ValidModified), Is.EqualTo(" fdt:dataSetState=\"validModified\""));
            Assert.That(Util.ToXML(StorageState.Persistent), Is.EqualTo(" fdt:storageState=\"persistent\""));
        }

        [Test]
        public void UserLevelIsReadFromTheFrameDocument()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<User userLevel=\"maintenance\"/>");
            Assert.That(Util.UserLevelFromXML(doc.DocumentElement), Is.EqualTo(UserLevel.Maintenance));
            // Without a userLevel attribute the level falls back to Observer.
            doc.LoadXml("<User/>");
            Assert.That(Util.UserLevelFromXML(doc.DocumentElement), Is.EqualTo(UserLevel.Observer));
        }

        [Test]
        public void ChangedConnectionIsFoundOnlyUnderItsNewReference()
        {
            var manager = new IOManager(null);
            // NewConnection returns the connection the manager keeps; its first reference is saved
            // to check that the old key is dropped.
            Connection connection = manager.NewConnection(new Connection(null, "connect-1", "uuid"));
            string first = connection.CommunicationReference;
            // Change re-keys the same connection: the old reference no longer finds it, the new
            // one does, and the count stays at one.
            manager.Change(connection, "reference");
            Assert.That(manager.Get(first), Is.Null);
            Assert.That(manager.Get("reference"), Is.SameAs(connection));
            Assert.That(manager.NConnections, Is.EqualTo(1));
        }

        [Test]
        public void LabelCopyKeepsTheHintAndTheTextsOfEachLanguage()
        {
            var label = new Ixmetia.DTMKit.Localisation.Label("Speed", "Pump speed", "Stop the pump first");
            label.Text.Add("de", "Drehzahl");
            label.Help.Add("de", "Pumpendrehzahl");
            label.Hint.Add("de", "Pumpe zuerst anhalten");

            var copy = label.Copy();

            Assert.That(copy.Text.Values["de"], Is.EqualTo("Drehzahl"));
            Assert.That(copy.Help.Values["de"], Is.EqualTo("Pumpendrehzahl"));
            Assert.That(copy.Hint, Is.Not.Null);
            Assert.That(copy.Hint.Values["de"], Is.EqualTo("Pumpe zuerst anhalten"));
        }

        [Test]
        public void DisconnectAnsweredAtOnceCarriesTheDisconnectRequestsInvokeId()
        {
            var channel = new AnsweringChannel();
            var events = new CommunicationEvents();
            Connection connection = channel.Add(new Connection(events, "connect-1", "uuid"));
            // OnDisconnectRequest passes the document through and OnDisconnect succeeds at once,
            // so by the time DisconnectRequest returns the response event has carried this call's
            // invoke id.
            Assert.That(((IFdtCommunication)channel).DisconnectRequest("disconnect-2", connection.CommunicationReference), Is.True);
            Assert.That(events.DisconnectInvokeId, Is.EqualTo("disconnect-2"));
        }

        [Test]
        public void ChannelAsksTheFrameForItsChildrenByTheFullChannelPath()
        {
            var dtm = new FdtDocumentTests.Host();
            ((IDtm)dtm).Environment("pump", new Topology());
            // ChanRef "ch" under the system tag "pump" set by Environment forms pump/ch, the only
            // path for which Topology returns a child.
            var channel = new AnsweringChannel(dtm.Kernel) { ChanRef = "ch" };
            Assert.That(channel.Children, Is.EqualTo(new[] { "child" }));
        }

        private class Topology : IFdtContainer, IFdtTopology
        {
            /// <summary>
            /// Any other path gets an empty FDT document, so asking with a wrong path yields no
            /// children and the assertion fails.
            /// </summary>
            public string GetChildNodes(string systemTag, string channelPath) => channelPath != "pump/ch" ? "<FDT/>" :
                "<FDT><DtmChildList><DtmSystemTagList><DtmSystemTag systemTag=\"child\"/></DtmSystemTagList></DtmChildList></FDT>";
            public bool SaveRequest(string systemTag) => true;
            public bool LockDataSet(string systemTag) => true;
            public bool UnlockDataSet(string systemTag) => true;
            public string GetXmlSchemaPath() => "";
            public IDtm GetDtmForSystemTag(string systemTag) => null;
            public bool ReleaseDtmForSystemTag(string systemTag) => true;
            public string GetParentNodes(string systemTag) => null;
            public string CreateChild(string deviceType, string channelPath) => null;
            public bool DeleteChild(string systemTag, string channelPath) => false;
        }

        private class AnsweringChannel : CommunicationChannel
        {
            public AnsweringChannel(Kernel kernel = null) : base(kernel) { }
            /// <summary>
            /// Exposes the protected Childs list for the assertion.
            /// </summary>
            public string[] Children => Childs;
            /// <summary>
            /// Registers a connection straight in the protected connection manager, without a
            /// connect request.
            /// </summary>
            public Connection Add(Connection connection) => mManager.NewConnection(connection);
            /// <summary>
            /// Returns the request document unchanged.
            /// </summary>
            protected override string OnDisconnectRequest(string xmldoc, ref DocumentHandler doc) => xmldoc;
            /// <summary>
            /// Succeeds with a fixed response, so each disconnect completes at once.
            /// </summary>
            protected override bool OnDisconnect(Connection con, DocumentHandler doc, ref string response)
            {
                response = "<DisconnectResponse/>";
                return true;
            }
            /// <summary>
            /// Refuses any connection made through the connect path; tests add connections through
            /// Add instead.
            /// </summary>
            protected override bool OnNewConnection(Connection c, string xmldoc, ref string response) => false;
            protected override bool OnFirstConnection(Connection c) => true;
            protected override void OnLastConnectionClosed() { }
            protected override string OnTransactionRequest(string xmldoc, ref DocumentHandler doc) => null;
            protected override bool OnTransaction(string invokeId, Connection connection, DocumentHandler doc) => false;
            protected override System.Guid[] SupportedProtocols => new System.Guid[0];
        }

        private class CommunicationEvents : IFdtCommunicationEvents
        {
            /// <summary>
            /// Invoke id of the last disconnect response; null until one arrives.
            /// </summary>
            public string DisconnectInvokeId;
            public void OnAbort(string communicationReference) { }
            public void OnConnectResponse(string invokeId, string response) { }
            public void OnDisconnectResponse(string invokeId, string response) => DisconnectInvokeId = invokeId;
            public void OnTransactionResponse(string invokeId, string response) { }
        }
    }
}
