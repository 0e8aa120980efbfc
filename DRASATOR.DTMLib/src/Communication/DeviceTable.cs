/*
 * Keeps the components found on a connected drive system in one table keyed by CAN id, and answers
 * lookups, filters and counts over it for the interfaces IDevices through IDevices5. Entries are
 * DeviceTableEntry subclasses: the entry under CAN id 247 is read as the HMI, sub-devices carry a
 * user id, drives are one kind of sub-device, and a drive's fieldbus is found at the drive's user
 * id plus 8. The table is filled through Add and the base-class flags are set from outside. Each
 * query walks mTable again, so every answer reflects the table at the time of the call. Clone
 * copies the flags, the motor parameters and each entry into a new table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Xml.XPath;

using DRASATOR.IDTMLib;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.PumpDrive;

using Ixmetia.Common;
using Ixmetia.Common.Remoting;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Enthält Informationen zu den angeschlossenen Komponenten im Drive.
    /// </summary>
    public class DeviceTable : DeviceTableBase, DRASATOR.IDTMLib.DeviceInformation.IDevices5, DRASATOR.IDTMLib.DeviceInformation.IDevices4, DRASATOR.IDTMLib.DeviceInformation.IDevices3, DRASATOR.IDTMLib.DeviceInformation.IDevices2, DRASATOR.IDTMLib.DeviceInformation.IDevices
    {
        /// <summary>
        /// Maps each CAN id (boxed int key) to its DeviceTableEntry; ListDictionary searches
        /// linearly and Add throws on a key already present, so each CAN id holds at most one
        /// entry.
        /// </summary>
        private System.Collections.Specialized.ListDictionary mTable = new System.Collections.Specialized.ListDictionary();
        /// <summary>
        /// A fresh instance, so the getter is not null before firmware data arrives;
        /// mFirmwareParametersAvailable tells whether it has been replaced since.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.PumpDrive.MotorParameters mFirmwareMotorParameters = new DRASATOR.DTMLib.Firmware.PumpDrive.MotorParameters();
        /// <summary>
        /// Becomes true when a non-null value is assigned to FirmwareMotorParameters and is never
        /// reset by that setter; Clone copies it directly.
        /// </summary>
        private bool mFirmwareParametersAvailable = false;
        private bool mIsHmiDdfInvalid = false;
		
        #region Properties

		/// <summary>
		/// Ermittelt eine sortierte Liste aller Id-Nummern im Drive
		/// Nicht vorhandene Ids sind auf -1 gesetzt.
		/// </summary>
        public int[] AllBusIDs
        {
            get
            {
                // Copies the keys into an ArrayList and sorts them in ascending order. For
                // example, keys 247, 16, 17 give {16, 17, 247}, and an empty table gives an empty
                // array.
                ArrayList list = new ArrayList();
                foreach (int busID in mTable.Keys)
                {
                    list.Add(busID);
                }
                list.Sort();

                return (int[])list.ToArray(typeof(int));
            }
        }

        #region Ids

        /// <summary>
		/// Ermittelt eine sortierte Liste aller Id-Nummern an denen ein Antrieb angeschlossen ist.
		/// Nicht vorhandene Ids sind auf -1 gesetzt.
		/// </summary>
        public int[] UserIdDrives
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (DeviceTableEntry item in mTable.Values)
                {
                    // Only entries whose ModuleType is Drive are taken, and each one is cast to a
                    // sub-device to read its user id.
                    if (item.ModuleType == ModuleType.Drive)
                    {
                        list.Add(((DeviceTableEntrySubDevice)item).UserId);
                    }
                }
                // The empty case returns a new zero-length array rather than null, like the other
                // list getters here.
                if (list.Count == 0)
                {
                    return new int[] { };
                }
                list.Sort();
				
				return (int[])list.ToArray(typeof(int));
            }
        }

        /// <summary>
		/// Ermittelt eine sortierte Liste aller Id-Nummern an denen kein Hardware im Drive angeschlossen ist.
		/// Nicht vorhandene Ids sind auf -1 gesetzt.
		/// </summary>
        private int[] UserIdForCommissioning
        {
            get
            {
                ArrayList list = new ArrayList();
                int[] ids = this.UserIdDrives;
                foreach (int id in ids)
                {
                    // A drive whose user id is still 0 counts as awaiting commissioning. The list
                    // holds one 0 for each such drive, so IsCommissioning only checks that it is
                    // non-empty.
                    if (id == 0)
                        list.Add(id);
                }
                if (list.Count == 0)
                {
                    return new int[] { };
                }
                return (int[])list.ToArray(typeof(int));
            }
        }

        public override bool CheckUserIdsSubdevicesUnique()
        {
            ArrayList list = this.GetUserIdsSubdevicesInternal();
            if (list.Count > 0)
            {
                foreach (int value in list)
                {
                    // A value is repeated when its first and last positions differ. For user ids
                    // {1, 2, 1}, IndexOf(1) is 0 and LastIndexOf(1) is 2, so the result is false.
                    // The check is quadratic in the number of sub-devices, and an empty list
                    // counts as unique.
                    if (list.IndexOf(value) != list.LastIndexOf(value))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        
        /// <summary>
		/// Ermittelt die aktuelle Device ID der Box (nicht die Drive-ID).
		/// </summary>
        public override int GetDeviceId()
        {
            // The HMI is the entry stored under CAN id 247. If that key is missing or holds
            // another entry type, the as-cast gives null and -1 is returned.
            DeviceTableEntryHmi entry = this.GetDeviceTableEntryByCanId(247) as DeviceTableEntryHmi;

            if (entry != null)
            {
                return entry.DeviceId;
            }
            return -1;
        }

        public override string GetProductId()
        {
            // Same 247 lookup as GetDeviceId; an empty string rather than null marks a missing
            // HMI.
            DeviceTableEntryHmi entry = GetDeviceTableEntryByCanId(247) as DeviceTableEntryHmi;

            if (entry != null)
            {
                return entry.ProductID;
            }
            return "";
        }

        public override int GetNumberOfDevices()
        {
            // Counts every entry in the table, the HMI and units included, not only sub-devices.
            return mTable.Count;
        }

        #region SubDevices

		/// <summary>
		/// Ermittelt eine sortierte Liste aller Id-Nummern an denen ein kongiguriertes Subdevice im Drive angeschlossen ist.
		/// Nicht vorhandene Ids sind auf -1 gesetzt.
		/// </summary>
        public ArrayList GetUserIdsSubdevicesInternal()
        {
            ArrayList list = new ArrayList();

            // User ids are collected in SubdeviceEntries order, neither sorted nor de-duplicated,
            // so CheckUserIdsSubdevicesUnique can still find repeats.
            DeviceTableEntrySubDevice[] subDeviceEntries = this.SubdeviceEntries;
            foreach (DeviceTableEntrySubDevice stubDevice in subDeviceEntries)
            {
                int userId = stubDevice.UserId;
                list.Add(userId);
            }

            return list;
        }

        public int[] GetUserIdsSubdevices()
        {
            ArrayList list = this.GetUserIdsSubdevicesInternal();
            if (list.Count == 0)
            {
                return new int[] { };
            }
            return (int[])list.ToArray(typeof(int));
        }

        public DeviceTableEntrySubDevice[] SubdeviceEntries
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (Object entry in this.mTable.Values)
                {
                    // Keeps every entry that is a DeviceTableEntrySubDevice, which includes
                    // DeviceTableEntryDrive instances; entries of other types are skipped.
                    DeviceTableEntrySubDevice subTableEntry = entry as DeviceTableEntrySubDevice;
                    if (subTableEntry != null)
                    {
                        list.Add(subTableEntry);
                    }
                }
                if (list.Count == 0)
                {
                    return new DeviceTableEntrySubDevice[] { };
                }
                return (DeviceTableEntrySubDevice[])list.ToArray(typeof(DeviceTableEntrySubDevice));
            }
        }

        #endregion SubDevices

        public DeviceTableEntryDrive GetEntryHmiDrive()
        {
			// Returns the first drive, in table enumeration order, whose InsideHmi flag is set, or
			// null if there is none. Entries with ModuleType Drive are cast to
			// DeviceTableEntryDrive here.
			foreach(DeviceTableEntry entry in mTable.Values)
            {
                if(entry.ModuleType == ModuleType.Drive)
                {
                    DeviceTableEntryDrive driveEntry = (DeviceTableEntryDrive)entry;
                    if(driveEntry.InsideHmi)
                    {
                        return driveEntry;
                    }
                }
            }
            return null;
        }
        
        public int GetCanId(int userId)
        {
            // Reverse lookup from user id to CAN key by scanning the table. The first match wins,
            // and -1 is returned when no sub-device has that user id.
            foreach (int key in mTable.Keys)
            {
                DeviceTableEntrySubDevice subTableEntry = mTable[key] as DeviceTableEntrySubDevice;
                if (subTableEntry != null)
                {
                    if (subTableEntry.UserId == userId)
                    {
                        return key;
                    }
                }
            }
            return -1;
        }
        public int GetCanId(SerialNumber serialNumber)
        {
            // Matches on the serial number string through GetDeviceTableEntryBySerialNumber, so
            // only sub-devices can be found. The entry's BusId is returned, not the dictionary
            // key.
            DeviceTableEntry entry = this.GetDeviceTableEntryBySerialNumber(serialNumber);

            if (entry != null)
            {
                return entry.BusId;
            }
            return -1;
        }
        public DeviceTableEntryFieldbus GetDeviceTableEntryFieldbusByDriveCanId(int canIdDrive)
        {
            DeviceTableEntryDrive entry = this.GetDeviceTableEntryByCanId(canIdDrive) as DeviceTableEntryDrive;
            if (entry != null)
            {
                // A drive's fieldbus sits at the drive's user id plus 8, so a drive with user id 2
                // pairs with the fieldbus at user id 10. Null is returned when the CAN id is not a
                // drive, or when the paired entry is missing or is not a fieldbus.
                int userId = entry.UserId + 8;
                return this.GetDeviceTableEntryByUserId(userId) as DeviceTableEntryFieldbus;
            }
            return null;
        }

        #region Mapping

        /// <summary>
        /// Prüft ob eine Zuordnung von Baugruppenkarten nötig ist.
        /// </summary>
        /// <returns></returns>
        public bool CheckFieldbusMappingNeeded()
        {
            // True as soon as one fieldbus lies outside the mapped user id range.
            return this.GetSerialNumbersOfUnmappedFieldbusses().Length != 0;
        }

        #endregion

        public SerialNumber[] GetSerialNumbersOfUnmappedFieldbusses()
        {
            ArrayList serialnumbers = new ArrayList();
            foreach (Object entry in mTable.Values)
            {
                DeviceTableEntryFieldbus fieldbusEntry = entry as DeviceTableEntryFieldbus;
                if (fieldbusEntry != null)
                {
                    // User ids 9 through 14 count as mapped; this range equals drive user ids 1
                    // through 6 plus 8. A fieldbus with user id 0 or 15, for example, is reported
                    // as unmapped.
                    if (fieldbusEntry.UserId >= 9 && fieldbusEntry.UserId <= 14)
                    {
                    }
                    else
                    {
                        serialnumbers.Add(fieldbusEntry.SerialNumber.Copy());
                    }
                }
            }
            if (serialnumbers.Count == 0)
            {
                return new SerialNumber[] { };
            }
            return (SerialNumber[])serialnumbers.ToArray(typeof(SerialNumber));
        }
        public SerialNumber[] GetSerialNumbersOfUnmappedDrives()
        {
            ArrayList serialnumbers = new ArrayList();
            foreach (Object entry in mTable.Values)
            {
                DeviceTableEntryDrive driveEntry = entry as DeviceTableEntryDrive;
                if (driveEntry != null)
                {
                    // A drive is unmapped when no sub-device holds its user id plus 8, for example
                    // drive user id 3 with nothing at user id 11. The type of the paired entry is
                    // not checked here.
                    int userId = driveEntry.UserId + 8;
                    if (this.GetDeviceTableEntryByUserId(userId) == null)
                    {
                        serialnumbers.Add(driveEntry.SerialNumber.Copy());
                    }
                }
            }
            if (serialnumbers.Count == 0)
            {
                return new SerialNumber[] { };
            }
            return (SerialNumber[])serialnumbers.ToArray(typeof(SerialNumber));
        }
        #endregion

        //
        // INTERNES verwaltung (düfen nur vom DeviceDrive selbst benutzt werden!!)
        //

        public DeviceTable(DeviceProtocolType deviceProtocolType)
            : base(deviceProtocolType)
        {
            // A new table starts unavailable; DeviceConnected, HmiExists and IsCompleted keep
            // their default false.
            this.Available = false;
        }


        #region Add Drive
 
        public bool Add(int busID, DeviceTableEntry entry)
        {
            // Clone re-keys entries by BusId and GetCanId(SerialNumber) returns BusId, so a key
            // different from entry.BusId makes these lookups disagree. A duplicate busID makes
            // ListDictionary.Add throw ArgumentException, so any call that returns yields true.
            mTable.Add(busID, entry);
                
            return true;
        }
        #endregion


        #region GetSubdevice
        public DeviceTableEntry GetDeviceTableEntryByCanId(int canId)
        {

            // Direct key lookup; null when the CAN id is absent.
            if (mTable.Contains(canId))
            {
                return (DeviceTableEntry)mTable[canId];
            }
            return null;
        }
        public DeviceTableEntrySubDevice GetDeviceTableEntryByUserId(int userId)
            {
            // User ids are not keys, so this scans the table and returns the first sub-device with
            // a matching id. The HMI and other entries that are not sub-devices never match.
            foreach (Object entry in mTable.Values)
            {
                DeviceTableEntrySubDevice subTableEntry = entry as DeviceTableEntrySubDevice;
                if (subTableEntry != null)
                {
                    if (subTableEntry.UserId == userId)
                    {
                        return subTableEntry;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Ermittelt das SubDevice anhand des Seriennummer.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public DeviceTableEntrySubDevice GetDeviceTableEntryBySerialNumber(SerialNumber serialNumber)
        {
            foreach (Object entry in mTable.Values)
            {
                DeviceTableEntrySubDevice subTableEntry = entry as DeviceTableEntrySubDevice;
                if (subTableEntry != null)
                {
                    // Compares the Number strings exactly with ==; the first match wins.
                    if (subTableEntry.SerialNumber.Number == serialNumber.Number)
                    {
                        return subTableEntry;
                    }
                }
            }
            return null;
        }
        #endregion

        public override bool CheckIsDeviceInBootmode()
        {
            // True if any entry, the HMI included, is in bootloader mode; an empty table gives
            // false.
            foreach (DeviceTableEntry entry in this.mTable.Values)
            {
                if (entry.IsInBootloadMode)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool CheckIsHmiInBootmode()
        {
            // Looks only at the entry under CAN id 247; false if no HMI is present.
            DeviceTableEntryHmi entry = GetDeviceTableEntryByCanId(247) as DeviceTableEntryHmi;
            if (entry != null)
            {
                if (entry.IsInBootloadMode)
                {
                    return true;
                }
            }
            return false;
        }
        public bool CheckAllDrivesInBootloadMode()
        {
            // At least one drive is required, so an empty table does not count as all in
            // bootloader mode. Three drives with three in bootloader give true; three with two
            // give false.
            if (this.NumberOfDrives > 0)
            {
                if (this.NumberOfDrives == this.NumberOfDrivesInBootloadMode)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetLowestDriveCanId()
        {
            // Keys are sorted first so the result does not depend on enumeration order. The first
            // sub-device with ModuleType Drive in ascending key order wins, so drives at 18 and 16
            // give 16; -1 if there is none.
            ArrayList list = new ArrayList(this.mTable.Keys);
            list.Sort();
            foreach (int key in list)
            {
                DeviceTableEntrySubDevice subTableEntry = mTable[key] as DeviceTableEntrySubDevice;
                if (subTableEntry != null)
                {
                    if (subTableEntry.ModuleType == ModuleType.Drive)
                    {
                        return key;
                    }
                }
            }
            return -1;
        }
        #region DRASATOR.IDTMLib.DeviceInformation.IDevices Members

        DRASATOR.IDTMLib.DeviceInformation.IDevice[] DRASATOR.IDTMLib.DeviceInformation.IDevices.Devices
        {
            get
            {
                // The explicit interface members forward to the class's own queries, so IDevices
                // callers see the same table state.
                return this.GetAllDevices();
            }
        }

        protected DRASATOR.IDTMLib.DeviceInformation.IDevice[] GetAllDevices()
        {
            ArrayList list = new ArrayList();
            foreach (Object obj in this.mTable.Values)
            {
                // Only entries that implement IDevice are exposed; all others are left out of the
                // array.
                IDevice device = obj as IDevice;
                if (device != null)
                {
                    list.Add(device);
                }
            }
            if (list.Count == 0)
            {
                return new DRASATOR.IDTMLib.DeviceInformation.IDevice[] { };
            }
            return (DRASATOR.IDTMLib.DeviceInformation.IDevice[])list.ToArray(typeof(DRASATOR.IDTMLib.DeviceInformation.IDevice));
        }

        DRASATOR.IDTMLib.DeviceInformation.IDevice[] DRASATOR.IDTMLib.DeviceInformation.IDevices.GetDevices(int deviceType)
        {
            ArrayList list = new ArrayList();
            foreach (DeviceTableEntry entry in this.mTable.Values)
            {
                DeviceTableEntrySubDevice device = entry as DeviceTableEntrySubDevice;
                if (device != null)
                {
                    // deviceType is compared with the sub-device's DeviceType cast to int. The HMI
                    // is never returned here, since only sub-devices are considered.
                    if ((int)device.DeviceType == deviceType)
                    {
                        IDevice devtype = entry as IDevice;
                        if (devtype != null)
                        {
                            list.Add(devtype);
                        }
                    }
                }
            }
            if (list.Count == 0)
            {
                return new DRASATOR.IDTMLib.DeviceInformation.IDevice[] { };
            }
            return (DRASATOR.IDTMLib.DeviceInformation.IDevice[])list.ToArray(typeof(IDevice));
        }

        DRASATOR.IDTMLib.DeviceInformation.IDevice DRASATOR.IDTMLib.DeviceInformation.IDevices.GetDevice(int busId)
        {
            DeviceTableEntry entry = null;
            // Ids of 0x10 (16) and above are taken as CAN keys, smaller ones as user ids. So 5
            // finds the sub-device with user id 5, and 16 finds the entry stored under key 16.
            if (busId >= 0x10)
            {
                entry = this.GetDeviceTableEntryByCanId(busId);
            }
            else
            {
                entry = this.GetDeviceTableEntryByUserId(busId);
            }
            return entry as IDevice;
        }

        bool DRASATOR.IDTMLib.DeviceInformation.IDevices.CheckUserIdsUnique()
        {
            return this.CheckUserIdsSubdevicesUnique();
        }

        bool DRASATOR.IDTMLib.DeviceInformation.IDevices.CheckIsDeviceConnected(int deviceType, string productId, int busId)
        {
            DeviceTableEntry entry = null;
            // For CAN ids a matching device type is enough. Otherwise a non-empty productId is
            // compared, ignoring case, with the entry's product id.
            if (busId >= 0x10) // CanId
            {
                entry = this.GetDeviceTableEntryByCanId(busId);

                // GetDeviceType also accepts a null entry and returns -1 for it.
                int type = this.GetDeviceType(entry);
                if (deviceType == type)
                {
                    return true;
                }
                // andere Prüfung
                if (productId != null && productId.Length > 0)
                {
                    // GetProductId gives an empty string for any entry that is not the HMI, so
                    // this comparison can only succeed for the HMI.
                    string productIdentifier = this.GetProductId(entry);
                    if (string.Compare(productId, productIdentifier, true) == 0)
                    {
                        return true;
                    }
                }
            }
            else	// UserID
            {
                // Below 0x10 only the device type is checked, and productId is ignored.
                entry = this.GetDeviceTableEntryByUserId(busId);
                if (entry != null)
                {
                    int type = this.GetDeviceType(entry);
                    if (deviceType == type)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        bool DRASATOR.IDTMLib.DeviceInformation.IDevices3.CheckIsDeviceConnected(ModuleType moduleType, HMIType hmiType, FieldbusModuleType fieldbusModuleType, int deviceId, string productId, int busId)
        {
            // Unlike the IDevices overload, only 247 is treated as a CAN id here; every other
            // busId is looked up as a user id.
            DeviceTableEntry entry = this.GetDeviceTableEntryByBusId(busId);
            if (entry != null)
            {
                if (busId == 247)
                {
                    // The cast expects the 247 entry to be a DeviceTableEntryHmi. The HMI path
                    // checks device id, product id and HMI type; the sub-device path checks user
                    // id, module type and fieldbus type.
                    return this.ValidateConnectedHmi((DeviceTableEntryHmi)entry, hmiType, deviceId, productId);
                }
                else
                {
                    // busId is passed as the user id to compare, which the user-id lookup above
                    // has already matched.
                    return this.ValidateConnectedSubdevice((DeviceTableEntrySubDevice)entry, busId, moduleType, fieldbusModuleType);
                }
            }
            return false;
        }

        private bool ValidateConnectedSubdevice(DeviceTableEntrySubDevice entrySubDevice, int userId, ModuleType moduleType, FieldbusModuleType fieldbusModuleType)
        {
            if (entrySubDevice.UserId != userId)
            {
                return false;
            }
            if (entrySubDevice.ModuleType != moduleType)
            {
                return false;
            }

            //  Fieldbus
            if (fieldbusModuleType != FieldbusModuleType.NoFieldbus)
            {
                DeviceTableEntryFieldbus fieldbusEntry = entrySubDevice as DeviceTableEntryFieldbus;
                if (fieldbusEntry == null)
                {
                    return false;
                }
                if (fieldbusEntry.FieldbusType != fieldbusModuleType)
                {
                    return false;
                }
            }
            return true;
        }

        private bool ValidateConnectedHmi(DeviceTableEntryHmi entryHmi, HMIType hmiType, int deviceId, string productId)
        {
            if (entryHmi.DeviceId != deviceId)
            {
                return false;
            }
            // A null or empty productId skips the product check; otherwise the comparison ignores
            // case.
            if (productId != null && productId.Length > 0 && string.Compare(entryHmi.ProductID, productId, true) != 0)
            {
                return false;
            }
            if (entryHmi.HmiType != hmiType)
            {            
                return false;
            }
            return true;
        }

        private DeviceTableEntry GetDeviceTableEntryByBusId(int busId)
        {
            if (busId == 247)
            {
                return this.GetDeviceTableEntryByCanId(busId);
            }
            return this.GetDeviceTableEntryByUserId(busId);
        }

        private string GetProductId(DeviceTableEntry entry)
        {
            DeviceTableEntryHmi hmi = entry as DeviceTableEntryHmi;
            if (hmi != null)
            {
                return hmi.ProductID;
            }
            return "";
        }

        private int GetDeviceType(DeviceTableEntry entry)
        {
            // The HMI reports its DeviceId as its type and sub-devices report DeviceType as an
            // int; any other entry, null included, gives -1.
            DeviceTableEntryHmi hmi = entry as DeviceTableEntryHmi;
            if (hmi != null)
            {
                return hmi.DeviceId;
            }

            DeviceTableEntrySubDevice subdev = entry as DeviceTableEntrySubDevice;
            if (subdev != null)
            {
                return (int)subdev.DeviceType;
            }
            return -1;
        }

        #endregion

        #region DRASATOR.IDTMLib.DeviceInformation.IDevices2 Members
        bool DRASATOR.IDTMLib.DeviceInformation.IDevices.IsDeviceConnected
        {
            get
            {
                // These interface members only expose the base-class flags set from outside.
                return this.DeviceConnected;
            }
        }

        bool DRASATOR.IDTMLib.DeviceInformation.IDevices.CheckDeviceInBootmode()
        {
            return this.CheckIsDeviceInBootmode();
        }
        #endregion

        #region DRASATOR.IDTMLib.DeviceInformation.IDevices Members


        bool DRASATOR.IDTMLib.DeviceInformation.IDevices.InformationCompleted
        {
            get
            {
                return this.IsCompleted;
            }
        }


        bool DRASATOR.IDTMLib.DeviceInformation.IDevices.HmiExists
        {
            get
            {
                return this.HmiExists;
            }
        }

        bool DRASATOR.IDTMLib.DeviceInformation.IDevices.IsAvailable
        {
            get
            {
                return this.Available;
            }
        }
        #endregion

        #region DRASATOR.IDTMLib.DeviceInformation.IDevices2 Members

        DRASATOR.IDTMLib.DeviceInformation.DeviceProtocolType DRASATOR.IDTMLib.DeviceInformation.IDevices2.DeviceProtocolType
        {
            get
            {
                return this.ProtocolType;
            }
        }

        #endregion

        #region Firmware
        public DRASATOR.DTMLib.Firmware.PumpDrive.MotorParameters FirmwareMotorParameters
        {
            get
            {
                return this.mFirmwareMotorParameters;
            }
            set
            {
                // Assigning null stores null but leaves the available flag unchanged.
                this.mFirmwareMotorParameters = value;
                if (value != null)
                {
                    // Motor parameters are used to indicate that the data came from box:
                    this.mFirmwareParametersAvailable = true;
                }
            }
        }
        public bool FirmwareParametersAvailable
        {
            get
            {
                return this.mFirmwareParametersAvailable;
            }
        }
        #endregion Firmware

        #region -

        public bool IsCommissioning
        {
            get
            {
                // True while at least one drive still has user id 0.
                return this.UserIdForCommissioning.Length != 0;
            }
        }
        public int NumberOfDrives
        {
            get
            {
                // Counts DeviceTableEntryDrive instances, while the bootloader counts below go by
                // ModuleType.
                return DriveEntries.Length;
            }

        }
        public int NumberOfDeviceUnits
        {
            get
            {
                return DeviceUnits.Length;
            }
        }
        public int NumberOfFieldbusses
        {
            get
            {
                return FieldbusEntries.Length;
            }
        }

        private int GetNumberOfModulesInBootloadMode(ModuleType moduleType, FieldbusModuleType fieldbusModuleType)
        {
            // Counts sub-devices of the given module type that are in bootloader mode and pass
            // IsSearchModule; GetNumberOfModules is the same count without the bootloader
            // condition.
            int moduleCount = 0;
            foreach (Object entry in mTable.Values)
            {
                DeviceTableEntrySubDevice tableEntry = entry as DeviceTableEntrySubDevice;
                if (tableEntry != null)
                {
                    if (tableEntry.ModuleType == moduleType && tableEntry.IsInBootloadMode && this.IsSearchModule(tableEntry, moduleType, fieldbusModuleType))
                    {
                        moduleCount++;
                    }
                }
            }
            return moduleCount;
        }

        private int GetNumberOfModules(ModuleType moduleType, FieldbusModuleType fieldbusModuleType)
        {
            int moduleCount = 0;
            foreach (Object entry in mTable.Values)
            {
                DeviceTableEntrySubDevice tableEntry = entry as DeviceTableEntrySubDevice;
                if (tableEntry != null)
                {

                    if (tableEntry.ModuleType == moduleType && this.IsSearchModule(tableEntry, moduleType, fieldbusModuleType))
                    {

                        moduleCount++;
                    }
                }
            }
            return moduleCount;
        }

        /// <summary>
        /// Drive searches accept every drive. Fieldbus searches accept every fieldbus when the
        /// filter is NoFieldbus, and otherwise only the matching FieldbusType, casting the entry to
        /// DeviceTableEntryFieldbus. Other module types never match.
        /// </summary>
        private bool IsSearchModule(DeviceTableEntrySubDevice entry, ModuleType moduleType, FieldbusModuleType fieldbusModuleType)
        {
            // Wenn nach Drives gesucht wird
            if (moduleType == ModuleType.Drive)
                return true;
            // Suche nach Fieldbus
            if (moduleType == ModuleType.Fieldbus)
            {
                if (fieldbusModuleType == FieldbusModuleType.NoFieldbus)
                    return true;

                return ((DeviceTableEntryFieldbus)entry).FieldbusType == fieldbusModuleType;

            }

            return false;
        }

        public int NumberOfDrivesInBootloadMode
        {
            get
            {
                return this.GetNumberOfModulesInBootloadMode(ModuleType.Drive, FieldbusModuleType.NoFieldbus);
            }
        }
        public int NumberOfFieldbussesInBootloadMode
        {
            get
            {
                // NoFieldbus here means fieldbuses in bootloader mode are counted whatever their
                // type.
                return this.GetNumberOfModulesInBootloadMode(ModuleType.Fieldbus, FieldbusModuleType.NoFieldbus);
            }
        }

        /// <summary>
        /// Geräteeinheit CU
        /// </summary>
        /// <value></value>
        public DeviceTableEntryUnit[] DeviceUnits
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (Object entry in this.mTable.Values)
                {
                    DeviceTableEntryUnit subTableEntry = entry as DeviceTableEntryUnit;
                    if (subTableEntry != null)
                    {
                        list.Add(subTableEntry);
                    }
                }
                if (list.Count == 0)
                {
                    return new DeviceTableEntryUnit[] { };
                }
                return (DeviceTableEntryUnit[])list.ToArray(typeof(DeviceTableEntryUnit));
            }
        }

        /// <summary>
        /// Liefert die Gerätetypschlüssel der verwendeten Systemeinheiten (CUs).
        /// Die Rückgabeliste enthält keine Doppeleinträge.
        /// </summary>
        /// <returns>	Angeschlossene Geräte/Systemeinheit 
        /// (keine Baugruppe bzw. Pumpe oder Antrieb).</returns>
        public int[] GetDeviceTypeCodesOfDeviceUnits()
        {
            // Collects each distinct DeviceTypeCode in first-seen order, and Contains prevents
            // duplicates. Units with codes 4, 7, 4 give {4, 7}.
            List<int> teypCodes = new List<int>();
            foreach (DeviceTableEntryUnit unitEntry in this.DeviceUnits)
            {
                if (!teypCodes.Contains(unitEntry.DeviceTypeCode))
                    teypCodes.Add(unitEntry.DeviceTypeCode);
            }

            return teypCodes.ToArray();
        }

        /// <summary>
        /// Sucht Geräteeinheiten mit dem angegebenen Typschlüssel
        /// </summary>
        /// <param name="deviceTypeCode">Geräte/CU Typschlüssel </param>
        /// <returns>Liste mit den angeschlossenen Geräteeinheiten für den
        /// gewünschten Typschlüssel.</returns>
        public DeviceTableEntryUnit[] GetDeviceTableEntryUnitsForDeviceType(int deviceTypeCode)
        {
            List<DeviceTableEntryUnit> unitEntries = new List<DeviceTableEntryUnit>();
            // A code that no unit has yields an empty array.
            foreach (DeviceTableEntryUnit unitEntry in this.DeviceUnits)
            {
                if (unitEntry.DeviceTypeCode == deviceTypeCode)
                    unitEntries.Add(unitEntry);
            }

            return unitEntries.ToArray();
        }



        public DeviceTableEntryDrive[] DriveEntries
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (Object entry in this.mTable.Values)
                {
                    DeviceTableEntryDrive subTableEntry = entry as DeviceTableEntryDrive;
                    if (subTableEntry != null)
                    {
                        list.Add(subTableEntry);
                    }
                }
                if (list.Count == 0)
                {
                    return new DeviceTableEntryDrive[] { };
                }
                return (DeviceTableEntryDrive[])list.ToArray(typeof(DeviceTableEntryDrive));
            }

        }
        public DeviceTableEntryFieldbus[] FieldbusEntries
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (Object entry in this.mTable.Values)
                {
                    DeviceTableEntryFieldbus subTableEntry = entry as DeviceTableEntryFieldbus;
                    if (subTableEntry != null)
                    {
                        list.Add(subTableEntry);
                    }
                }
                if (list.Count == 0)
                {
                    return new DeviceTableEntryFieldbus[] { };
                }
                return (DeviceTableEntryFieldbus[])list.ToArray(typeof(DeviceTableEntryFieldbus));
            }

        }
        public DeviceTableEntryHmi HmiEntry
        {
            get
            {
                // Null when key 247 is missing or does not hold an HMI entry.
                return GetDeviceTableEntryByCanId(247) as DeviceTableEntryHmi;
            }
        }

        public bool HasSameFieldbusses
        {
            get
            {
                // Only a mix of Profibus and EtherNet makes this false: 2 Profibus and 0 EtherNet
                // give true. Other fieldbus types are not counted.
                int pbCount = this.GetNumberOfModules(ModuleType.Fieldbus, FieldbusModuleType.Profibus);
                int enCount = this.GetNumberOfModules(ModuleType.Fieldbus, FieldbusModuleType.EtherNet);
                if (pbCount > 0 && enCount > 0)
                {
                    return false;
                }
                return true;
            }
        }

		public bool DrivesAreRunning
		{
			get 
			{
				// States never returns null, so drives without stored states can be tested here
				// without a null check.
				foreach(DeviceTableEntryDrive driveEntry in this.DriveEntries)
				{
					if(driveEntry.States.IsDriveStateAvailable && driveEntry.States.IsRunning)
					{
						return true;
					}
				}
				return false;
			}
		}

        public FieldbusModuleType ConnectedFieldbusModuleType
        {
            get
            {
                // Returns the first fieldbus type other than NoFieldbus in table order; with mixed
                // types, only that first one is reported.
                DeviceTableEntryFieldbus[] entriesfieldbusses = this.FieldbusEntries;
                if (entriesfieldbusses.Length != 0)
                {
                    foreach (DeviceTableEntryFieldbus entryFieldbus in entriesfieldbusses)
                    {
                        if (entryFieldbus.FieldbusType != FieldbusModuleType.NoFieldbus)
                        {
                            return entryFieldbus.FieldbusType;
                        }
                    }
                }
                return FieldbusModuleType.NoFieldbus;
            }
        }

        public string[] AllSerialNumbers
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (DeviceTableEntry entry in mTable.Values)
                {
                    // Entries without an available serial number are skipped, so the array can be
                    // shorter than the table.
                    if (entry.SerialNumber.IsNumberAvailable)
                    {
                        list.Add(entry.SerialNumber.Number);
                    }
                }
                if (list.Count == 0)
                {
                    return new string[] { };
                }
                return (string[])list.ToArray(typeof(string));
            }

        }

        public bool IsHmiDDFInvalid
        {
            get
            {
                return this.mIsHmiDdfInvalid;
            }
            set
            {
                this.mIsHmiDdfInvalid = value;
            }
        }
        #endregion
        public DeviceTable Clone()
        {
            // The protocol type goes through the constructor because its setter is private.
            DeviceTable table = new DeviceTable(ProtocolType);
            table.Available = Available;
            table.IsCompleted = IsCompleted;
            table.HmiExists = HmiExists;
            table.DeviceConnected = this.DeviceConnected;
            // The setter marks the parameters available whenever the clone is non-null, so the
            // next line restores the source's flag and must stay after it.
            table.FirmwareMotorParameters = FirmwareMotorParameters.Clone();
            table.mFirmwareParametersAvailable = this.mFirmwareParametersAvailable;

            // Each entry is cloned and keyed by its own BusId in the new table.
            foreach (DeviceTableEntry entry in this.mTable.Values)
            {
                table.Add(entry.BusId, entry.Clone());
            }
            return table;
        }

        public int DeviceId { get; private set; }

        #region DRASATOR.IDTMLib.DeviceInformation.IDevices4 Members

        DRASATOR.IDTMLib.DeviceInformation.IMotorParameters DRASATOR.IDTMLib.DeviceInformation.IDevices4.MotorParameters
        {
            // The same object as FirmwareMotorParameters, exposed through the interface type.
            get { return this.FirmwareMotorParameters; }
        }

        #endregion
    }
    /// <summary>
    /// Holds the status flags that DeviceTable exposes and the abstract queries it implements; the
    /// protocol type is fixed at construction.
    /// </summary>
    public abstract class DeviceTableBase : RemotingObject
    {
        #region Properties

        public bool DeviceConnected { get; set; }

        public bool Available { get; set; }

        public bool HmiExists { get; set; }

        public bool IsCompleted { get; set; }

        public DeviceProtocolType ProtocolType { get; private set; }

        #endregion

        protected DeviceTableBase(DeviceProtocolType deviceProtocolType)
        {
            this.ProtocolType = deviceProtocolType;
        }

        public abstract bool CheckIsDeviceInBootmode();

        public abstract bool CheckIsHmiInBootmode();

        public abstract bool CheckUserIdsSubdevicesUnique();

        public abstract int GetDeviceId();

        public abstract string GetProductId();

        public abstract int GetNumberOfDevices();
    }
    public abstract class DeviceTableEntry : RemotingObject
    {
        /// <summary>
        /// -1 until the constructor sets it; Clone takes the new table key from this value.
        /// </summary>
        private int mBusId = -1;
        /// <summary>
        /// Protected so subclasses reach the same instance that the SerialNumber getter returns.
        /// </summary>
        protected SerialNumber mSerialNumber = new SerialNumber();
        /// <summary>
        /// Defaults to Drive; DeviceTableEntryDrive sets it again in its constructor, and Clone
        /// copies it.
        /// </summary>
        private ModuleType mModuleType = ModuleType.Drive;
        private string mSoftwareVersion = "";
        /// <summary>
        /// -1 until a bin file version is assigned; it still takes part in IsEqualTo.
        /// </summary>
        private long mBinfileVersion = -1;
        private bool mIsInBootloadMode;

        protected DeviceTableEntry(int busId)
        {
            this.mBusId = busId;
        }
        /// <summary>
        /// Hier kommt die Can-Id rein!
        /// </summary>
        public int BusId
        {
            get
            {
                return this.mBusId;
            }
            set
            {
                this.mBusId = value;
            }
        }
        public ModuleType ModuleType
        {
            get
            {
                return this.mModuleType;
            }
            set
            {
                this.mModuleType = value;
            }
        }
        public SerialNumber SerialNumber
        {
            get
            {
                return this.mSerialNumber;
            }
        }
        public bool IsInBootloadMode
        {
            get
            {
                return this.mIsInBootloadMode;
            }
            set
            {
                this.mIsInBootloadMode = value;
            }
        }
        public string SoftwareVersion
        {
            get
            {
                return this.mSoftwareVersion;
            }
            set
            {
                this.mSoftwareVersion = value;
            }
        }
        public long BinfileVersion
        {
            get
            {
                return this.mBinfileVersion;
            }
            set
            {
                this.mBinfileVersion = value;
            }
        }
        public DeviceTableEntry Clone()
        {
            // The subclass creates the instance with its own fields and BusId, and then the shared
            // fields are copied. ModuleType is set last, so the source's value overrides the
            // constructor default.
            DeviceTableEntry entry = OnCloneDeviceTableEntry();
            // Only the serial number string is carried over, into the new entry's own
            // SerialNumber.
            entry.SerialNumber.Number = this.SerialNumber.Number;
            entry.SoftwareVersion = this.SoftwareVersion;
            entry.BinfileVersion = this.BinfileVersion;
            entry.IsInBootloadMode = this.IsInBootloadMode;
            entry.ModuleType = ModuleType;
            return entry;
        }
        protected abstract DeviceTableEntry OnCloneDeviceTableEntry();

        public bool IsEqualTo(DeviceTableEntry entry)
        {
            // Compares the shared fields first and calls the subclass check only when they all
            // agree. The drive override casts its argument, so both entries are expected to be of
            // the same subclass.
            if (!DeviceTableEntry.AreStringsEqual(this.SerialNumber.Number, entry.SerialNumber.Number)
                || this.BinfileVersion != entry.BinfileVersion
                || !DeviceTableEntry.AreStringsEqual(this.SoftwareVersion, entry.SoftwareVersion)
                || this.ModuleType != entry.ModuleType
                || this.BusId != entry.BusId
                || this.IsInBootloadMode != entry.IsInBootloadMode)
            {
                return false;
            }
            if (!OnIsEqualTo(entry))
            {
                return false;
            }
            return true;
        }
        protected abstract bool OnIsEqualTo(DeviceTableEntry entry);
        public static bool AreStringsEqual(string string1, string string2)
        {
            if (string1 != null && string2 == null)
            {
                return false;
            }
            if (string1 == null && string2 != null)
            {
                return false;
            }
            // Two nulls count as equal and a single null as unequal; otherwise string.Equals
            // compares ordinally and case-sensitively.
            return (string1 == null || string2 == null || string.Equals(string1, string2));
        }
    }
    /// <summary>
    /// This is the description for a connected drive!!!
    /// </summary>
    public class DeviceTableEntryDrive : DeviceTableEntrySubDevice
    {
        private bool mInsideHmi;
        /// <summary>
        /// May be null; the States getter hides that from callers.
        /// </summary>
        private DriveStates mDriveStates;

        public DeviceTableEntryDrive(int canId)
            : base(canId)
        {
            // Replaces the base default so every drive entry reports ModuleType Drive from
            // construction.
            this.ModuleType = ModuleType.Drive;
        }

        public bool InsideHmi
        {
            get
            {
                return this.mInsideHmi;
            }
            set
            {
                this.mInsideHmi = value;
            }
        }

        public DriveStates States
        {
            get
            {
                // Without stored states, each call returns a new DriveStates that is not kept, so
                // changes made to it are lost unless it is assigned back through the setter.
                if (this.mDriveStates == null)
                {
                    return new DriveStates();
                }
                return this.mDriveStates;
            }
            set
            {
                this.mDriveStates = value;
            }
        }
        #region Clone
        protected override DeviceTableEntry OnCloneDeviceTableEntry()
        {
            // BusId goes through the constructor, InsideHmi is carried over, and States is set
            // from States.Clone().
            DeviceTableEntryDrive entry = new DeviceTableEntryDrive(BusId);
            entry.InsideHmi = this.mInsideHmi;
            entry.States = this.States.Clone();
            return entry;
        }
        #endregion

        protected override bool OnIsEqualTo(DeviceTableEntry entry)
        {
            // The cast expects the other entry to be a drive as well.
            DeviceTableEntryDrive entryDrive = (DeviceTableEntryDrive)entry;
            if (this.InsideHmi != entryDrive.InsideHmi
                || !this.States.IsEqualTo(entryDrive.States))
            {
                return false;
            }
            return true;
        }
        [Obsolete]
        protected override IFirmwareParameters GetFirmwareParameters()
        {
            return base.GetFirmwareParameters();
        }

    }
}
