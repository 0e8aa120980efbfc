/*
 * Executes a high-level Function command as a single WriteSingleCoil reel request, after first
 * sending extra factory-reset requests for certain coil addresses. For bus address 247 with coil
 * low byte 0x0F, it resets every drive sub-device in the device table together with its fieldbus
 * module. For bus addresses 1 to 7 with low byte 0x19, it resets only the fieldbus module attached
 * to that drive. These extra requests go straight to the IO handler and their replies are not
 * checked. The main request then always follows, and its errors are added to the command.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.ProtocolContract;
using FunctionCodes = DRASATOR.PumpDriveLib.Devices.Fieldbus.FunctionCodes;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel.HighLevelExecuter
{
    public class FunctionExecuterReel : HighLevelCommandExecuterReel
    {
        /// <summary>
        /// ioAndDriverSettings is accepted but not used; the function code is fixed to
        /// WriteSingleCoil.
        /// </summary>
        public FunctionExecuterReel(
            DeviceIOHandlerReel deviceIOHandlerReel,
            DeviceTable deviceTable,
            Kernel kernel,
            SerialDriverSettings ioAndDriverSettings) :
            base(deviceIOHandlerReel, (int)FunctionCodes.WriteSingleCoil, deviceTable, kernel)
        {
        }

        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            Function highLevelFunction = highLevelCommand as Function;
            // Commands of any other type are silently ignored, with no progress shown.
            if (highLevelFunction != null)
            {
                // Progress counts one step, since a function is a single request.
                int progressId = StartProgress(highLevelCommand, 1, TransferAction.Download);
                ReelRequestFrame reelRequestFrame = BuildReelRequestFrame(highLevelFunction.Func);
                int canID = GetCanId(reelRequestFrame);

                // Runs before the main request, so the extra resets reach the modules first.
                ExecuteSpecialFunctionHacks(canID, reelRequestFrame.FunctionCode,
                                            highLevelFunction.Func.InternalId, protocolSettings);

                ExecuteReelRequest(reelRequestFrame, highLevelFunction.Func, highLevelCommand, protocolSettings);

                UpdateProgress(highLevelCommand, progressId, progressId, highLevelFunction.Func);
                EndProgress(highLevelCommand);
            }
        }

        private void ExecuteSpecialFunctionHacks(int canID, int fc, uint internalId, ProtocolSettings protocolSettings)
        {
            if (fc == (int)FunctionCodes.WriteSingleCoil)
            {
                // Only the low byte of the id is kept and placed under 0x46. Example: id 0x120F
                // gives 0x460F and id 0x0019 gives 0x4619.
                uint calculateInternalId = 0x4600u | (internalId & 0x00FFu);
                if (canID == 247)
                {
                    if (calculateInternalId == 0x460Fu)
                    {
                        ExecuteFactoryResetNonHMIDevices(protocolSettings);
                    }
                }
                else if ((1 <= canID) && (canID <= 7) &&
                    (fc == (int)FunctionCodes.WriteSingleCoil) && (calculateInternalId == 0x4619u))
                {
                    ExecuteFactoryResetDevice(canID, true, protocolSettings);
                }
            }
        }

        /// <summary>
        /// Resets each drive in turn and then that drive's fieldbus module; HMI and fieldbus
        /// entries in the list are skipped.
        /// </summary>
        private void ExecuteFactoryResetNonHMIDevices(ProtocolSettings protocolSettings)
        {
            foreach (DeviceTableEntrySubDevice deviceEntry in mDeviceTable.SubdeviceEntries)
            {
                if (deviceEntry.ModuleType == IDTMLib.DeviceInformation.ModuleType.Drive)
                {
                    ExecuteFactoryResetDevice(deviceEntry.BusId, false, protocolSettings);
                }
            }
        }

        /// <summary>
        /// Bus ids not found as drive entries are ignored. With onlyFieldbus true, the drive itself
        /// is left alone and only its attached fieldbus module is reset.
        /// </summary>
        private void ExecuteFactoryResetDevice(int canID, bool onlyFieldbus, ProtocolSettings protocolSettings)
        {
            DeviceTableEntryDrive deviceTableEntryDrive = mDeviceTable.GetDeviceTableEntryByCanId(canID) as DeviceTableEntryDrive;
            if (deviceTableEntryDrive != null)
            {
                if (!onlyFieldbus)
                {
                    // The slot byte used is 0x19, the low byte of 0x4619.
                    ExecuteFactoryResetModule(canID, 0x4619, protocolSettings);
                }

                var deviceTableEntryFieldbus = mDeviceTable.GetDeviceTableEntryFieldbusByDriveCanId(deviceTableEntryDrive.BusId);
                if (deviceTableEntryFieldbus != null)
                {
                    // The slot byte used is 0x0F. Nothing happens if the drive has no fieldbus
                    // module in the table.
                    ExecuteFactoryResetModule(deviceTableEntryFieldbus.BusId, 0x460F, protocolSettings);
                }
            }
        }

        private void ExecuteFactoryResetModule(int canID, ushort slotAddress, ProtocolSettings protocolSettings)
        {
            string InternalResponseMessage = "";
            byte[] replyBytes = null;
            const int LengthFactoryRestFunctionFrame = 4;
            byte[] valueBytes = new byte[LengthFactoryRestFunctionFrame];
            int startIndex = 0;

            // Builds the 4-byte payload: first the slot byte as a 16-bit value, then 0xFF00.
            IOFrame.Add(valueBytes, ref startIndex, (ushort)(slotAddress & (0x00FF)));
            IOFrame.Add(valueBytes, ref startIndex, 0xFF00);
            // The reply and response message are discarded, so a failed reset here is not
            // reported.
            mDeviceIOHandler.IO(canID,
                                FunctionCodes.WriteSingleCoil,
                                valueBytes,
                                false,
                                ref InternalResponseMessage,
                                ref replyBytes);
        }
    }
}
