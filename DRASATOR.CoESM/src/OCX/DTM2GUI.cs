/*
 * Provides the COM-visible enhanced GUI control, registered under the ProgID that Functions
 * returns for OCXEnhancedDTMGUI. Before the base initialization, it copies the install, firmware,
 * data, XSL, manual and logo paths from the DTM's Settings into the base Config. If the host DTM
 * is not a DTMBO, Config is left unchanged and the base initialization still runs.
 */
using Ixmetia.DTMKit.FDT;

using System;

using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.LevelControlLib;


namespace DRASATOR.CoESM.OCX
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.ProgId("DRASATOR.CoESM-DTM2GUI-OCX")]
    [System.Runtime.InteropServices.Guid("0d4cf42f-6ac5-46e9-ab7a-741f261ade09")]
    public class DTM2GUI : Dtm3Gui
    {

        public DTM2GUI()
        {
        }     
    

        protected override void OnInit(int functionId)
        {
            
            // The as cast yields null instead of throwing when DTM is not a DTMBO.
            DTMBO dtmbo = this.DTM as DTMBO;

            if (dtmbo != null)
            {
                base.Config.Installpath = dtmbo.Settings.InstallPath.FullName;
                base.Config.FirmwareDirectory = dtmbo.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                base.Config.DataDirectory = dtmbo.Settings.DataPath.FullName;
                base.Config.FirmwareZipfilePrefix = dtmbo.Settings.FirmwareZipfilePrefix;
                base.Config.UnpackedFirmwareDirectory = dtmbo.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                base.Config.XSLPrintStyleFile = dtmbo.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                base.Config.XSLParameterComparisonFile = dtmbo.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is chosen through the kernel's Localization, so the path depends
                // on the active language.
                base.Config.ManualFile = dtmbo.Settings.DtmFileSettings.GetManualFile(dtmbo.Kernel.Localization).FullName;
                base.Config.DRASATORLogoIconFile = dtmbo.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }

            // Base initialization runs last, so it sees the Config values filled in above.
            base.OnInit(functionId);
        }
    }

}
