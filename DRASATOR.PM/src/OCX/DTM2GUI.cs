/*
 * Enhanced GUI COM control for the PumpMeter DTM. Before the shared Dtm3Gui base initializes,
 * OnInit copies installation, firmware, data, style-sheet, manual and logo paths from the owning
 * DTM's settings into the control's Config.
 */
using System.Runtime.InteropServices;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.LevelControlLib;
using DRASATOR.PM.OCX;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.PM.OCX
{
    /// <summary>
    /// Enhanced DTM GUI (OCX).
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [Guid("bbf4a4b0-713f-4294-bd25-5496a8ffb3b6")]
    [ProgId("DRASATOR.PM-DTM2GUI-OCX")]
    public class DTM2GUI : DRASATOR.DeviceControlsLib.Dtm3Gui.Dtm3Gui
    {
        /// <summary>
        /// Starts enhanced GUI.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            // When the attached DTM is not a DTMBO, the cast yields null and Config is left as it
            // was before base initialization.
            DTMBO dtmbo = this.DTM as DTMBO;
            if (dtmbo != null)
            {
                this.Config.Installpath = dtmbo.Settings.InstallPath.FullName;
                this.Config.FirmwareDirectory = dtmbo.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                this.Config.DataDirectory = dtmbo.Settings.DataPath.FullName;
                this.Config.FirmwareZipfilePrefix = dtmbo.Settings.FirmwareZipfilePrefix;
                this.Config.UnpackedFirmwareDirectory = dtmbo.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                this.Config.XSLPrintStyleFile = dtmbo.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                this.Config.XSLParameterComparisonFile = dtmbo.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is picked using the kernel's localization, so the DTM's kernel
                // must exist before this control initializes.
                this.Config.ManualFile = dtmbo.Settings.DtmFileSettings.GetManualFile(dtmbo.Kernel.Localization).FullName;
                this.Config.DRASATORLogoIconFile = dtmbo.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }
            // Called last so that the base initialization sees the filled Config.
            base.OnInit(functionId);
        }
    }
}
