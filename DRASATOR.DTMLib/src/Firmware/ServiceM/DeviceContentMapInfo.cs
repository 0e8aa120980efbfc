using Ixmetia.IDTMKitRemote;

namespace DRASATOR.DTMLib.Firmware.ServiceM
{
  /// <summary>
  /// Groups the mapping entries with the access level chosen for the file management view.
  /// </summary>
  public class DeviceContentMapInfo
  {
    /// <summary>
    /// Alle Mappingeinträge
    /// </summary>
    public DeviceContentMappingEntry[] MappingEntries { get; set; }

    /// <summary>
    /// Die ausgewählte Zugriffsebene (Standard, Service, ...)
    /// </summary>
    public AccessRights SelectionLevel { get; set; }
  }
}
