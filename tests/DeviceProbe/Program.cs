// Talks to a device on a serial port through the comm DTM's own driver (DRASATORDriver, 38400 8E1)
// and its protocol command classes: identification, read, write and read-back of one parameter.
// Prints "key=value" lines. Usage: mono DeviceProbe.exe <service|drasatormodbus|servicem|reel> <port>
// or: mono DeviceProbe.exe detector <port>... (the automatic scan's DeviceAndComPortDetector on each port)
// (on a pty: LD_PRELOAD=libptyshim.so, see stubs/DeviceSimulator/run-device.sh).
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.CommDTM.PumpControl.Communication;
using DRASATOR.CommDTM.PumpDrive.Communication.Reel;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.ExtensionPlugIn.AutomaticScan;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using log4net;

namespace DeviceProbe
{
    static class Program
    {
        static readonly ProtocolSettings Timing = new ProtocolSettings(100, 1000, 0, 1);

        static int Main(string[] args)
        {
            if (args[0] == "detector") { Detector(args); return 0; }
            // The port is set here and opened through CommBase.Open: IDriver.Open would read it from
            // the comm DTM's parameters, which exist only in a kernel the FDT frame has set up.
            var driver = new DRASATORDriver(null, LogManager.GetLogger("io"));
            driver.Settings.PortName = args[1];
            if (!driver.Open()) { Console.WriteLine("open=failed"); return 1; }
            try
            {
                switch (args[0])
                {
                    case "service": Service(driver); break;
                    case "drasatormodbus": DrasatorModbus(driver); break;
                    case "servicem": ServiceM(driver); break;
                    case "reel": Reel(driver); break;
                    default: Console.WriteLine("unknown family " + args[0]); return 2;
                }
                return 0;
            }
            finally { ((IDriver)driver).Close(); }
        }

        // ASCII service protocol through the framing of the comm DTM's StandardIOTransportHandler
        // (OnTransmitJobToDevice). Its constructors need a configured comm DTM kernel (FDT InitNew with a
        // frame), so the handler is made without one and given just its driver and IO logger: the parts
        // that framing uses. Identification (17 device id, 15 product id) without CRC, as LowLevelIOWrapper
        // sends it; read 74 / write 73 of parameter 1001 and read-back with the CRC-16 of CRC_New.
        static void Service(IDriver d)
        {
            var h = FormatterServices.GetUninitializedObject(typeof(StandardIOTransportHandler));
            typeof(DRASATOR.DTMLib.Drivers.IOTransportHandler).GetField("mDriver", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(h, d);
            typeof(DRASATOR.DTMLib.Drivers.IOTransportHandler).GetField("IOResultLogger", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(h, new KitLogger("io"));
            var transmit = typeof(StandardIOTransportHandler).GetMethod("OnTransmitJobToDevice", BindingFlags.Instance | BindingFlags.NonPublic);
            ProtocolResponseFrame Job(int fc, string data, CRCEnum crc) =>
                (ProtocolResponseFrame)transmit.Invoke(h, new object[] { new ProtocolRequestFrame(247, null, fc, data), new RequestSettings(true, crc), Timing });
            Print("deviceid", Job(17, "", CRCEnum.CRC_None).Data);
            Print("product", Job(15, "", CRCEnum.CRC_None).Data);
            Print("read", Job(74, "1001;", CRCEnum.CRC_New).Data);
            var w = Job(73, "1001;1600;", CRCEnum.CRC_New);
            Print("write", w.IsAcknowledge ? "ok" : w.Error + " " + w.NackErrorCode);
            Print("readback", Job(74, "1001;", CRCEnum.CRC_New).Data);
        }

        static void Print(string key, object value) => Console.WriteLine(key + "=" + value);

        // What ScanManager asks of each port: is it there, and does a PumpDrive answer the Reel ping on it.
        static void Detector(string[] args)
        {
            var log = LogManager.GetLogger("scan");
            foreach (var port in args.Skip(1))
            {
                Print(port + ".available", DeviceAndComPortDetector.IsComPortAvailable(port, log));
                Print(port + ".connected", DeviceAndComPortDetector.CheckIsPumpDriveREELDeviceConnected(port, log, out var ping));
                Print(port + ".ping", $"hmi {ping.IsHmi} serverids {ping.ServerIdsValue} boot {ping.IsDeviceInBootmode} {ping.DeviceProtocolType}");
            }
        }

        // DRASATOR Modbus: identification objects by service code (17 device id, 15 product, 61 serial),
        // then fc 74/73 on parameter 1001 (UInt16), values encrypted with the identified device's keys.
        static void DrasatorModbus(IDriver d)
        {
            string Ident(ProtocolCommand c) => c.Execute(new ProtocolRequestFrame(247, null, 0, ""), new RequestSettings(true, ParameterDataType.UInt8, CRCEnum.CRC_None), Timing).Data;
            string id = Ident(new GetDeviceIdModbusCommand(d)), serial = Ident(new DeviceIdentificationModbusCommand(d, (byte)DeviceIdentificationCode.DeviceSerial));
            Print("deviceid", id);
            Print("product", Ident(new GetProductIdModbusCommand(d)));
            KeyEncryption(d, uint.Parse(id), serial);
            var settings = new RequestSettings(true, ParameterDataType.UInt16, CRCEnum.Modbus);
            string Read() => new ReadSingleParameterDrasatorModbus(d, false).Execute(new ProtocolRequestFrame(247, null, 74, "1001;"), settings, Timing).Data;
            Print("read", Read());
            var w = new WriteSingleParameterDrasatorModbus(d, false).Execute(new ProtocolRequestFrame(247, null, 73, "1001;1600;"), settings, Timing);
            Print("write", string.IsNullOrEmpty(w.Error) ? "ok" : w.Error);
            Print("readback", Read());
        }

        // What DeviceTableManagerModbus.OnEncryptionInformationAvailable does once the device is identified.
        static void KeyEncryption(IDriver d, uint deviceId, string serial)
        {
            var asm = typeof(ReadSingleParameterDrasatorModbus).Assembly;
            var keys = asm.GetType("DRASATOR.CommDTM.DeviceTypes.PumpMeter.Settings");
            object Key(string n) => keys.GetField(n, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            asm.GetType("DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.DrasatorModbusEncryption")
               .GetMethod("SetEncryptionSettings", BindingFlags.Static | BindingFlags.NonPublic, null,
                   new[] { typeof(IDriver), typeof(byte[]), typeof(byte[]), typeof(byte[]), typeof(uint?), typeof(string) }, null)
               .Invoke(null, new[] { d, Key("A"), Key("B"), Key("S"), deviceId, serial });
        }

        // Service/M: extended identification (0x2B/0x0E objects), then 0x41/0x42 on parameter 1001.
        static void ServiceM(IDriver d)
        {
            var ident = new ReadDeviceIdentificationExtendedCommand((IDriverTransaction)d, new StringBuilder()).ReadExtendedDeviceIdentification(Timing);
            Print("protocol", ident.GetDeviceIdentificationInfo(0x80));
            Print("deviceid", Convert.ToInt32(ident.GetDeviceIdentificationInfo(0x81), 16));
            string Read() => new ReadSingleParameterDrasatorServiceMCommand(d, false).ReadParameter(0, 1001, ParameterDataType.UInt16, Timing).Value;
            Print("read", Read());
            Print("write", new WriteSingleParameterDrasatorServiceMCommand(d, false).WriteParameter(0, 1001, "1600", ParameterDataType.UInt16, Timing).Succeeded ? "ok" : "failed");
            Print("readback", Read());
        }

        // Reel Modbus (PumpDrive) through DeviceIOHandlerReel: found devices (0x443E, what the PumpDrive
        // identification reads) and software version (0x0010), then the server guard time (0x40E2) read
        // with FC03, written with FC16 as DownloadExecuterReel frames it, and read back.
        static void Reel(IDriver d)
        {
            var io = new DeviceIOHandlerReel(d, new KitLogger("io"));
            byte[] Regs(ushort r, int n)
            {
                string error = null; byte[] hdr = null;
                var v = io.IO(247, FunctionCodes.ReadHoldingRegisters, IOFrame.GetByteArrayForRegister(r, n), false, ref error, ref hdr);
                if (error != null) Print("error", error);
                return v;
            }
            Print("founddevices", IOFrame.SwapWords(Regs(0x443E, 2)));
            Print("softwareversion", Encoding.Default.GetString(Regs(0x0010, 8)));
            Print("read", IOFrame.SwapWords(Regs(0x40E2, 2)));
            int i = 0;
            var frame = new byte[9];
            IOFrame.Add(frame, ref i, 0x40E2);
            IOFrame.Add(frame, ref i, 2);
            frame[i++] = 4;
            IOFrame.AddValue(frame, ref i, 20u);
            string werror = null; byte[] whdr = null;
            io.IO(247, FunctionCodes.WriteMultipleRegisters, frame, false, ref werror, ref whdr);
            Print("write", werror ?? "ok");
            Print("readback", IOFrame.SwapWords(Regs(0x40E2, 2)));
        }
    }
}
