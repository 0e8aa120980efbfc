using System.Collections.Generic;
using System.Text;
using DRASATOR.CommDTM.PumpControl.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Trace;
using Handlers.Tests;
using NUnit.Framework;

namespace CommDTM.Tests
{
    /// <summary>The service protocol handler on a fake device in place of its serial driver.</summary>
    class ServiceHandler : StandardIOTransportHandler
    {
        public ServiceHandler() : base(null, KitLogger.GetErrorLogger(), new CommHost().Kernel, DeviceDriverType.RS232, null, "Service") { }
        protected override IDriver OnCreateRS232Driver() => new FakeDevice(DeviceTableTests.Answer);
    }

    public class DeviceTableTests
    {
        // Reply bodies by function code: 17 device id (decimal), 15 product id, 72 execute function
        // (65562 = firmware version), 77 variant code, 74 read by id (1984 = parameter set).
        static readonly Dictionary<string, string> Replies = new Dictionary<string, string>
        {
            ["17"] = "17;4660;", ["15"] = "15;PC-100;", ["72"] = "72;65562;V2.05;", ["77"] = "77;A1;", ["74"] = "74;12345;",
        };

        /// <summary>Answers "$0;fc;data\r\n" with "$LLL;" + body + 4 CRC digits (unchecked without CRC) + CR.</summary>
        public static byte[] Answer(byte[] request)
        {
            if (!Replies.TryGetValue(Encoding.ASCII.GetString(request).Split(';')[1], out var body)) return null;
            return Encoding.ASCII.GetBytes("$" + (body.Length + 9).ToString("D3") + ";" + body + "0000\r");
        }

        [Test]
        public void ServiceProtocolPingAndBuildFillTheHmiEntryFromTheReplies()
        {
            var handler = new ServiceHandler();
            var ping = new PingInformation();
            handler.Ping(ref ping);

            Assert.That(handler.BuildDeviceTable(false), Is.True);
            var table = (DeviceTable)handler.DeviceTable;
            Assert.That(table.DeviceConnected && table.HmiExists, Is.True);
            Assert.That(table.ProtocolType, Is.EqualTo(DeviceProtocolType.DrasatorService));
            var hmi = table.HmiEntry;
            Assert.That(hmi.DeviceId, Is.EqualTo(4660));   // decimal on the wire, passed on as hex text
            Assert.That(hmi.ProductID, Is.EqualTo("PC-100"));
            Assert.That(hmi.FirmwareVersion, Is.EqualTo("V2.05"));
            Assert.That(hmi.VariantCode, Is.EqualTo("A1"));
            Assert.That(hmi.ParameterSet, Is.EqualTo("1.2345"));
            Assert.That(hmi.SerialNumber.Number, Is.Empty);   // the service protocol has no serial read
            Assert.That(hmi.IsDDFInvalid, Is.False);
            Assert.That(hmi.CRCCalcMode, Is.EqualTo(CRCEnum.CRC_New));   // the device id read answered
        }
    }
}
