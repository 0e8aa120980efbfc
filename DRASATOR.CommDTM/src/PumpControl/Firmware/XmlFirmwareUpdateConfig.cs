using Ixmetia.DTMKit.Engine;
using Ixmetia.Common.Localization;
using System.Xml.XPath;
using DRASATOR.DTMLib.Firmware;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKit;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    /// <summary>
    /// Represents all information, required to perform a firmware update.
    /// </summary>
    public class XmlFirmwareUpdateConfig
    {
        private int mID = -1;
        private string mName = "";
        private string mFirmwareFile = "";
        private string mBinaryFile = "";
        /// <summary>
        /// -1 means no base address has been set.
        /// </summary>
        private long mBaseAddress = -1;
        private DTMFirmwareStandard mNewDeviceFirmwareInfo;
        private bool mIsS2RecordDirectMode = false;

        /// <summary>
        /// Unique ID to identify firmware configurations.
        /// </summary>
        /// <value>A positive unique integer value.</value>
        public int ID { get { return mID; } set { mID = value; } }

        /// <summary>
        /// Name of the firmware configuration.
        /// </summary>
        public string Name { get { return mName; } set { mName = value; } }

        /// <summary>
        /// Name of the firmware file (S-/S2-Record) which should be used for a firmware update.
        /// </summary>
        public string FirmwareFile { get { return mFirmwareFile; } set { mFirmwareFile = value; } }

        /// <summary>
        /// Name of the binary file which should be used as additional binary file during a firmware update.
        /// If no additional file is required (e.g. normally a LIP file), this property should be empty ("").
        /// </summary>
        public string BinaryFile { get { return mBinaryFile; } set { mBinaryFile = value; } }

        /// <summary>
        /// The address, where additional binary files should be programmed.
        /// </summary>
        public long BaseAddress { get { return mBaseAddress; } set { mBaseAddress = value; } }

        /// <summary>
        /// (only for internal use)
        /// In version &lt;5.0.0 of kit all information about available parameters, their size and protocol address was stored
        /// in the xml-file by this property.
        /// With kit version &gt;=5.0.0 this is not allowed any more since problems where detected if we update from 4.x.x to 5.x.x!
        /// (Info: this property should not be accessed from outside since it's only kept for downwards compatibility purpose)
        /// </summary>
        public DRASATOR.DTMLib.Firmware.DTMFirmwareStandard NewDeviceFirmwareInfo { get { return mNewDeviceFirmwareInfo; } set { mNewDeviceFirmwareInfo = value; } }

        public bool IsS2RecordDirectMode { get { return mIsS2RecordDirectMode; } set { mIsS2RecordDirectMode = value; } }
    }
}
