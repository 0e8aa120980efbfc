/*
 * Scan table entries for the HMI and for the modules behind it. Each concrete entry gives the base
 * class its own copy through OnCloneDeviceTableEntry and its own identity check through
 * OnIsEqualTo. Each entry reaches the device interfaces through explicit interface members, so
 * callers see the interface names (DeviceType, ProductId, SerialNumber) and not the entry's own
 * property names. The HMI's clone helpers return changed copies and leave the scanned entry as it
 * was.
 */
using System;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Table entry of the HMI (the main control at bus id 247): identification read at the scan.
    /// </summary>
    public class DeviceTableEntryHmi : DeviceTableEntry, IDeviceHmi4
    {
        public DeviceTableEntryHmi(int busId)
            : base(busId)
        {
            ModuleType = ModuleType.HMI;
        }

        public int DeviceId { get; set; }
        public int DeviceTypeCode { get; set; }
        public string ProductID { get; set; } = "";
        public string VariantCode { get; set; } = "";
        public string ParameterSet { get; set; } = "";
        public string FirmwareVersion { get; set; } = "";
        public HMIType HmiType { get; set; }
        public bool IsDDFInvalid { get; set; }
        public CRCEnum CRCCalcMode { get; set; } = CRCEnum.CRC_New;
        public double ServerGuardTime { get; set; }
        public DateTime SVN_DateTime { get; set; }
        public string SVN_Directory { get; set; } = "";
        public bool SVN_Modified { get; set; }

        protected override DeviceTableEntry OnCloneDeviceTableEntry()
        {
            // MemberwiseClone copies every field, including the reference to the serial number
            // object, so the copy gets a newly constructed SerialNumber instead of sharing the
            // original's. The strings are immutable and may be shared.
            var entry = (DeviceTableEntryHmi)MemberwiseClone();
            entry.mSerialNumber = new SerialNumber();
            return entry;
        }

        protected override bool OnIsEqualTo(DeviceTableEntry entry)
        {
            // The cast requires entry to be an HMI entry. Only identification is compared: entries
            // that differ in ServerGuardTime, CRCCalcMode, IsDDFInvalid or the SVN_ fields still
            // count as equal.
            var other = (DeviceTableEntryHmi)entry;
            return DeviceId == other.DeviceId && DeviceTypeCode == other.DeviceTypeCode && HmiType == other.HmiType
                && AreStringsEqual(ProductID, other.ProductID) && AreStringsEqual(VariantCode, other.VariantCode)
                && AreStringsEqual(ParameterSet, other.ParameterSet) && AreStringsEqual(FirmwareVersion, other.FirmwareVersion);
        }

        /// <summary>
        /// The HMI reports its DeviceId as its device type, where a sub device reports its
        /// DeviceTypesId.
        /// </summary>
        int IDevice.DeviceType => DeviceId;
        bool IDevice.IsHmi => true;
        string IDevice2.SerialNumber => SerialNumber.Number;
        string IDeviceHmi.ProductId => ProductID;

        IDeviceHmi3 IDeviceHmi3.CloneWithNewDeviceId(int deviceId)
        {
            // Clone goes through the base class, so only the copy gets the new id and the table's
            // entry keeps its own.
            var entry = (DeviceTableEntryHmi)Clone();
            entry.DeviceId = deviceId;
            return entry;
        }

        IDeviceHmi3 IDeviceHmi3.CloneWithNewHmiType(HMIType hmiType)
        {
            var entry = (DeviceTableEntryHmi)Clone();
            entry.HmiType = hmiType;
            return entry;
        }
    }

    /// <summary>
    /// Table entry of a module behind the HMI (drive, fieldbus card), found by its CAN id and
    /// addressed by its user id.
    /// </summary>
    public abstract class DeviceTableEntrySubDevice : DeviceTableEntry, ISubdevice2
    {
        protected DeviceTableEntrySubDevice(int canId)
            : base(canId)
        {
        }

        public int UserId { get; set; }
        public DeviceTypesId DeviceType { get; set; } = DeviceTypesId.NoDeviceType;

        [Obsolete]
        protected virtual IFirmwareParameters GetFirmwareParameters()
        {
            return null;
        }

        /// <summary>
        /// The enum value is reported as an int, so NoDeviceType stays unless DeviceType is set.
        /// </summary>
        int IDevice.DeviceType => (int)DeviceType;
        bool IDevice.IsHmi => false;
        string IDevice2.SerialNumber => SerialNumber.Number;
        /// <summary>
        /// The answer depends on the runtime class, so only fieldbus entries and their subclasses
        /// count.
        /// </summary>
        bool ISubdevice.IsFieldbus => this is DeviceTableEntryFieldbus;
        [Obsolete]
        IFirmwareParameters ISubdevice.FirmwareParameters => GetFirmwareParameters();
        /// <summary>
        /// Only a drive entry can report being inside the HMI; every other sub device answers
        /// false.
        /// </summary>
        bool ISubdevice2.InsideHmi => this is DeviceTableEntryDrive drive && drive.InsideHmi;
    }

    /// <summary>
    /// Table entry of a fieldbus card; mapped to the drive whose user id is its own minus 8.
    /// </summary>
    public class DeviceTableEntryFieldbus : DeviceTableEntrySubDevice
    {
        public DeviceTableEntryFieldbus(int canId)
            : base(canId)
        {
            ModuleType = ModuleType.Fieldbus;
        }

        public FieldbusModuleType FieldbusType { get; set; } = FieldbusModuleType.NoFieldbus;

        protected override DeviceTableEntry OnCloneDeviceTableEntry()
        {
            // Built from the constructor plus three copied properties, so the rest of the base
            // entry's state takes a new entry's values, not this entry's.
            return new DeviceTableEntryFieldbus(BusId) { UserId = UserId, DeviceType = DeviceType, FieldbusType = FieldbusType };
        }

        protected override bool OnIsEqualTo(DeviceTableEntry entry)
        {
            // The cast requires a fieldbus entry. Entries with the same FieldbusType count as
            // equal whatever their UserId or DeviceType.
            return FieldbusType == ((DeviceTableEntryFieldbus)entry).FieldbusType;
        }
    }
}
