namespace DRASATOR.DTMLib.Firmware.ServiceM
{
  /// <summary>
  /// Ties one device content area to the file mapped onto it.
  /// </summary>
  public class DeviceContentMappingEntry
  {
    /// <summary>
    /// Die ID des Konfigurationsarrays
    /// </summary>
    public string DeviceContentId { get; set; }

    /// <summary>
    /// FileName = Filename, die auf den Bereich gemappt ist
    /// </summary>
    public string FileName { get; set; }
  }
}
