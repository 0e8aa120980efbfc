using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.EasyKit.Configuration;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.EasyKit.Communication
{
    /// <summary>
    /// Device table manager for the EasyKit protocol. It sends frames through the given transport
    /// handler and answers identification queries with constants.
    /// </summary>
    public class DeviceTableManagerEasyKit : DeviceTableManagerCommon
    {
        EasyKitIOTransportHandler mIOTransportHandler;

        #region construction, destruction
        public DeviceTableManagerEasyKit(DeviceProtocolType deviceProtocolType, KitLogger ioLogger, Kernel kernel, EasyKitIOTransportHandler ioTransportHandler)
            : base(deviceProtocolType, ioLogger, kernel)
        {
            this.mIOTransportHandler = ioTransportHandler;
        }
        #endregion

        #region Implementation of DeviceTableManagerBase
        /// <summary>
        /// Connection is judged only by whether the device-id read succeeded. checkProductId is
        /// ignored.
        /// </summary>
        protected override DeviceIdentificationInfo OnCheckDeviceIdentification(
            ProtocolSettings protocolSettings,
            bool checkProductId)
        {
            bool isCommandSuccessfull;
            DeviceIdentificationInfo deviceIdentificationInfo = new DeviceIdentificationInfo();
            bool hasBytesReceived;
            deviceIdentificationInfo.DeviceId = ReadDeviceId(protocolSettings, out isCommandSuccessfull, out hasBytesReceived);

            if (isCommandSuccessfull)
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
        /// Read one parameter from device.
        /// </summary>
        /// <param name="busId">The parameters bus account</param>
        /// <param name="internalId">The parameters id</param>
        /// <param name="parameterDataType">The parameters data type</param>
        /// <param name="protocolSettings">Default protocol communication settings</param>
        /// <param name="usedForPing">true if read used for ping, otherwise false.</param>
        /// <param name="commandSuccessfull">
        /// Output: True if read command has done it successfull, otherwise false.
        /// returns: True if BCC was OK </param>
        /// <param name="hdrInfo">The hdr info.</param>
        /// <param name="nackErrorCode">The NACK error code received from the device.
        /// Only valid if <c>commandSuccessfull</c> is false and device has been answered.</param>
        /// <returns>
        /// The callee wants to know last read result, parameter value as string or empty string if read has been failed.
        /// </returns>
        protected override string OnReadParameter(
            int busId,
            int internalId,
            ParameterDataType parameterDataType,
            ProtocolSettings protocolSettings,
            bool usedForPing,
            out bool commandSuccessfull,
            out byte[] hdrInfo,
            out NACKErrorCode nackErrorCode)
        {
            hdrInfo = new byte[0];

            // This id is answered locally with "1" and success, without any device traffic. NACK
            // code -1 marks "no NACK".
            if (internalId == 0x7C0)
            {
                hdrInfo = new byte[0];
                commandSuccessfull = true;
                nackErrorCode = (NACKErrorCode)(-1);
                return "1"; //easykit
            }

            ProtocolRequestFrame requestFrame = CreateRequestFrame(busId, internalId);
            // The native EasyKit library does its own framing, so no CRC of this protocol is used.
            RequestSettings requestSettings = new RequestSettings(true, CRCEnum.CRC_None);
            var responseFrame = mIOTransportHandler.TransmitJobToDevice(requestFrame, requestSettings);
            nackErrorCode = responseFrame.NackErrorCode;

            // Success means the response carries no error text. The data string is returned
            // unchanged, and nackErrorCode is passed through even on success.
            if (responseFrame.Error == null || responseFrame.Error.Length == 0)
            {
                commandSuccessfull = true;
                return responseFrame.Data;
            }

            commandSuccessfull = false;
            return "";
        }

        /// <summary>
        /// Builds a frame for the bus id with command value 74. The frame text is the internalId
        /// followed by a semicolon, such as "4640;".
        /// </summary>
        private ProtocolRequestFrame CreateRequestFrame(int busId, int internalId)
        {
            string frame = string.Format("{0};", internalId);
            return new ProtocolRequestFrame(busId, null, 74, frame);
        }

        /// <summary>
        /// Answers from constants and always reports success, with -1 meaning no NACK. An unknown
        /// code returns an empty string.
        /// </summary>
        protected override string ReadDeviceIdentification(byte deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            //this device does not support any AlternateDeviceIdentification type
            commandSuccessfull = true;
            hasBytesReceived = true;
            nackErrorCode = (NACKErrorCode)(-1);

            switch (deviceIdentificationCode)
            {
                case (byte)DeviceIdentificationCode.DeviceId:
                    // "X" gives uppercase hex with no prefix.
                    return EasyKitConfig.EASYKIT_DEVICE_ID.ToString("X");
                case (byte)DeviceIdentificationCode.DeviceFirmwareVersion:
                    return EasyKitConfig.EASYKIT_FIRMWARE_VERSION;
                case (byte)DeviceIdentificationCode.VariantCode:
                    return EasyKitConfig.EASYKIT_VARIANT_CODE;
                default:
                    return "";
            }
        }

        #endregion Ende Implementation of DeviceTableManagerBase
    }
}
