/*
 * Holds the identification data and status flags of one connected device: its device id, the CAN
 * ids of its sub-devices, HMI connection and bootloader state, the HMI serial number, product id,
 * CRC mode, encryption flag and two version strings. It is a plain data holder with no logic and
 * no checks. Other code fills it through the setters and reads it back later. The fields start at
 * the defaults below until someone sets them.
 */
using System.Windows.Forms;

using DRASATOR.IDTMLib;
using Ixmetia.Common;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Geräte Informationen zum einem DeviceDrive.
    /// Ist verantwortlich für DeviceDrive installierte Parameter.
    /// Hier wird auch Information über 247 hmi gespeichert.
    /// Hier wird auch Information veer den Zustand des Devicedrives gespeichert.
    /// </summary>
    public class DeviceIdentificationInfo
    {
        /// <summary>
        /// -1 means no device id has been set yet; callers can test for it before using the value.
        /// </summary>
        private int mDeviceId = -1;
        /// <summary>
        /// Starts as an empty array rather than null, so callers can read Length or loop over it
        /// before anything is assigned; the setter accepts any array, null included.
        /// </summary>
        private int[] mCanIdsSubdevices = new int[0];
        private bool mIsHmiInBootloadMode = false;
        private bool mIsHmiConnected = false;
        /// <summary>
        /// The property has no setter, so the instance created here is the one SerialNumber always
        /// returns for the lifetime of this object.
        /// </summary>
        private SerialNumber mSerialNumberHmi = new SerialNumber();
        // Das ist für die ProductId. Wird noch benötigt. Frag mich nicht warum...
        private string mProductId = null;
        /// <summary>
        /// New objects start in CRC_New mode until CRCCalcMode is set.
        /// </summary>
        private DRASATOR.DTMLib.Communication.CRCEnum mCRCCalcMode = DRASATOR.DTMLib.Communication.CRCEnum.CRC_New;

        /// <summary>
        /// Defaults to false like the other flags.
        /// </summary>
        private bool mIsDeviceConnected;
        // Ist das DeviceDrive im Bootloader Modus?
        private bool mIsDriveInBootloadMode = false;
        // Ist die Verschlüselung aktiviert?
        private bool mIsEncryptionActivated = false;

        public int[] CanIdsSubdevices
        {
            get
            {
                return this.mCanIdsSubdevices;
            }
            set
            {
                this.mCanIdsSubdevices = value;
            }
        }
        public bool IsHmiConnected
        {
            get
            {
                return this.mIsHmiConnected;
            }
            set
            {
                this.mIsHmiConnected = value;
            }
        }
        public bool IsHmiInBootloadMode
        {
            get
            {
                return this.mIsHmiInBootloadMode;
            }
            set
            {
                this.mIsHmiInBootloadMode = value;
            }
        }
        public int DeviceId
        {
            get
            {
                return this.mDeviceId;
            }
            set
            {
                this.mDeviceId = value;
            }
        }
        public string ProductId
        {
            get
            {
                return this.mProductId;
            }
            set
            {
                this.mProductId = value;
            }
        }
        public SerialNumber SerialNumber
        {
            get
            {
                return this.mSerialNumberHmi;
            }
        }
        public bool IsDeviceConnected
        {
            get
            {
                return this.mIsDeviceConnected;
            }
            set
            {
                this.mIsDeviceConnected = value;
            }
        }
        public bool IsDriveInBootloadMode
        {
            get
            {
                return this.mIsDriveInBootloadMode;
            }
            set
            {
                this.mIsDriveInBootloadMode = value;
            }
        }
        public CRCEnum CRCCalcMode
        {
            get
            {
                return this.mCRCCalcMode;
            }
            set
            {
                this.mCRCCalcMode = value;
            }
        }

        /// <summary>
        /// These auto-properties stay null until they are set, unlike ProductId's field, which is
        /// set to null explicitly.
        /// </summary>
        public string CompatibilityVersion
        { get; set; }
        public string SoftwareVersion
        { get; set; }
        public bool IsEncryptionActivated
        {
            get
            {
                return mIsEncryptionActivated;
            }
            set
            {
                mIsEncryptionActivated = value;
            }
        }
    }
}
