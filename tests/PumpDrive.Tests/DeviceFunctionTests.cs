/*
 * Checks that a DeviceFunction which read a failed response reports an error, and that reading and
 * executing a successful response afterwards clears both Error and ErrorInfo.
 */
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using DRASATOR.PumpDriveLib.Parameter;
using Ixmetia.Common.Localization;
using NUnit.Framework;

namespace PumpDrive.Tests
{
    [TestFixture]
    public class DeviceFunctionTests
    {
        /// <summary>
        /// Builds a data exchange response with a one-byte payload whose communicationError
        /// attribute carries the given text; the test uses an empty text for the successful case.
        /// </summary>
        private static string Response(string error) =>
            "<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DataExchangeResponse communicationReference=\"1\" slaveAddress=\"1\" functionCode=\"5\" communicationError=\"" + error +
            "\"><fdt:CommunicationData byteArray=\"00\"/></DataExchangeResponse></FDT>";

        [Test]
        public void OnExecuted_SuccessAfterAFailureClearsTheError()
        {
            var function = new DeviceFunction(FunctionCodes.WriteSingleCoil, new Ixmetia.DTMKit.XML.Manager(new LocalizationManager()));
            function.FromXML(Response("Timeout"));
            function.OnExecuted();
            Assert.That(function.Error, Is.True);

            function.FromXML(Response(""));
            function.OnExecuted();

            Assert.That(function.Error, Is.False);
            Assert.That(function.ErrorInfo, Is.Empty);
        }
    }
}
