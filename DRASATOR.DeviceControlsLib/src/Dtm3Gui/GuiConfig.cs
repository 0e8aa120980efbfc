/*
 * Holds the directory and file settings that GuiManagerNew reads: the firmware directories and zip
 * prefix feed the firmware zip lookup, and Installpath is passed when the GUI description is
 * deserialized.
 */
namespace DRASATOR.DeviceControlsLib.Dtm3Gui {
    public class GuiConfig {

        /// <summary> DTM install path as seperate source for the config-file path</summary>
        public string Installpath { get; set; }
        public string FirmwareDirectory { get; set; }
        public string DataDirectory { get; set; }
        public string FirmwareZipfilePrefix { get; set; }
        public string UnpackedFirmwareDirectory { get; set; }
        public string XSLPrintStyleFile { get; set; }
        public string XSLParameterComparisonFile { get; set; }
        public string ManualFile { get; set; }
	    public string DRASATORLogoIconFile { get; set; }
    }
}
