namespace DRASATOR.Dtm2Gui.Description.Common.Menu
{
    /// <summary>
    /// Common Commands for all DT2GuiDescriptions
    /// </summary>
    public static class ItemsConfig
    {

        #region Menu Items
        /// <summary>
        /// Name of tab item "File"
        /// </summary>
        public static string File
        {
            // These names are the UniqueName keys used to find and reuse items, for example from
            // the toolbar. Changing one breaks every lookup by that name.
            get { return "File"; }
        }



        /// <summary>
        /// Name of tab item "Save"
        /// </summary>
        public static string Save
        {
            get { return "Save"; }
        }

        /// <summary>
        /// Name of tab item "Data"
        /// </summary>
        public static string DeviceData
        {
            get { return "DeviceData"; }
        }

        /// <summary>
        /// Name of tab item "Compare"
        /// </summary>
        public static string Compare
        {
            get { return "Compare"; }
        }

        /// <summary>
        /// Name of tab item "View"
        /// </summary>
        public static string View
        {
            get { return "View"; }
        }

        /// <summary>
        /// Name of tab item "Extras"
        /// </summary>
        public static string Extras
        {
            get { return "Extras"; }
        }

        /// <summary>
        /// Name of tab item "Help"
        /// </summary>
        public static string Help
        {
            get { return "Help"; }
        }
        #endregion Menu Items

        #region DeviceData
        /// <summary>
        /// 	Name of menu item "Connect"
        /// </summary>
        public static string Connect
        {
            // Names in this section are ids for device data commands and match their displayed
            // label.
            get { return "Connect"; }
        }

        /// <summary>
        /// 	Name of menu item "Disconnect"
        /// </summary>
        public static string Disconnect
        {
            get { return "Disconnect"; }
        }

        /// <summary>
        /// 	Name of menu item "Upload"
        /// </summary>
        public static string Upload
        {
            get { return "Upload"; }
        }

        /// <summary>
        /// 	Name of menu item "Download"
        /// </summary>
        public static string Download
        {
            get { return "Download"; }
        }

        /// <summary>
        /// 	Name of menu item "Alerts"
        /// </summary>
        public static string Alerts
        {
            get { return "Alerts"; }
        }

        /// <summary>
        /// 	Name of menu item "DigitalInputs"
        /// </summary>
        public static string DigitalInputs
        {
            get { return "DigitalInputs"; }
        }

        /// <summary>
        /// Used as a UniqueName key like the others.
        /// </summary>
        public static string FluxReduction
        {
            get { return "FluxReduction"; }
        }
        #endregion DeviceData

        #region Extras
        /// <summary>
        /// Name Of item "Print"
        /// </summary>
        public static string Print
        {
            get { return "Print"; }
        }
        #endregion Extras

        #region Compare
        /// <summary>
        /// Name of menu item "CompareDtmVsDefault"
        /// </summary>
        public static string CompareDtmVsDefault
        {
            get { return "CompareDtmVsDefault"; }
        }

        /// <summary>
        /// Name of menu item "CompareDtmVsDevice"
        /// </summary>
        public static string CompareDtmVsDevice
        {
            get { return "CompareDtmVsDevice"; }
        }

        /// <summary>
        /// Name of menu item "CompareDeviceVsDefault"
        /// </summary>
        public static string CompareDeviceVsDefault
        {
            get { return "CompareDeviceVsDefault"; }
        }
        #endregion Compare

        #region File
        /// <summary>
        /// Name Of item "Exit"
        /// </summary>
        public static string Exit
        {
            get { return "Exit"; }
        }
        #endregion File

        #region View
        /// <summary>
        /// Name Of item "ParameterView"
        /// </summary>
        public static string ParameterView
        {
            get { return "ParameterView"; }
        }

        /// <summary>
        /// Name Of item "ApplicationView"
        /// </summary>
        public static string ApplicationView
        {
            get { return "ApplicationView"; }
        }

        /// <summary>
        /// Name Of item "ProcessView"
        /// </summary>
        public static string ProcessView
        {
            get { return "ProcessView"; }
        }



        /// <summary>
        /// Name of tab item "AlternativeSetpoint
        /// </summary>
        public static string AlternativeSetpoint
        {
            // From here on, several values contain spaces and differ from their property names,
            // for example DateTime gives "Date and Time". Lookups must use the property and not
            // its name.
            get { return "Alternative Setpoint"; }
        }

        /// <summary>
        /// Name of tab item "DateTime"
        /// </summary>
        public static string DateTime
        {
            get { return "Date and Time"; }
        }

        /// <summary>
        /// Name of tab item "VirtualHMI"
        /// </summary>
        public static string VirtualHMI
        {
            get { return "Virtual HMI"; }
        }

        /// <summary>
        /// Name of tab item "ExportHistogramme"
        /// </summary>
        public static string ExportHistograms
        {
            get { return "Export Histograms"; }
        }

        /// <summary>
        /// Name of tab item "OperatingHistory"
        /// </summary>
        public static string OperatingHistory
        {
            get { return "Operating History"; }
        }

        /// <summary>
        /// Name of tab item "LoadSpectrum"
        /// </summary>
        public static string LoadSpectrum
        {
            get { return "Load Spectrum"; }
        }

        /// <summary>
        /// Name of tab item "HMISimulator"
        /// </summary>
        public static string HMISimulator
        {
            get { return "HMI Simulator"; }
        }

        /// <summary>
        /// Name of tab item "MessageSettings"
        /// </summary>
        public static string MessageSettings
        {
            get { return "Message Settings"; }
        }

        /// <summary>
        /// Name of tab item "PowerPolygon"
        /// </summary>
        public static string PowerPolygon
        {
            get { return "Power Polygon"; }
        }

        /// <summary>
        /// Name of tab item "PumpStatus"
        /// </summary>
        public static string PumpStatus
        {
            get { return "Pump Status"; }
        }

        /// <summary>
        /// Name of tab item "RootmenuSettings"
        /// </summary>
        public static string RootmenuSettings
        {
            get { return "Rootmenu Settings"; }
        }

        /// <summary>
        /// Name of tab item "Settings"
        /// </summary>
        public static string Settings
        {
            get { return "Settings"; }
        }
        #endregion View

        #region Help
        /// <summary>
        /// 	Name Of item "Manual"
        /// </summary>
        public static string Manual
        {
            get { return "Manual"; }
        }
        #endregion Help

        #region CommunicationDTM
        /// <summary>
        /// The value "SerialPortView" differs from the property name SerialPortViewCommDtm.
        /// </summary>
        public static string SerialPortViewCommDtm
        {
            get { return "SerialPortView"; }
        }

        public static string FirmwareUpdateCommDtm
        {
            // Contains a space, unlike the property name.
            get { return "Firmware Update"; }
        }

        #endregion

        /// <summary>
        /// The ids below keep the property name as their value.
        /// </summary>
        public static string PumpSystemAnalysis
        {
            get { return "PumpSystemAnalysis"; }
        }

        public static string VdmaImport
        {
            get { return "VdmaImport"; }
        }
    }
}
