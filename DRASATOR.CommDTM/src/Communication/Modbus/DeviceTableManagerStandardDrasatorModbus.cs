/*
 * Overrides DeviceTableManagerModbus hooks for the standard DRASATOR Modbus protocol and does its
 * device reads through the shared LowLevelIOWrapper. It supplies parameter and identification
 * reads, chooses the config loader, and hands the active device parameter to the wrapper.
 * Sub-devices are found by reading a found-devices count at the HMI address. Each sub-device is
 * selected by writing its can id to the active device parameter before its own entry is read.
 * ResetActiveDevice forces the selection back to the HMI. When running in the firmware updater and
 * the config lacks them, fixed addresses are used for both device-table parameters.
 */
using System;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using IDriver = DRASATOR.DTMLib.Drivers.IDriver;

namespace DRASATOR.CommDTM.Communication.Modbus
{
    public class DeviceTableManagerStandardDrasatorModbus : DeviceTableManagerModbus
    {
        private const int FirmwareUpdaterDdfFileId = 131074;
        private const uint ActiveDeviceParameterAddress = 0x5074;
        private const uint FoundDevicesParameterAddress = 0x5070;

        private LowLevelIOWrapper mLowLevelIOWrapper;

        public DeviceTableManagerStandardDrasatorModbus(DeviceProtocolType deviceProtocolType, KitLogger ioLogger, DRASATOR.DTMLib.Engine.Kernel kernel, LowLevelIOWrapper lowLevelIOWrapper, IDriver driver)
                                                    : base(deviceProtocolType, ioLogger, kernel, driver)
        {
            mLowLevelIOWrapper = lowLevelIOWrapper;
        }

        protected override DeviceIdentificationInfo OnCheckDeviceIdentification(ProtocolSettings protocolSettings, bool checkProductId)
        {
            // checkProductId is always passed to the base as false, whatever the caller asked for.
            return base.OnCheckDeviceIdentification(protocolSettings, false);
        }

        protected override string OnReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode)
        {
            // Reads by internal id only. busId and usedForPing never reach the request, so the
            // device selected through the active device parameter determines what is read. hdrInfo
            // is always empty.
            hdrInfo = new byte[] { };
            return mLowLevelIOWrapper.UploadParameterOnce((uint)internalId, parameterDataType, protocolSettings, out commandSuccessfull, out nackErrorCode);
        }

        protected override string ReadDeviceIdentification(byte deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            var data = mLowLevelIOWrapper.ReadDeviceIdentification((DeviceIdentificationCode)deviceIdentificationCode, protocolSettings, out commandSuccessfull);

            // Bytes received simply mirrors success, since the wrapper reports no separate flag
            // here.
            hasBytesReceived = commandSuccessfull;
            // Only success or INTERNAL_ERROR can be reported, because the wrapper gives no NACK
            // detail.
            nackErrorCode = commandSuccessfull ? NACKErrorCode.NO_NACK : NACKErrorCode.INTERNAL_ERROR;
            return data;
        }

        protected override IDeviceConfigLoaderCommDtm CreateConfigLoader(int deviceId, string firmwareVersion)
        {
            DtmSettings dtmSettings = null;
            // Device settings are loaded only when a firmware version is given, the device id
            // differs from FirmwareUpdaterDdfFileId, and the kernel is a KernelCommDtm. Otherwise
            // the loader gets null settings.
            if (!string.IsNullOrEmpty(firmwareVersion) && deviceId != FirmwareUpdaterDdfFileId)
            {
                var kernelCommDtm = Kernel as KernelCommDtm;
                if (kernelCommDtm != null)
                {
                    dtmSettings = kernelCommDtm.ConfigurationManager.LoadDtmSettings(deviceId, "");
                }
            }
            return HighLevelIOTransportHandler.CreateDeviceConfigLoader(dtmSettings, deviceId, firmwareVersion);
        }

        protected override void AssignActiveDeviceParameter(ParameterAddressInfo addressInfoActiveDevice)
        {
            // From this point SetActiveDeviceByCanId in the wrapper can write the active device,
            // and sub-device reads depend on that.
            mLowLevelIOWrapper.SetActiveDeviceParameter = addressInfoActiveDevice;
        }

        protected override ParameterAddressInfo GetDeviceTableParameterActiveDevice(IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            var activeDevice = base.GetDeviceTableParameterActiveDevice(deviceConfigLoader);
            // The cast throws if Kernel is not a KernelCommDtm, but it runs only when the address
            // is missing.
            if (!activeDevice.AddressAvailable && ((KernelCommDtm)Kernel).IsRunningInFirmwareUpdaterExe)
            {
                //for firmware updated-dtm it should be working, but in this case PROTOCOL::PLEASE_WAIT_FOR_RESET_DEVICES parameter address 0x5074 is required
                activeDevice.SetAddressInformation(ActiveDeviceParameterAddress, ParameterDataType.UInt8, 1);
            }
            return activeDevice;
        }

        protected override int[] OnGetSubDevices(ProtocolSettings protocolSettings)
        {
            uint numberOfDeviceIdentityEntries = 0;

            bool commandSuccessful;
            var parameterAddressInfo = GetAddressInfoFoundDevices();
            // Read at the HMI address. Null or empty data counts as zero entries, while
            // non-numeric data makes Convert.ToUInt32 throw.
            string data = ReadParameter(CommandHelpers.ModbusDeviceAddress, parameterAddressInfo, out commandSuccessful);
            if (!string.IsNullOrEmpty(data))
            {
                numberOfDeviceIdentityEntries = Convert.ToUInt32(data);
            }

            if (numberOfDeviceIdentityEntries == 0)
            {
                return new int[0];
            }
            else
            {
                // A count of zero returns an empty array without calling ExtractCanIds.
                return ExtractCanIds(numberOfDeviceIdentityEntries);
            }
        }

        private ParameterAddressInfo GetAddressInfoFoundDevices()
        {
            var parameterAddressInfo = DeviceConfigLoader.LoadDeviceTableParameter(DeviceTableParameterType.FoundDevices);
            // The cast to KernelCommDtm is evaluated only when the loaded address is missing.
            if (!parameterAddressInfo.AddressAvailable && ((KernelCommDtm)Kernel).IsRunningInFirmwareUpdaterExe)
            {
                //for firmware updated-dtm it should be working, but in this case PROTOCOL::PLEASE_WAIT_NUMOF_DEVICES parameter address 0x5070 is required
                parameterAddressInfo.SetAddressInformation(FoundDevicesParameterAddress, ParameterDataType.UInt16, 1);
            }

            return parameterAddressInfo;
        }

        protected override void AddDeviceTableEntriesForSubdevices(DeviceIdentificationInfo deviceIdentificationInfo, DeviceTable deviceTable, int[] canIds)
        {
            foreach (int canId in canIds)
            {
                //Skip id of Hmi, because this has allready been read.
                if (canId < 2)
                {
                    continue;
                }

                // Reads made while adding the entry carry no bus id of their own, so this
                // selection decides which device they concern. The returned flag is ignored, so a
                // failed switch still goes on to read.
                mLowLevelIOWrapper.SetActiveDeviceByCanId(canId, ProtocolSettings);

                IOLogger.Info(string.Format("Read subdevice information for device with can id {0}.", canId));
                DeviceTableEntryUnit entry = AddDeviceTableEntryForDeviceUnit(canId, deviceIdentificationInfo, ProtocolSettings, deviceTable);

                //Without following line reject switch k3 would be deactivated, because inside the function
                //AddDeviceTableEntryForDeviceUnit no crc calc mode is given.
                //Since the hmi entry is initialized before, the crc calc mode is also allready set.
                entry.CRCCalcMode = deviceTable.HmiEntry.CRCCalcMode;

                // Once any sub-device DDF is invalid, the table flag stays set for the rest of the
                // loop.
                deviceTable.IsHmiDDFInvalid = deviceTable.IsHmiDDFInvalid || entry.IsDDFInvalid;
            }
        }

        protected override void ResetActiveDevice()
        {
            // Forced, because the cached id may already be 0, which is what the HMI address
            // normalizes to, and the write would otherwise be skipped.
            mLowLevelIOWrapper.SetActiveDeviceByCanId(CommandHelpers.ModbusDeviceAddress, ProtocolSettings, true);
        }
    }
}
