/*
 * Copies install, firmware, data, print-style, comparison, manual and logo locations from the
 * hosting DTM's settings into Config, then lets the shared Dtm3Gui screen start with them.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.DeviceControlsLib;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.PMEZ.OCX
{
    /// <summary>
    /// ProgId and Guid differ from the PM variant's, so each device's screen registers under its
    /// own COM identity.
    /// </summary>
    [ProgId("DRASATOR.PMEZ-DTM2GUI-OCX")]
    [Guid("74503abf-86bc-446d-a787-24353a0542dd")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class DTM2GUI : DeviceControlsLib.Dtm3Gui.Dtm3Gui
    {
        protected override void OnInit(int functionId)
        {
            // The cast yields null when the hosting DTM is not a LevelControlLib DTMBO; then no
            // paths are set and the shared screen keeps whatever Config already holds.
            var dtm = this.DTM as DRASATOR.LevelControlLib.DTMBO;
            if (dtm != null)
            {
                // Each entry is read through FullName, so a null settings entry throws here.
                Config.Installpath = dtm.Settings.InstallPath.FullName;
                Config.FirmwareDirectory = dtm.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                Config.DataDirectory = dtm.Settings.DataPath.FullName;
                Config.FirmwareZipfilePrefix = dtm.Settings.FirmwareZipfilePrefix;
                Config.UnpackedFirmwareDirectory = dtm.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                Config.XSLPrintStyleFile = dtm.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                Config.XSLParameterComparisonFile = dtm.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is chosen using the kernel's localization, so Kernel must
                // already exist at init.
                Config.ManualFile = dtm.Settings.DtmFileSettings.GetManualFile(dtm.Kernel.Localization).FullName;
                Config.DRASATORLogoIconFile = dtm.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }
            // Called last so the base starts with the paths just set.
            base.OnInit(functionId);
        }
    }
}
