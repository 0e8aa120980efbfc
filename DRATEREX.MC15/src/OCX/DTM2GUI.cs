/*
 * A COM-visible GUI control whose initialization, when its DTM is a DTMBO, copies the install,
 * data, firmware, stylesheet, manual and logo paths from that object's settings into Config, then
 * hands over to the Dtm3Gui base initialization.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;

namespace DRATEREX.MC15.OCX
{
    /// <summary>
    /// DTM 3 GUI of DRASATOR.BoosterControl-1.5 [dev]
    /// </summary>
    [ProgId("DRATEREX.MC15-DTM2GUI-OCX")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("60352435-6551-4061-96c7-ffaacd3c9efb")]
    public class DTM2GUI : Dtm3Gui
    {
        protected override void OnInit(int functionId)
        {
            // When DTM is not a DTMBO, Config is left unchanged and only the base initialization
            // runs.
            DTMBO dtm = DTM as DTMBO;
            if (dtm != null)
            {
                Config.Installpath = dtm.Settings.InstallPath.FullName;
                Config.FirmwareDirectory = dtm.Settings.DtmFileSettings.FirmwareDirectory.FullName;     
                Config.DataDirectory = dtm.Settings.DataPath.FullName;     
                Config.FirmwareZipfilePrefix = dtm.Settings.FirmwareZipfilePrefix;
                Config.UnpackedFirmwareDirectory = dtm.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                Config.XSLPrintStyleFile = dtm.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                Config.XSLParameterComparisonFile = dtm.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is chosen using the kernel's localization.
                Config.ManualFile = dtm.Settings.DtmFileSettings.GetManualFile(dtm.Kernel.Localization).FullName;
                Config.DRASATORLogoIconFile = dtm.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;     
            }
            // This runs after the paths are assigned, so the base initialization starts with
            // Config already updated.
            base.OnInit(functionId);
        }

        public DTM2GUI()
		{
		}
	}

    
}
