/*
 * Checks that an EasyKit parameter read puts the parameter id into the request frame text.
 * EasyKitHandler is made with GetUninitializedObject so its base constructor never runs, gets its
 * frame list from Create, and echoes each request back while recording its Data. EasyKitTable
 * wraps that handler and calls the protected OnReadParameter with fixed values, so the test sees
 * exactly the frames the table sent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DTMLib.Communication;
using DRASATOR.EasyKit.Communication;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using Handlers.Tests;
using NUnit.Framework;

namespace CommDTM.Tests
{
    /// <summary>
    /// The EasyKit handler in place of its native library: it keeps each request's frame text and
    /// answers with it. Made without its constructor, which needs an installed EasyKit firmware zip.
    /// </summary>
    class EasyKitHandler : EasyKitIOTransportHandler
    {
        /// <summary>
        /// Holds each request frame's Data in send order; Create sets it, because no constructor or
        /// field initializer runs on the uninitialized object.
        /// </summary>
        public List<string> Frames;
        /// <summary>
        /// Exists only to satisfy the base constructor; Create never calls it.
        /// </summary>
        EasyKitHandler() : base(null, null, null, 0, null, null) { }

        public static EasyKitHandler Create()
        {
            var handler = (EasyKitHandler)FormatterServices.GetUninitializedObject(typeof(EasyKitHandler));
            handler.Frames = new List<string>();
            return handler;
        }

        /// <summary>
        /// Echoes the request's function code and data as the reply, so the read gets an answer
        /// without a device.
        /// </summary>
        protected override ProtocolResponseFrame OnTransmitJobToDevice(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            Frames.Add(protocolRequestFrame.Data);
            return new ProtocolResponseFrame { FunctionCode = protocolRequestFrame.FunctionCode, Data = protocolRequestFrame.Data };
        }
    }

    class EasyKitTable : DeviceTableManagerEasyKit
    {
        public EasyKitTable(EasyKitHandler handler)
            : base(DeviceProtocolType.EasyKit, KitLogger.GetErrorLogger(), (DRASATOR.DTMLib.Engine.Kernel)new CommHost().Kernel, handler) { }

        public string Read(int internalId)
        {
            // The 247, UInt16 and empty settings are fixed and only the id varies; the out values
            // are dropped since only the frame sent is checked.
            return OnReadParameter(247, internalId, ParameterDataType.UInt16, new ProtocolSettings(), false, out _, out _, out _);
        }
    }

    public class EasyKitDeviceTableTests
    {
        [Test]
        public void ParameterReadFrameCarriesTheParameterId()
        {
            var handler = EasyKitHandler.Create();
            var table = new EasyKitTable(handler);

            table.Read(4640);
            table.Read(65562);

            // Both ids appear in decimal followed by a semicolon; 65562 is above the UInt16 range,
            // so the id in the frame is not cut to the parameter's data type.
            Assert.That(handler.Frames, Is.EqualTo(new[] { "4640;", "65562;" }));
        }
    }
}
