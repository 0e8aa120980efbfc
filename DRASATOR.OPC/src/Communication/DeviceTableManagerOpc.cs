/*
 * Supplies the OPC device identification and device table without querying a real device.
 * Identification codes are answered from fixed constants, and parameter reads report success with
 * an empty value. OnCheckDeviceIdentification marks the device connected whenever the base
 * ReadDeviceId call reports success. CreateDeviceTable builds a table with one HMI entry at bus
 * address 1 that is already marked connected, available and complete. No firmware zip manager is
 * created, so onboard flashing stays off.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Communication;
using System.Security.Cryptography;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.OPC.Communication
{
    public class DeviceTableManagerOpc: DeviceTableManagerCommon
    {
        /// <summary>
        /// ReadDeviceIdentification reports this as a hexadecimal string, and CreateDeviceTable
        /// stores it as an int; 917506 formatted with "X" gives "E0002".
        /// </summary>
        private const int OPC_DEVICE_ID = 917506;
        private const string OPC_FIRMWARE_VERSION = "1.0.0";
        private const string OPC_VARIANT_CODE = "0";

        /// <summary>
        /// The single bus address under which CreateDeviceTable registers its only entry.
        /// </summary>
        protected const int BUS_ADDRESS = 1;

        public DeviceTableManagerOpc(DeviceProtocolType deviceProtocolType, KitLogger ioLogger, Kernel kernel) : 
            base(deviceProtocolType, ioLogger, kernel)
        {
        }

        protected override DeviceIdentificationInfo OnCheckDeviceIdentification(ProtocolSettings protocolSettings, bool checkProductId)
        {
            bool commandSuccessfull;
            bool hasBytesReceived;
            DeviceIdentificationInfo deviceIdentificationInfo = new DeviceIdentificationInfo();

            deviceIdentificationInfo.DeviceId = ReadDeviceId(protocolSettings, out commandSuccessfull, out hasBytesReceived);

            // Connection state follows commandSuccessfull alone.
            if (commandSuccessfull)
            {
                deviceIdentificationInfo.IsDeviceConnected = true;
            }
            else
            {
                deviceIdentificationInfo.IsDeviceConnected = false;
            }

            return deviceIdentificationInfo;
        }

        /// <summary>
        /// Answers every parameter read with an empty string, no header bytes and no NACK, and
        /// marks the command successful; none of the inputs change the result.
        /// </summary>
        protected override string OnReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings,
            bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode)
        {
            nackErrorCode = NACKErrorCode.NO_NACK;
            hdrInfo = new byte[0];
            commandSuccessfull = true;
            return "";
        }

        protected override FirmwareZipfileManager OnCreateFirmwareZipfileManager(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // Onboard flashing not supported
            return null;
        }

        /// <summary>
        /// Answers identification codes from constants, always with success and no NACK. Code 5
        /// gives the device ID in hex, 130 and 133 give HardCodedParameter's firmware and variant
        /// strings, and any other code gives an empty string.
        /// </summary>
        protected override string ReadDeviceIdentification(byte deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            commandSuccessfull = true;
            hasBytesReceived = true;
            nackErrorCode = NACKErrorCode.NO_NACK;

            switch (deviceIdentificationCode)
            {
                case 5:
                    // Device Id
                    return OPC_DEVICE_ID.ToString("X");
                case 130:
                    return HardCodedParameter.OPC_FIRMWARE_VERSION;
                case 133:
                    return HardCodedParameter.OPC_VARIANT_CODE;

                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds the complete table locally without reading either argument. The flags are set so
        /// that callers see a connected, available and finished table without any further device
        /// query.
        /// </summary>
        protected override DeviceTableBase CreateDeviceTable(DeviceIdentificationInfo deviceIdentificationInfo,
            ProtocolSettings protocolSettings)
        {
            DeviceTableOpc deviceTable = new DeviceTableOpc();

            DeviceTableEntryHmi newDevice = new DeviceTableEntryHmi(BUS_ADDRESS);

            newDevice.FirmwareVersion = OPC_FIRMWARE_VERSION;
            newDevice.DeviceId = OPC_DEVICE_ID;
            newDevice.VariantCode = OPC_VARIANT_CODE;

            deviceTable.Add(BUS_ADDRESS, newDevice);

            deviceTable.DeviceConnected = true;
            deviceTable.HmiExists = true;
            deviceTable.Available = true;
            deviceTable.IsCompleted = true;

            return deviceTable;
        }
    }
}
