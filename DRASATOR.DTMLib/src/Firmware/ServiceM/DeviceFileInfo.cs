using System.IO;

using DRASATOR.IDTMLib.Firmware;

namespace DRASATOR.DTMLib.Firmware.ServiceM
{
  /// <summary>
  /// Describes one file to transfer to a device, with its type, protocol, version and the data to
  /// send.
  /// </summary>
  public class DeviceFileInfo
  {
    #region Eigenschaften

    public string Filename { get; set; }

    public int DTMFileIndex { get; set; }

    public string FileFilter { get; set; }

    public short FileNumber { get; set; }

    public FileInfo FilenamePath { get; set; }

    public DeviceFileType FileType { get; set; }

    public bool IsSRecordFile { get; set; }

    public string FileVersion { get; set; }

    public FirmwareUpdateProtocol FirmwareUpdateProtocol { get; set; }

    /// <summary>
    /// Carries the file content in memory alongside the FilenamePath on disk.
    /// </summary>
    public byte[] FirmwareData { get; set; }

    /// <summary>
    /// Gibt an, ob die für den Filedownload zu Grunde liegende DD das FileMapping unterstützt (optional aus UserDefinedTransaction).
    /// </summary>
    public bool IsFileMappingSupported { get; set; }

    /// <summary>
    /// Informationen zu den verschiedenen DeviceContent-Darstellungen, die für das Setzen der Berechtigung und die
    /// Darstellung im FileManagement benutzt werden.
    /// </summary>
    public DeviceContentMapInfo DeviceContentMapInfo { get; set; }

    /// <summary>
    /// Für alle Dateien vom Typ DeviceFileType.Device gibt der DeviceType den Geraetetyp an, für den Das File bestimmt ist.
    /// </summary>
    public int DeviceType { get; set; }

    /// <summary>
    /// benötigt für Parameter Improvements
    /// Setzt den Modulnamen des Zielmoduls.
    /// </summary>
    public string ModuleName { get; set; }

    /// <summary>
    /// benötigt für Parameter Improvements
    /// Gibt an, ob nach dem Transfer die Devicetable aktualisiert werden muss.
    /// </summary>
    public bool UpdateDeviceTable { get; set; }

    #endregion Eigenschaften
  }
}
