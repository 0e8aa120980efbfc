using System;

namespace DRASATOR.IDTMLib.PumpDrive.CommDTM
{
    /// <summary>
    /// [ReplacedBy(TunnelProtocolDtmFunctions)]
    /// Information provided by CommDTM regarding the connected pumpdrive 
    /// capabilities via modbus.
    /// </summary>
    [System.Obsolete]
    public interface IMappingTableInfo
    {
        /// <summary>
        /// Get if the parameter list is a one-to-one connection list.
        /// If so the data are sent to the pumpdrive without a offset e.g. Rotary field reverser needs this.
        /// If these parameters are deactivated a "Reset Profinet" must be executed to switch back to the normal mode automatically
        /// </summary>
        bool IsOneToOneConnection { get; }

        /// <summary>
        /// Gets the HMIType with wich the pumpdrive is connected via modbus.
        /// </summary>
        string HMIType { get; }

        /// <summary>
        /// Gets if a MappingTable is available that provides the HMI to PumpDrive connections.
        /// </summary>
        bool IsMappingTableAvailable { get; }

        /// <summary>
        /// Retrieves all Mapping table entries.
        /// </summary>
        IMappingTableEntry[] GetMappingTableEntries();
    }

    /// <summary>
    /// [ReplacedBy(IMappingTableEntry)]
    /// HMI to PumpDrive Mapping Table DtmParameter.
    /// </summary>
    [System.Obsolete]
    public interface IMappingTableEntry
    {
        /// <summary> Gets the HMI ID.</summary>
        int UserID { get; }

        /// <summary> Gets the ID according to MappingTable.xml.</summary>
        int DeviceTypesId { get; }
    }
}
