/*
 * Base class for reel command executers. It holds the IO handler, the device table and a function
 * code chosen by the subclass. It provides the shared steps: building a 4-byte request frame,
 * mapping a device address to a bus id, and sending the request. Subclasses implement
 * ExecuteInternal and call BuildReelRequestFrame and then ExecuteReelRequest.
 */
using System;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.ProtocolContract;
using Error = Ixmetia.ProtocolContract.Error;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel.HighLevelExecuter
{
    public abstract class HighLevelCommandExecuterReel : HighLevelCommandExecuter
    {
        protected const int ValueLengthByteCount = 2;
        protected readonly DeviceIOHandlerReel mDeviceIOHandler;
        protected readonly DeviceTable mDeviceTable;

        /// <summary>
        /// Set once by each subclass constructor and written into every frame BuildReelRequestFrame
        /// creates.
        /// </summary>
        protected readonly int mFunctionCode;

        protected HighLevelCommandExecuterReel(
            DeviceIOHandlerReel deviceIOHandlerReel,
            int functionCode,
            DeviceTable deviceTable,
            Kernel kernel)
            : base(kernel)
        {
            mFunctionCode = functionCode;
            mDeviceIOHandler = deviceIOHandlerReel;
            mDeviceTable = deviceTable;
        }

        protected ReelResponseFrame ExecuteReelRequest(ReelRequestFrame reelRequestFrame, Ixmetia.ProtocolContract.Parameter highLevelParameter, Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            int canID = GetCanId(reelRequestFrame);

            string internalResponseMessage = null;
            byte[] replyBytes = null;
            // The function code is narrowed to a byte before conversion to FunctionCodes, so only
            // its low 8 bits take effect.
            byte[] replyBytAll = mDeviceIOHandler.IO(canID, (PumpDriveLib.Devices.Fieldbus.FunctionCodes)(byte)reelRequestFrame.FunctionCode, reelRequestFrame.RequestDataFrame, false, ref internalResponseMessage, ref replyBytes);

            ReelResponseFrame reelResponseFrame = new ReelResponseFrame(replyBytAll, internalResponseMessage);

            // Errors are appended to the command's error list rather than thrown, and the frame is
            // returned either way so callers can check IsError themselves.
            if (reelResponseFrame.IsError)
            {
                Error er = CreateErrorParameter(reelResponseFrame.Error, highLevelParameter);
                highLevelCommand.Errors.Add(er);
            }
            return reelResponseFrame;
        }

        protected int GetCanId(ReelRequestFrame reelRequestFrame)
        {
            int canID = -1;
            // Address 247 is used as the bus id directly; any other address is translated through
            // the device table.
            if (reelRequestFrame.DeviceAddress == 247)
            {
                canID = reelRequestFrame.DeviceAddress;
            }
            else
            {
               canID = mDeviceTable.GetCanId(reelRequestFrame.DeviceAddress);
            }
            return canID;
        }

        protected virtual ReelRequestFrame BuildReelRequestFrame(Ixmetia.ProtocolContract.Parameter highLevelParameter)
        {
            int startIndex = 0;
            // Only the low byte of InternalId survives. Example: 0x461F gives slot address 0x001F.
            ushort slotAddress = (ushort)((ushort)highLevelParameter.InternalId & 0x00FF);

            // The second word is always 0xFF00, whatever the parameter is.
            ushort subObjectIndex = Convert.ToUInt16(0xFF00);
            byte[] requestFrame = new byte[4];
            IOFrame.Add(requestFrame, ref startIndex, slotAddress);
            IOFrame.Add(requestFrame, ref startIndex, subObjectIndex);

            return new ReelRequestFrame(highLevelParameter.DeviceAddress, mFunctionCode, requestFrame);
        }
    }
}
