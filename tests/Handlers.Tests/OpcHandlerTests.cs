/*
 * Opens an OpcIOTransportHandler on a comm DTM kernel against a file-based OPC server, then reads
 * and writes items through TransmitJobToDevice. The item values come from a text file written once
 * before the driver opens. Setup and the open driver are shared by all tests in the class, so a
 * write stays visible to later tests. The last test checks that the comm DTM's job manager loads
 * this handler type.
 */
using System;
using System.IO;
using System.Linq;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.OPC.Communication;
using Ixmetia.ProtocolContract;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;
using NUnit.Framework;

namespace Handlers.Tests
{
    public class OpcHandlerTests
    {
        private const string Server = "Test.OpcServer";
        private OpcIOTransportHandler mHandler;

        [OneTimeSetUp]
        public void StartServerAndOpen()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpcServers");
            Directory.CreateDirectory(folder);
            // Item values as name=value lines, in a file named after the server that the selection
            // parameter is set to below.
            File.WriteAllLines(Path.Combine(folder, Server + ".txt"), new[] { "Pump.Speed=1450", "Pump.Setpoint=40" });

            var kernel = (KernelCommDtm)new CommHost().Kernel;
            mHandler = new OpcIOTransportHandler(null, KitLogger.GetErrorLogger(), kernel, DeviceDriverType.OPC, null, "OPC");

            // The server selection (slot 0, id 2) as the comm DTM adds it, set to the test server.
            var manager = ((DRASATOR.DTMLib.Drivers.Parameters)kernel.Parameters).Manager;
            var selection = (Ixmetia.DTMKit.DeviceDescription.Parameter)mHandler.CreateParameters()[0];
            // The added value starts at the parameter's default. The next line replaces it with
            // the server name before OpenDriver is called.
            manager.Add(selection, new ParameterValue(kernel.Localization, selection, manager.InstanceDataSet, selection.GetDefaultValue(0) as string));
            ((Ixmetia.IDTMKitRemote.Kernel.IParameters)manager).GetParameter(0, 2).ProjectValue = Server;

            Assert.IsTrue(mHandler.OpenDriver());
        }

        private ProtocolResponseFrame Send(int functionCode, string data, string itemId)
        {
            var request = new ProtocolRequestFrame(1, null, functionCode, data);
            // Address 1 and the data string go into the frame; the item id travels in the request
            // settings.
            return mHandler.TransmitJobToDevice(request, new RequestSettings(true, CRCEnum.CRC_New, itemId, ParameterDataType.NoType));
        }

        [TestCase("100;", "Pump.Speed", "1450", false)]
        [TestCase("102;", "Pump.Unknown", "OPC_ERROR", true)]
        public void Read_ReturnsTheItemValueOrForAnUnknownItemAnOpcError(string data, string item, string value, bool error)
        {
            // 74 is the read code, the same one Write_ChangesTheItemValue uses to read back.
            ProtocolResponseFrame response = Send(74, data, item);
            Assert.AreEqual(value, response.Data);
            if (error) Assert.IsNotEmpty(response.Error);
        }

        [Test]
        public void Write_ChangesTheItemValue()
        {
            Assert.AreEqual("OPC_WRITE_OK", Send(73, "101;55", "Pump.Setpoint").Data);
            // A write uses code 73 with the new value after the semicolon, and reading the item
            // back shows the change. No other test reads Pump.Setpoint, so this shared change does
            // not affect them.
            Assert.AreEqual("55", Send(74, "101;", "Pump.Setpoint").Data);
        }

        [Test]
        public void CommDtmConfig_LoadsTheOpcHandler()
        {
            // The comm DTM's loader reads Data/CommDTMConfig.xml and loads InstallPath + assembly.
            DRASATOR.LevelControlLib.Configuration.ConfigurationManagerBase.DTMConfigurationCommDTM.InstallPath = AppDomain.CurrentDomain.BaseDirectory;
            // InstallPath is static and stays set to the base directory for the rest of the run.
            var jobManager = new DRASATOR.CommDTM.PumpControl.Communication.IOJobManager((KernelCommDtm)new CommHost().Kernel);

            CollectionAssert.Contains(jobManager.IOTransportHandlers.Cast<object>().Select(h => h.GetType()), typeof(OpcIOTransportHandler));
        }
    }
}
