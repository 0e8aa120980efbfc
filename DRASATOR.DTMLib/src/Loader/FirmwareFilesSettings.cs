/*
 * Mutable holder of a firmware file name, firmware version and bin file name.
 */
namespace DRASATOR.DTMLib.Loader {
    public class FirmwareFilesSettings {
        public string FirmwareFilename { get; set; }
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// A null or empty version counts as undefined.
        /// </summary>
        public bool IsFirmwareVersionDefined { get { return !string.IsNullOrEmpty(FirmwareVersion); } }
        public string BinFilename { get; set; }
    }
}
