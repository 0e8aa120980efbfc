/*
 * Executes an UploadParameter command by reading each parameter with ReadHoldingRegisters and
 * storing the decoded reply in the parameter's Value. Its frame builder replaces the base one: the
 * full 16-bit InternalId is the start address, and the second word is a register count derived
 * from the parameter type. The result of each request is passed to the shared IO response manager,
 * which the constructor initialises, and progress advances once per parameter. An
 * IOResponseException stops the loop and is handed to HandleNoResponseException.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using Ixmetia.ProtocolContract;
using FunctionCodes = DRASATOR.PumpDriveLib.Devices.Fieldbus.FunctionCodes;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel.HighLevelExecuter
{
    public class UploadExecuterReel : HighLevelCommandExecuterReel
    {
        private const string ErrorMessageFunctionEnumMemberMayNotBeUsed = 
                                        "Error on building reel request frame. Enum member '{0}' may not be used for a reel upload request.";

        public UploadExecuterReel(
            DeviceIOHandlerReel deviceIOHandlerReel,
            DeviceTable deviceTable,
            Kernel kernel,
            SerialDriverSettings ioAndDriverSettings) :
            base(deviceIOHandlerReel, (int)FunctionCodes.ReadHoldingRegisters, deviceTable, kernel)
        {
			// Init the IO Response Manager to handle all device IO "system-wide" 
			mIOResponseManager.Init(ioAndDriverSettings);
		}

        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            UploadParameter uploadCommand = highLevelCommand as UploadParameter;
            if (uploadCommand != null)
            {
                // The progress total equals the number of parameters, and insertNumber runs from 1
                // up to that count.
                int progressId = StartProgress(highLevelCommand, uploadCommand.UploadParameters.Count, TransferAction.Upload);
                try
                {
                    // Update the progress form for each parameter / command
                    int insertNumber = 0;

                    foreach (Ixmetia.ProtocolContract.Parameter p in uploadCommand.UploadParameters)
                    {
                        insertNumber++;

                        IOResponseCode ioResponseAction = IOResponseCode.NoError;

                        // Each parameter is sent as its own request, so one failure does not stop
                        // the loop.
                        ReelResponseFrame reelResponseFrame = UploadParameter(highLevelCommand, p, protocolSettings);

                        if (reelResponseFrame.IsError)
                        {
                            ioResponseAction = IOResponseCode.Error;
                        }
                        else
                        {
                            // On error Value is left untouched, keeping whatever it held before.
                            p.Value = GetValue(reelResponseFrame.ReplyBytes, p);
                        }
                        // Update the IO Response Manager with the result of the issued command
                        mIOResponseManager.HandleResponse(ioResponseAction);

                        // Update the progress form taking the status in mErrorList into account
                        UpdateProgress(highLevelCommand, insertNumber, progressId, p);
                    }
                }
                catch (IOResponseException ex)
                {
                    // The remaining parameters are not uploaded, but EndProgress below still runs.
                    HandleNoResponseException(highLevelCommand, ex);
                }

                EndProgress(highLevelCommand);
            }
        }

        protected ReelResponseFrame UploadParameter(Command highLevelCommand, Ixmetia.ProtocolContract.Parameter highLevelParameter, ProtocolSettings protocolSettings)
        {
            ReelRequestFrame reelRequestFrame = BuildReelRequestFrame(highLevelParameter);

            return ExecuteReelRequest(reelRequestFrame, highLevelParameter, highLevelCommand, protocolSettings);
        }

        protected string GetValue(byte[] replyBytes, Ixmetia.ProtocolContract.Parameter highLevelParameter)
        {
            string value = string.Empty;

            // The reply is decoded according to the same parameter type that chose the request
            // length in BuildReelRequestFrame.
            switch (highLevelParameter.ParameterTypeUsedInProtocol)
            {
                case ParameterTypeUsedInProtocol.Parameter:
                    // Any reply length other than 4 bytes leaves the value as an empty string.
                    if (highLevelParameter.ParameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Parameter && 
                        replyBytes.Length == 4)
                    {
                        value = Convert.ToString(IOFrame.GetValue(replyBytes, 0));
                    }
                    break;
                case ParameterTypeUsedInProtocol.StringParameter:
                    // Id 0 is the serial-number parameter, the same id that selects
                    // SerialNumberlength in GetStringParameterLength.
                    if (highLevelParameter.InternalId == 0)
                    {
                        //Special case for serial number
                        string Sern = "";
                        // Two bytes fewer than SerialNumberlength are formatted as upper-case hex
                        // pairs. Example: bytes 0x0A and 0x1B give "0A1B". A shorter reply throws
                        // IndexOutOfRangeException.
                        for (int i = 0; i < (Settings.SerialNumberlength - 2); i++)
                        {
                            Sern += (replyBytes[i]).ToString("X2");
                        }
                        value = Sern;
                    }
                    else
                    {
                        value = IOFrame.GetString(replyBytes, 0, replyBytes.Length);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format(ErrorMessageFunctionEnumMemberMayNotBeUsed,
                        highLevelParameter.ParameterTypeUsedInProtocol));
            }

            return value;
        }

        /// <summary>
        /// 4 byte requestFrame
        /// </summary>
        protected override ReelRequestFrame BuildReelRequestFrame(Ixmetia.ProtocolContract.Parameter highLevelParameter)
        {
            int length;
            switch (highLevelParameter.ParameterTypeUsedInProtocol)
            {
                case ParameterTypeUsedInProtocol.Parameter:
                    // A plain parameter asks for 2 registers, which matches the 4-byte reply
                    // GetValue expects.
                    length = 2;
                    break;
                case ParameterTypeUsedInProtocol.StringParameter:
                    length = GetStringParameterLength(highLevelParameter.InternalId);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format(ErrorMessageFunctionEnumMemberMayNotBeUsed, 
                        highLevelParameter.ParameterTypeUsedInProtocol));
            }

            byte[] requestFrame = new byte[4];
            int startIndex = 0;
            // Unlike the base frame, the whole low 16 bits of InternalId form the address.
            // Example: 0x0154 stays 0x0154.
            ushort slotAddress = (ushort)(highLevelParameter.InternalId & 0xFFFF);
            IOFrame.Add(requestFrame, ref startIndex, slotAddress);
            IOFrame.Add(requestFrame, ref startIndex, (ushort)((ushort)length & 0xFFFF));

            return new ReelRequestFrame(highLevelParameter.DeviceAddress, mFunctionCode, requestFrame);
        }

        private int GetStringParameterLength(long internalId)
        {
            // Ids not listed below use the generic string length.
            int length = Settings.StringLength;

            switch (internalId)
            {
                case 0x00L:
                    length = Settings.SerialNumberlength;
                    break;
                case 0x18L:
                    length = Settings.DevicetypeStringLength;
                    break;
                case 0x10L:
                    length = Settings.SoftwareversionStringLength;
                    break;
                case 0x54L:
                case 0x56L:
                    length = Settings.FreeprogrammingStringLength;
                    break;
            }

            //expected byte array -> length / 2
            length = length >> 1;

            return length;
        }
    }
}
