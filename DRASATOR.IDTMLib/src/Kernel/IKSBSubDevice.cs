namespace DRASATOR.IDTMLib.Kernel
{
    /// <summary>
    /// Interface for all DRASATOR subdevices.
    /// </summary>
    public interface IKSBSubDevice
    {
        /// <summary>
        /// Returns true if the subdevice is enabled.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Returns the DeviceTypeID, as defined in MappingTable.xml
        /// </summary>
        string DeviceTypeId { get; }

        /// <summary>
        /// Returns the UserId of the subdevice, as defined in MappingTable.xml
        /// </summary>
        int UserId { get; }
    }
}
