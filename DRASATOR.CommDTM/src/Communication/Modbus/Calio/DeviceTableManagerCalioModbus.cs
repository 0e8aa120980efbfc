/*
 * Builds Calio's device table from an identification record made of constants and one flag given
 * at construction, not from device replies. OnCheckDeviceIdentification produces that record, and
 * the base class passes it to CreateDeviceTable, which turns it into a table. The read overrides
 * send nothing and return an empty string. A projected DTM therefore appears as one connected main
 * control with version "1.0.0" and serial "Calio", and an unprojected one as a table with no
 * entries.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using Ixmetia.DTMKit.Trace;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;


namespace DRASATOR.CommDTM.Communication.Modbus.Calio
{
    /// <summary>
    /// Device table manager for Calio. Identification is built from fixed values rather than read
    /// from the device.
    /// </summary>
    public class DeviceTableManagerCalioModbus : DRASATOR.LevelControlLib.Communication.DeviceTableManagerCommon
    {
        /// <summary>
        /// Set once from the transport handler's IsCalioDTMProjected when the manager is created,
        /// so later changes to that property reach only managers created afterwards.
        /// </summary>
        private readonly bool mIsCalioDTMProjected;

        public DeviceTableManagerCalioModbus(DeviceProtocolType deviceProtocolType, KitLogger ioLogger, Kernel kernel,
            bool isCalioDTMProjected)
            : base(deviceProtocolType, ioLogger, kernel)
        {
            mIsCalioDTMProjected = isCalioDTMProjected;
        }

        protected override DeviceTableBase CreateDeviceTable(
            DeviceIdentificationInfo deviceIdentificationInfo, ProtocolSettings protocolSettings)
        {
            // The table holds a single entry at index 0 only when the device is flagged as
            // connected.
            DeviceTableCalio deviceTable = new DeviceTableCalio(mDeviceProtocolType)
            {
                HmiExists = deviceIdentificationInfo.IsHmiConnected,
                DeviceId = deviceIdentificationInfo.DeviceId,
                DeviceConnected = deviceIdentificationInfo.IsDeviceConnected
            };

            // For an unprojected DTM, IsDeviceConnected is false, so the table is returned empty
            // and Available and IsCompleted keep whatever values the table starts with.
            if (deviceTable.DeviceConnected)
            {
                // Every value here traces back to the fixed identification, so the entry always
                // gets serial "Calio", compatibility "1" and firmware "1.0.0", and bootload mode
                // is false.
                deviceTable.Add(new DeviceTableEntryCalio(0)
                {
                    IsMainControl = true,
                    SerialNumber = deviceIdentificationInfo.SerialNumber.Number,
                    CompatibilityVersion = deviceIdentificationInfo.CompatibilityVersion,
                    FirmwareVersion = deviceIdentificationInfo.SoftwareVersion,
                    IsInBootloadMode = deviceIdentificationInfo.IsHmiInBootloadMode,
                    DeviceId = deviceIdentificationInfo.DeviceId,
                    DeviceDetection = string.Empty,
                    IsDirectlyConnected = true
                });
                // These two flags are set only in the connected branch.
                deviceTable.Available = true;
                deviceTable.IsCompleted = true;
            }

            return deviceTable;
        }

        /// <summary>
        /// Connection and HMI presence both follow the projected flag. All other identification
        /// values are constants, and checkProductId is not used.
        /// </summary>
        protected override DeviceIdentificationInfo OnCheckDeviceIdentification(ProtocolSettings protocolSettings, bool checkProductId)
        {
            return new DeviceIdentificationInfo
            {
                IsDeviceConnected = mIsCalioDTMProjected,
                IsDriveInBootloadMode = false,
                IsEncryptionActivated = false,
                IsHmiConnected = mIsCalioDTMProjected,
                IsHmiInBootloadMode = false,
                CompatibilityVersion = "1",
                DeviceId = DRASATOR.CommDTM.PumpDrive.Communication.Channel.CalioDeviceId,
                SoftwareVersion = "1.0.0",
                ProductId = "Calio",
                SerialNumber = {Number = "Calio"}
            };
        }

        // Calio's identification is fixed (above); nothing is read from the device.
        protected override string OnReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode)
        {
            // busId, internalId, the data type and usedForPing are ignored, and the header info is
            // an empty array, not null.
            hdrInfo = new byte[0];
            return ReadDeviceIdentification(0, protocolSettings, out commandSuccessfull, out _, out nackErrorCode);
        }

        protected override string ReadDeviceIdentification(byte deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            commandSuccessfull = hasBytesReceived = false;
            // Each read reports failure: no success, no bytes received, NACK
            // COMMAND_NOT_YET_IMPLEMENTED and an empty string, which OnReadParameter passes on
            // unchanged.
            nackErrorCode = NACKErrorCode.COMMAND_NOT_YET_IMPLEMENTED;
            return string.Empty;
        }
    }
}
