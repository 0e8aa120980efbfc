/*
 * Holds the result of probing for a connected device: protocol type, device and product ids, HMI
 * and boot-mode flags, and which protocols have already been tried. The class is marked for both
 * data-contract and binary serialization; under the data contract only members marked DataMember
 * are carried. The tried protocols live in an untyped list that AddDeviceProtocolChecked fills
 * without duplicates and IsDeviceProtocolChecked queries.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Jigfdt.Fdt100;

namespace DRASATOR.IDTMLib.DeviceInformation
{
    [Serializable]
    [DataContract]
    public class PingInformation
    {
        #region Properties

        /// <summary>
        /// These start values stand until a probe assigns others: Unknown protocol, device id -1,
        /// drive type code -1 and an empty product id.
        /// </summary>
        private DeviceProtocolType mDeviceProtocolType = DeviceProtocolType.Unknown;
        private int mDeviceId = -1;
        private bool mIsHmi;
        private uint? mServerIdsValue;
        private bool mIsDeviceInBootmode;
        private int mDeviceTypeCodeDrive = -1;
        private string mProductId = "";
        private bool mIsDeviceConnected;
        private bool mIsHighLevelProtocolRequiredForDtm;
        /// <summary>
        /// Holds boxed DeviceProtocolType values. Contains compares them with Equals, so the same
        /// enum value boxed twice is still found.
        /// </summary>
        private ArrayList mDeviceProtocolChecked = new ArrayList();

        private string mSearchConnectedTransportHandlerSummary = "";

        [DataMember]
        public ArrayList DeviceProtocolChecked
        {
            get { return mDeviceProtocolChecked; }
            set { mDeviceProtocolChecked = value; }
        }

        [DataMember]
        public DeviceProtocolType DeviceProtocolType
        {
            get { return mDeviceProtocolType; }
            set { mDeviceProtocolType = value; }
        }

        [DataMember]
        public bool IsHmi
        {
            get { return mIsHmi; }
            set { mIsHmi = value; }
        }

        [DataMember]
        public int DeviceId
        {
            get { return mDeviceId; }
            set { mDeviceId = value; }
        }

        [DataMember]
        public uint? ServerIdsValue
        {
            get
            {
                return mServerIdsValue;
            }
            set
            {
                mServerIdsValue = value;
            }
        }

        [DataMember]
        public bool IsDeviceInBootmode
        {
            get
            {
                return mIsDeviceInBootmode;
            }
            set
            {
                mIsDeviceInBootmode = value;
            }
        }

        [DataMember]
        public int DeviceTypeCodeDrive
        {
            get { return mDeviceTypeCodeDrive; }
            set { mDeviceTypeCodeDrive = value; }
        }

        [DataMember]
        public string ProductId
        {
            get { return mProductId; }
            set { mProductId = value; }
        }

        [DataMember]
        public bool IsDeviceConnected
        {
            get { return mIsDeviceConnected; }
            set { mIsDeviceConnected = value; }
        }

        [DataMember]
        public bool IsHighLevelProtocolRequiredForDtm
        {
            get { return mIsHighLevelProtocolRequiredForDtm; }
            set { mIsHighLevelProtocolRequiredForDtm = value; }
        }

        #endregion

        #region Public Functions

        public bool IsDeviceProtocolChecked(DeviceProtocolType deviceProtocolType)
        {
            return mDeviceProtocolChecked.Contains(deviceProtocolType);
        }

        public bool AddDeviceProtocolChecked(DeviceProtocolType deviceProtocolType)
        {
            // Returns true only when the protocol was not listed yet. Adding DrasatorModbus a
            // second time leaves one entry and returns false.
            if (mDeviceProtocolChecked.Contains(deviceProtocolType) == false)
            {
                mDeviceProtocolChecked.Add(deviceProtocolType);

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// This property is not a data member, so data-contract serialization leaves it out. A
        /// deserialized instance starts with the field as null, and appending to null still yields
        /// just the appended text.
        /// </summary>
        public string SearchConnectedTransportHandlerSummary
        {
            get
            {
                return mSearchConnectedTransportHandlerSummary;
            }
            set
            {
                // The setter appends instead of replacing. Assigning "A" then "B" makes the getter
                // return "AB", and no assignment can clear the text.
                mSearchConnectedTransportHandlerSummary += value;
            }
        }
    }
}
