/*
 * Describes one module of a device: its type id, bus address, index, firmware and enabled flag.
 * The longer constructors add either the module, HMI and fieldbus types, or a product id with an
 * identification flag. Through public members of this class only IsEnabled, the device type id and
 * the CRC mode change after construction. DisplayedName is rebuilt on every read from the module
 * type and the HMI or fieldbus type. Explicit interface members expose the same data to the
 * IKSBSubDevice and IDtmSubdevice views. Ordering is by NSubDev, through CompareTo and
 * DRASATORSubDeviceComparer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.Kernel;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.DTMLib.DeviceTypes
{
	/// <summary>
	/// A DRASATORSubDevice corresponds to a DRASATORDeviceTypeIdentifier in the device catalog, which belongs to a Specific DRASATOR configuration. These sub-devices describe
	/// devices such as: Pump Unit, Advanced HMI, Lon Fieldbus Module, Profibus Fieldbus Module, Combined Power/Comm Module
	/// </summary>
	public class DRASATORSubDevice : Ixmetia.Common.Remoting.RemotingObject, IKSBSubDevice, IComparable, IDtmSubdevice
	{
		private DeviceAddress mAddress;
		protected DeviceTypesId mDevTypeId;
		protected DTMFirmware mFirmware;
        private bool mIsEnabled;
        private int mNSubDev;
        protected string mTypeIdentifierString;
		protected string mTypeName;
        private bool mCheckAlsoProductIdForIdentification;
        /// <summary>
        /// Holds the enum's default value until SetCrcCalcMode stores something other than
        /// CRC_None.
        /// </summary>
        private CRCEnum mCrcCalcMode;
        private bool mOverwriteCrcCalcMode;

        /// <summary>
        /// Written by DisplayedName and its helpers on every read, so it only ever holds the last
        /// computed name.
        /// </summary>
        private string mDisplayedName = String.Empty;
        private string mProductId = "";
        private ModuleType mModuleType = ModuleType.HMI;
        protected HMIType mHmiType = HMIType.None;
        private FieldbusModuleType mFieldbusModuleType = FieldbusModuleType.NoFieldbus;

        /// <summary>
        /// Leaves module type HMI, HMI type None, fieldbus NoFieldbus, product id empty and the
        /// product-id check off, so DisplayedName returns an empty string.
        /// </summary>
        public DRASATORSubDevice(string typeIdentifier, string typeName, DeviceTypesId devTypeId, DeviceAddress address, int nSubDev, DTMFirmware firmWare, bool isEnabled)
        {
            mTypeIdentifierString = typeIdentifier;
            mTypeName = typeName;
            mDevTypeId = devTypeId;
            mAddress = address;
            mNSubDev = nSubDev;
            mFirmware = firmWare;
            mIsEnabled = isEnabled;
        }

        /// <summary>
        /// Sets the three type fields that DisplayedName uses; the product id stays empty and its
        /// identification check stays off.
        /// </summary>
        public DRASATORSubDevice(string typeIdentifier, string typeName, DeviceTypesId devTypeId, DeviceAddress address, int nSubDev, DTMFirmware firmWare, bool isEnabled, ModuleType moduleType, HMIType hmiType, FieldbusModuleType fieldbusModuleType)
        {
            mTypeIdentifierString = typeIdentifier;
            mTypeName = typeName;
            mDevTypeId = devTypeId;
            mAddress = address;
            mNSubDev = nSubDev;
            mFirmware = firmWare;
            mIsEnabled = isEnabled;
            mModuleType = moduleType;
            mHmiType = hmiType;
            mFieldbusModuleType = fieldbusModuleType;
        }

        /// <summary>
        /// Stores a product id and whether identification must also check it. The type fields keep
        /// their HMI/None/NoFieldbus defaults, so DisplayedName is empty.
        /// </summary>
        public DRASATORSubDevice(string typeIdentifier, string typeName, DeviceTypesId devTypeId, DeviceAddress address, int nSubDev, DTMFirmware firmWare, bool isEnabled, string productId, bool checkAlsoProductIdForIdentification)
        {
            mTypeIdentifierString = typeIdentifier;
            mTypeName = typeName;
            mDevTypeId = devTypeId;
            mAddress = address;
            mNSubDev = nSubDev;
            mFirmware = firmWare;
            mIsEnabled = isEnabled;
            mProductId = productId;
            mCheckAlsoProductIdForIdentification = checkAlsoProductIdForIdentification;
        }

        /// <summary>
        /// Indicates if the ProductId must also be checked for identification of the firmware on device.
        /// </summary>
        public bool CheckAlsoProductIdForIdentification 
        {
            get { return mCheckAlsoProductIdForIdentification; }
        }

		public DeviceAddress Address { get { return mAddress; } }

        public string DisplayedName 
        {
            get 
            {
                // An unlisted module type only logs an ArgumentOutOfRangeException and returns an
                // empty name. The fieldbus and HMI helpers instead throw for values they do not
                // list, so an unknown module type is tolerated but an unknown sub-type is not.
                switch (ModuleType)
                {
                    case ModuleType.Drive:
                        mDisplayedName = "Pump Drive";
                        break;
                    case ModuleType.Fieldbus:
                        SetFieldBusDisplayName();
                        break;
                    case ModuleType.HMI:
                        SetHmiDisplayName();
                        break;
                    default:
                        mDisplayedName = string.Empty;
                        ArgumentOutOfRangeException argEx = new ArgumentOutOfRangeException("ModuleType", ModuleType, "The given value for ModuleType is not valid for DRASATORSubDevice.DisplayedName");
                        KitLogger.GetErrorLogger().Error(argEx.Message, argEx);
                        break;
                }
                return mDisplayedName; 
            }
        }

        /// <summary>
        /// Only Lon and Profibus have names; NoFieldbus gives an empty string and any other
        /// enum value throws.
        /// </summary>
        private void SetFieldBusDisplayName()
        {
            switch (FieldbusModuleType)
            {
                case FieldbusModuleType.LON:
                    mDisplayedName = "Lon";
                    break;
                case FieldbusModuleType.Profibus:
                    mDisplayedName = "Profibus";
                    break;
                case FieldbusModuleType.NoFieldbus:
                    mDisplayedName = String.Empty;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// None gives an empty string; enum values not listed here throw.
        /// </summary>
        private void SetHmiDisplayName()
        {
            switch (HmiType)
            {
                case HMIType.None:
                    mDisplayedName = String.Empty;
                    break;
                case HMIType.Basic:
                    mDisplayedName = "Basic HMI";
                    break;
                case HMIType.Advanced:
                    mDisplayedName = "Advanced HMI";
                    break;
                case HMIType.Dpm:
                    mDisplayedName = "DPM HMI";
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        //Property IsEnabled
        public bool IsEnabled
		{
			get{ return mIsEnabled; }
			set{mIsEnabled = value;}
		}

		/// <summary>
		/// Does nothing in this class; subclasses may override it and can reach the protected type
		/// fields.
		/// </summary>
		public virtual void ChangeHmiDeviceType(HMIType hmiType)
		{
		}

		//Property DeviceType
        public virtual DeviceTypesId DeviceTypesId
        {
            get{return mDevTypeId;}
        }

        /// <summary>
        /// Index of this sub-device within its device; DRASATORDevice.GetModuleTypeBySubDeviceIndex
        /// matches on it and CompareTo sorts by it.
        /// </summary>
        public int NSubDev
        {
            get { return mNSubDev; }
        }

        public String TypeIdentifierString
        {
			get{ return mTypeIdentifierString;}
        }

        public String TypeName
        {
			get{return mTypeName;}
        }

        public string  ProductId
        {
            get { return mProductId; }
        }

        public DTMFirmware Firmware
        {
			get{return mFirmware;}
        }

        #region IDrasatorSubDevice

        bool IKSBSubDevice.IsEnabled
		{
			get
			{
				return IsEnabled;
			}
		}

        string IKSBSubDevice.DeviceTypeId
		{
			get
			{
				// Returns the enum member's name, or the number as text when the value has no
				// named member, for instance after SetDeviceTypesId with an undefined int.
				return mDevTypeId.ToString();
			}
		}

        int IKSBSubDevice.UserId
		{
			get
			{
				return Address.UserId;
			}
		}
		#endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // A null argument makes the NSubDev read throw, and another type makes the cast throw.
            // Equal NSubDev values compare as 0, so duplicates keep no defined order in a sort.
            DRASATORSubDevice other = (DRASATORSubDevice)obj;
            return NSubDev.CompareTo(other.NSubDev);
        }

        #endregion

        /// <summary>
        /// Overwritten the defaul CRC calculation mode only if reqested CRC is CRCOn
        /// </summary>
        /// <param name="crcCalcMode">Requested CRC Calc Mode</param>
        public void SetCrcCalcMode(CRCEnum crcCalcMode)
        {
            // CRC_None never overwrites the mode, and once the overwrite flag is set nothing in
            // this class clears it.
            if (crcCalcMode != CRCEnum.CRC_None)
            {
                mCrcCalcMode = crcCalcMode;
                mOverwriteCrcCalcMode = true;
            }
        }

        /// <summary>
        /// Returns the current used CRC calder mode based 
        /// </summary>
        public CRCEnum CrcCalcMode
        {
            get
            {
                return mCrcCalcMode;
            }
        }

        /// <summary>
        /// Indicator if overwriting of default CRC mode is requested
        /// </summary>
        public bool OverwriteCrcCalcMode
        {
            get
            {
                return mOverwriteCrcCalcMode;
            }
        }

        public ModuleType ModuleType
        {
            get { return mModuleType; }
        }

        public HMIType HmiType
        {
            get { return mHmiType; }
        }

        public FieldbusModuleType FieldbusModuleType
        {
            get { return mFieldbusModuleType; }
        }

        public void SetDeviceTypesId(int deviceTypeId)
        {
            // The int is cast without a range check, so any value is stored. The base
            // DeviceTypesId getter returns it as is, and the IKSBSubDevice view shows it as a
            // number if it names no member.
            mDevTypeId = (DeviceTypesId)deviceTypeId;
        }

        #region IDtmSubdevice Members

        /// <summary>
        /// An HMI of a pump drive reports its CAN id, any other module its user id, the same as
        /// DRASATORDevice.Addresses.
        /// </summary>
        int IDtmSubdevice.BusId
        {
            get
            {
                if (!mAddress.IsHmiOfPumpDrive)
                    return mAddress.UserId;
                else
                    return mAddress.CanId;
            }
        }

        int IDtmSubdevice.DeviceIndex
        {
            get
            {
                return mNSubDev;
            }
        }

        int IDtmSubdevice.DeviceType
        {
            get
            {
                return (int)mDevTypeId;
            }
        }

        bool IDtmSubdevice.IsHmi
        {
            get
            {
                // True only for the HMI of a pump drive, the same test that selects the CAN id in
                // BusId; ModuleType and HmiType are not consulted.
                return mAddress.IsHmiOfPumpDrive;
            }
        }

        #endregion
    }

	/// <summary>
	/// Forwards to CompareTo, so sorting with this comparer orders sub-devices by NSubDev and fails
	/// on null entries in the same way.
	/// </summary>
	public class DRASATORSubDeviceComparer : IComparer<DRASATORSubDevice>
	{
		public int Compare(DRASATORSubDevice obj1, DRASATORSubDevice obj2)
		
		{
			return obj1.CompareTo(obj2);
		}
	}
}
