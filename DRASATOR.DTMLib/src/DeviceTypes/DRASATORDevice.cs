using System;
using System.Collections.Generic;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.DTMLib.DeviceTypes
{
	/// <summary>
	/// The DRASATORDevice class stands like a higher structure over DRASATORSubDevices.
	/// It was added to have another model for distinction of groups of devices.
	/// DRASATORSubDevice refers to a single device or a single hardware module, which are represented by own elements of the DeviceCatalog.
	/// </summary>
	/// <remarks>
	/// DRASATORDevice =
	/// HMI (Basic or DPM HMI) or
	/// HMI(s) and Field Bus Module or
	/// A Field Bus Module and Power Supply Module.
	/// </remarks>
	public class DRASATORDevice
	{
		/// <summary>
		/// Only set by the four-argument constructor; with the other constructors the displayed
		/// family and product names stay null.
		/// </summary>
		private readonly string mDisplayedDeviceFamilyName;

		private List<DRASATORSubDevice> mEnabledSubDevices;

		//---- data Members -----

		private DRASATORSubDevice[] mSubDevs;
		private DeviceFamily mDeviceFamily;
		private string mDeviceProductDisplayedName;

		/// <summary>
		/// Used when a constructor without a protocol argument is called; only the three-argument
		/// constructor overrides it.
		/// </summary>
		private DeviceProtocolType mDeviceProtocol = DeviceProtocolType.DrasatorService;

		/// <summary>
		/// Custom constructor.
		/// </summary>
		/// <param name="deviceFamily">device family type.</param>
		/// <param name="subDevs">subdevice array.</param>
		/// <param name="deviceProtocolType">device protocol, 2 for unifieldbus and 4 for modbus, 0 for unknown.</param>
		public DRASATORDevice (DeviceFamily deviceFamily, DRASATORSubDevice[] subDevs, DeviceProtocolType deviceProtocolType)
			: this (deviceFamily, subDevs) { this.mDeviceProtocol = deviceProtocolType; }

		/// <summary>
		/// Custom constructor.
		/// </summary>
		/// <param name="deviceFamily">device family type.</param>
		/// <param name="subDevs">subdevice array.</param>
		public DRASATORDevice (DeviceFamily deviceFamily, DRASATORSubDevice[] subDevs)
		{
			mDeviceFamily = deviceFamily;
			mSubDevs = subDevs;
		}

		/// <summary>
		/// Custom constructor.
		/// </summary>
		/// <param name="deviceFamily">device family type.</param>
		/// <param name="subDevs">subdevice array.</param>
		/// <param name="displayedDeviceFamilyName">device family name to be displayed.</param>
		/// <param name="displayedDeviceProductName">device product name to be displayed.</param>
		public DRASATORDevice(DeviceFamily deviceFamily, DRASATORSubDevice[] subDevs, string displayedDeviceFamilyName, string displayedDeviceProductName)
            : this (deviceFamily, subDevs)
        {
   			mDisplayedDeviceFamilyName = displayedDeviceFamilyName;
			mDeviceProductDisplayedName = displayedDeviceProductName;
        }

        /// <summary>
        /// Built once on first access and then cached, so later changes to a sub-device's IsEnabled
        /// are not reflected here, although NumberOfEnabledDevices and Addresses recount every
        /// time.
        /// </summary>
        public List<DRASATORSubDevice> EnabledSubDevices
		{
			get
			{
				if (mEnabledSubDevices == null)
				{
					mEnabledSubDevices = new List<DRASATORSubDevice>();
					// A null sub-device array yields an empty list here, while the other members
					// that walk the array would throw.
					if (SubDevices != null)
					{
						foreach (DRASATORSubDevice subDevice in this.SubDevices)
						{
							if (subDevice.IsEnabled)
								mEnabledSubDevices.Add(subDevice);
						}
					}
				}
				return mEnabledSubDevices;
			}
		}

        public DRASATORSubDevice[] SubDevices 
        {
            get { return mSubDevs; }
        }

        public DeviceFamily DeviceFamily 
        {
            get { return mDeviceFamily; }
        }

        /// <summary>
        /// Recounted on every call; Addresses relies on this count to size its array, so both must
        /// apply the same IsEnabled test.
        /// </summary>
        public int NumberOfEnabledDevices
		{
			get
			{
				var enabledCount = 0;
				for (var i = 0; i < this.mSubDevs.Length; i++)
				{
					if (this.mSubDevs[i].IsEnabled)
						enabledCount++;
				}
				return enabledCount;
			}
		}

		/// <summary>
		/// the addresses of all the enabled devices. 
		/// </summary>
		public DeviceAddress[] Addresses
		{
			get
			{
				// The array length equals the enabled count, so index stays in range as long as
				// IsEnabled does not change while this getter runs.
				var localAddrs = new DeviceAddress[this.NumberOfEnabledDevices];
				var index = 0;
				foreach (var subDev in mSubDevs)
				{
					if (subDev.IsEnabled)
					{

						// An HMI of a pump drive is addressed by its CAN id, every other module by
						// its user id; GetSlaveAddressByDeviceAddressIndex and IDtmSubdevice.BusId
						// make the same choice.
						if (subDev.Address.IsHmiOfPumpDrive)
						{
							//on the CAN bus, the Pump drive is the master 
							localAddrs[index] = new DeviceAddress(subDev.Address.CanId, true);
						}
						else
						{ //use userid for non hmi
							// The result keeps array order and skips disabled sub-devices, so a
							// position here can differ from a position in SubDevices; e.g. with
							// sub-devices 0 and 2 enabled, entry 1 belongs to SubDevices[2].
							localAddrs[index] = new DeviceAddress(subDev.Address.UserId, false);
						}
						index++;
					}
				}
				return localAddrs;
			}
		}

        /// <summary>
        /// Gets or Sets the DeviceProtocol (Modbus or Unifieldbus)
        /// </summary>
        public DeviceProtocolType DeviceProtocol
        {
            get
            {
                return this.mDeviceProtocol;
            }
            set
            {
                this.mDeviceProtocol = value;
            }
        }

		/// <summary>
		/// Return the object for the desired device type
		/// </summary>
		/// <param name="devTypeID"></param>
		/// <returns></returns>
		public DRASATORSubDevice GetDRASATORSubDevice(DeviceTypesId devTypeID)
		{
			// Disabled sub-devices are included; the first match in array order wins and null is
			// returned when none matches.
			foreach(DRASATORSubDevice subDev in this.SubDevices)
			{
				if (subDev.DeviceTypesId == devTypeID)
					return subDev;
			}
			return null;
		}

		/// <summary>
		/// Returns the desired DRASATORSubDevice with the long transfer count device index
		/// </summary>
		/// <param name="subDeviceIndex"></param>
		/// <returns></returns>
		public DRASATORSubDevice GetDRASATORSubDevice(int subDeviceIndex)
		{
			// Indexes the raw array, disabled entries included; an index out of range throws
			// IndexOutOfRangeException.
			return SubDevices[subDeviceIndex];
		}

		/// <summary>
		/// Return the slave address for the specified device address index
		/// </summary>
        /// <param name="subDeviceIndex">device address index</param>
        /// <returns>Slave address</returns>
		public int GetSlaveAddressByDeviceAddressIndex (uint subDeviceIndex)
		{
			// Both branches assign it, so -1 is never returned; a bad index throws before that.
			int slaveAddress = -1;
			// if Hmi of pump drive then pump drive is the master
			if (SubDevices[subDeviceIndex].Address.IsHmiOfPumpDrive)
				slaveAddress = SubDevices[subDeviceIndex].Address.CanId;
			else
				slaveAddress = SubDevices[subDeviceIndex].Address.UserId;
			return slaveAddress;
		}

        /// <summary>
        /// Returns the fieldbus module which is included in this device (A device can encompass 0 to n subdevices, from which 0 to n can be fieldbus modules.
        /// In this case the first fieldbus type is returned.)
        /// If no fieldbus module is included in this device -1 is returned.
        /// </summary>
        public FieldbusModuleType GetContainingFieldbusType()
        {
            // Only enabled sub-devices are considered; the first one the kernel maps to a known
            // fieldbus type wins, and UnknownFieldbus is the value when none does.
            foreach (DRASATORSubDevice subDevice in SubDevices)
            {
                if (subDevice.IsEnabled)
                {
                    FieldbusModuleType fieldbusModule = DRASATOR.DTMLib.Engine.Kernel.GetFieldbusType(subDevice.DeviceTypesId);
                    if (fieldbusModule != FieldbusModuleType.NoFieldbus)
                        return fieldbusModule;
                }
            }
            return FieldbusModuleType.NoFieldbus;
        }

        /// <summary>
        /// Returns the HMI module which is included in this device (A device can encompass 0 to n subdevices, from which 0 to n can be HMIs.
        /// In this case the first HMI type is returned.)
        /// If no HMI is included in this device, HMIType.None is returned.
        /// </summary>
        public HMIType GetContainingHmiType()
        {
            // Only enabled sub-devices are considered; the first one that maps to anything other
            // than NoHMI wins, which can be UnknownHMI.
            foreach (DRASATORSubDevice subDevice in SubDevices)
            {
                if (subDevice.IsEnabled)
                {
                    HMIType hmiType = DRASATOR.DTMLib.Engine.Kernel.GetHMIType(subDevice.DeviceTypesId);
                    if (hmiType != HMIType.None)
                        return hmiType;
                }
            }
            return HMIType.None;
        }

        public string DeviceFamilyDisplayedName
        {
            get
            {
                return mDisplayedDeviceFamilyName;
            }
        }

        public string DeviceProductDisplayedName
        {
            get 
            { 
				return mDeviceProductDisplayedName; 
            }
        }

        /// <summary>
        /// Get ModuleTyp for the SubDevice with the intended DeviceAddressIndex.
        /// </summary>
        /// <param name="deviceAddressIndex">Index in the array of device addresses.</param>
        /// <returns></returns>
        public ModuleType GetModuleTypeBySubDeviceIndex(uint deviceAddressIndex)
        {
            // Matches on NSubDev, not on array position, so the parameter is not an index into
            // SubDevices. The first match wins, disabled sub-devices included, and a missing index
            // throws.
            List<DRASATORSubDevice> subdevices = new List<DRASATORSubDevice>(this.SubDevices);
            DRASATORSubDevice drasaTorSubDevice = subdevices.Find(delegate(DRASATORSubDevice s) { return s.NSubDev == deviceAddressIndex; });
            if (drasaTorSubDevice != null)
                return drasaTorSubDevice.ModuleType;
            else
                throw new Exception(String.Format("No Subdevice with DeviceAddressIndex {0}", deviceAddressIndex));
        }

    }
}
