using System;
using System.Linq;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Drivers.RS232;
using log4net;
using Microsoft.Win32;
using PWUtil5;

namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    /// <summary>
    /// Finds the COM ports to scan and whether a PumpDrive with the Reel protocol answers on one.
    /// </summary>
    public static class DeviceAndComPortDetector
    {
        private const string DrasatorSection = @"Software\DRASATOR\ServiceTool";
        private const string ComPortDefault = "ComPortDefault";
        private const int HmiAddress = 247;
        private const int DriveCanId = 1;
        private const int FoundDevicesRegister = 0x443E;
        private const int DeviceTypeCodeRegister = 0x50;

        /// <summary>All available ports are scanned, unless the extension settings turn it off.</summary>
        public static bool AutoDetectCOMPort =>
            bool.TryParse(clsRegistry.GetSettingExt(AddInBase.QuaneVelRegistryPath, AddInBase.ExtensionSettingsRegistrySection, "AutoDetectCOMPort", string.Empty), out bool value) ? value : true;

        /// <summary>The default port the COM port selection stored; "NO DEFAULT COM PORT" when there is none.</summary>
        public static string ReadDefaultComPortFromRegistry()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(DrasatorSection))
            {
                string port = key?.GetValue(ComPortDefault) as string;
                return string.IsNullOrEmpty(port) ? ComPortUtils.NoDefaultComPort : port;
            }
        }

        public static bool IsComPortAvailable(string comPort, ILog log)
        {
            return CommBase.GetPortAvailableStatus(comPort, log) == CommBase.PortStatus.Available;
        }

        /// <summary>
        /// Pings the Reel Modbus at 38400 baud, even parity: first the panel (found devices, address 247),
        /// then a drive alone on CAN id 1 (device type code). An exception reply with code 65 means boot mode.
        /// </summary>
        public static bool CheckIsPumpDriveREELDeviceConnected(string comPort, ILog log, out PingInformation pingInformation)
        {
            pingInformation = new PingInformation();
            using (var driver = new SerialDriver(null, log))
            {
                driver.Settings.PortName = comPort;
                driver.Settings.BaudRate = 38400;
                driver.Settings.Parity = System.IO.Ports.Parity.Even;
                driver.Settings.Overlapped = false; // as DRASATORDriver: CommBase feeds no overlapped receive buffer
                if (!driver.Open())
                {
                    return false;
                }

                try
                {
                    uint? serverIds = ReadUInt32(driver, HmiAddress, FoundDevicesRegister, out int hmiError);
                    if (serverIds.HasValue || hmiError == 65)
                    {
                        pingInformation.IsHmi = true;
                        pingInformation.ServerIdsValue = serverIds;
                        pingInformation.IsDeviceInBootmode = !serverIds.HasValue;
                    }
                    else
                    {
                        uint? deviceType = ReadUInt32(driver, DriveCanId, DeviceTypeCodeRegister, out int driveError);
                        if (!deviceType.HasValue && driveError != 65)
                        {
                            return false;
                        }

                        pingInformation.IsDeviceInBootmode = !deviceType.HasValue;
                        pingInformation.DeviceTypeCodeDrive = (int)deviceType.GetValueOrDefault();
                    }

                    pingInformation.IsDeviceConnected = true;
                    pingInformation.DeviceProtocolType = DeviceProtocolType.ReelModbus;
                    return true;
                }
                finally
                {
                    driver.Close();
                }
            }
        }

        /// <summary>Reads two holding registers (FC 03, the 32-bit value low word first); null without an answer, with the exception code in error.</summary>
        private static uint? ReadUInt32(SerialDriver driver, int address, int register, out int error)
        {
            error = -1;
            var request = new byte[] { (byte)address, 3, (byte)(register >> 8), (byte)register, 0, 2 };
            driver.CRCTool.Init(CRCTool.CRCCode.Modbus);
            driver.Purge();
            driver.Send(request.Concat(driver.CRCTool.CalculateCRCFast(request)).ToArray());

            var reply = new byte[9];
            int received = driver.Receive(reply, 100, 500);
            if (received >= 5 && reply[0] == address && reply[1] == (0x80 | 3) && IsCrcValid(driver, reply, 5))
            {
                error = reply[2];
            }
            else if (received == 9 && reply[0] == address && reply[1] == 3 && IsCrcValid(driver, reply, 9))
            {
                return (uint)(reply[5] << 24 | reply[6] << 16 | reply[3] << 8 | reply[4]); // low word first, as IOFrame.SwapWords
            }

            return null;
        }

        private static bool IsCrcValid(SerialDriver driver, byte[] reply, int length)
        {
            byte[] crc = driver.CRCTool.CalculateCRCFast(reply.Take(length - 2).ToArray());
            return crc[0] == reply[length - 2] && crc[1] == reply[length - 1];
        }
    }
}
