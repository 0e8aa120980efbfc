using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpDrive.Communication
{
    /// <summary>
    /// Contais all the internal parameter information used by the dtm.
    /// </summary>
    public abstract class DeviceTableParameters
    {
        /// <summary>
        /// All parameter descriptors are created once per instance and only filled by the subclass
        /// constructor.
        /// </summary>
        private readonly DeviceTableParameter mActiveDevice = new DeviceTableParameter();
        /// <summary>
        /// Gets the information which subdevice the channel was last addressed on.
        /// </summary>
        /// <value>
        /// The active device.
        /// </value>
        public DeviceTableParameter ActiveDevice
        {
            get { return mActiveDevice; }
        }

        private readonly DeviceTableParameter mFoundDevices = new DeviceTableParameter();
        /// <summary>
        /// Gets the information which can ids are used by the HMI subdevices.
        /// </summary>
        /// <value>
        /// The subdevices can ids.
        /// </value>
        public DeviceTableParameter FoundDevices
        {
            get { return mFoundDevices; }
        }

        private readonly DeviceTableParameter mHMIDriveCanId = new DeviceTableParameter();
        /// <summary>
        /// Gets the information for which HMI the DTM is implemented for.
        /// </summary>
        /// <value>
        /// The HMI drive can id.
        /// </value>
        public DeviceTableParameter HMIDriveCanId
        {
            get { return mHMIDriveCanId; }
        }

        private readonly DeviceTableParameter mUserId = new DeviceTableParameter();
        /// <summary>
        /// Gets the user id for which the DTM is implemented for.
        /// </summary>
        /// <value>
        /// The user id.
        /// </value>
        public DeviceTableParameter UserId
        {
            get { return mUserId; }
        }

        private readonly DeviceTableParameter mSerialNumber = new DeviceTableParameter();
        /// <summary>
        /// Gets the serial number for which the device has.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public DeviceTableParameter SerialNumber
        {
            get { return mSerialNumber; }
        }

        private readonly DeviceTableParameter mDeviceTypeCode = new DeviceTableParameter();
        /// <summary>
        /// Gets the device type code which the device has.
        /// </summary>
        /// <value>
        /// The device type code.
        /// </value>
        public DeviceTableParameter DeviceTypeCode
        {
            get { return mDeviceTypeCode; }
        }

        private readonly DeviceTableParameter mBinfileVersion = new DeviceTableParameter();
        /// <summary>
        /// Gets the binfile version which the device has.
        /// </summary>
        /// <value>
        /// The binfile version.
        /// </value>
        public DeviceTableParameter BinfileVersion
        {
            get { return mBinfileVersion; }
        }

        private readonly DeviceTableParameter mSoftwareVersion = new DeviceTableParameter();
        /// <summary>
        /// Gets the software version which the device has.
        /// </summary>
        /// <value>
        /// The software version.
        /// </value>
        public DeviceTableParameter SoftwareVersion
        {
            get { return mSoftwareVersion; }
        }

        private readonly DeviceTableParameter mStatusWord = new DeviceTableParameter();
        /// <summary>
        /// Gets the status word of the device.
        /// </summary>
        /// <value>
        /// The status word.
        /// </value>
        public DeviceTableParameter StatusWord
        {
            get { return mStatusWord; }
        }

        private readonly DeviceTableParameter mServerGuardTime = new DeviceTableParameter();
        /// <summary>
        /// Gets the HMI server guard time.
        /// </summary>
        /// <value>
        /// The server guard time.
        /// </value>
        public DeviceTableParameter ServerGuardTime
        {
            get { return mServerGuardTime; }
        }
    }
}

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel
{
    /// <summary>
    /// Reel parameter information for the dtm.
    /// </summary>
    /// <remarks>
    /// In addition to the server functions for the hmi the functions codes for the drives are stored here.
    /// </remarks>
    public class DeviceTableParametersPDReel : DeviceTableParameters
    {
         /// <summary>
         /// Each parameter is given its register address and data type; panel-only, drive-only and
         /// shared addresses are set by separate calls.
         /// </summary>
         public DeviceTableParametersPDReel()
        {
            HMIDriveCanId.SetAddressInformationHmi(0x443A, ParameterDataType.UInt32);

            FoundDevices.SetAddressInformationHmi(0x443E, ParameterDataType.UInt32);

            ServerGuardTime.SetAddressInformationHmi(0x40e2, ParameterDataType.UInt32);

            // The user id has one address on the panel and one shared address for the other two
            // sub-device kinds.
            UserId.SetAddressInformationSubdevices(0x412A, ParameterDataType.UInt32, 0x40EA, ParameterDataType.UInt32, 0x40EA, ParameterDataType.UInt32);

            // Serial number and software version use the string type, which the reader turns into
            // raw string reads at addresses 0 and 16.
            SerialNumber.SetAddressInformationSameForAll(0x00, ParameterDataType.String);
            DeviceTypeCode.SetAddressInformationSameForAll(0x50, ParameterDataType.UInt32);
            BinfileVersion.SetAddressInformationSameForAll(0x52, ParameterDataType.UInt32);
            SoftwareVersion.SetAddressInformationSameForAll(0x10, ParameterDataType.String);
            StatusWord.SetAddressInformationDrive(0x4440, ParameterDataType.UInt32);
         }
    }
}
