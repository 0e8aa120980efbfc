using System.Runtime.Serialization;

namespace DRASATOR.IDTMLib.DeviceInformation
{
    /// <summary>
    /// Identifies the module-type of a device.
    /// </summary>
    [DataContract]
    public enum ModuleType
    {
        /// <summary>
        /// This device is the drive (frequency converter).
        /// </summary>
        [EnumMember]
        Drive = 1,
        /// <summary>
        /// This device acts as fieldbus adapter.
        /// </summary>
        [EnumMember]
        Fieldbus = 2,
        /// <summary>
        /// This device acts as HMI.
        /// </summary>
        [EnumMember]
        HMI = 3,
    }
}
