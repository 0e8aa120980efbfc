/*
 * GUI control that copies paths from the owning DTM's settings into Config before the base
 * initialization runs. These cover the install, firmware, data, print-style, comparison, manual
 * and logo locations.
 */
using System;


using System.Runtime.InteropServices;
using System.Windows.Forms;

using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.LevelControlLib.Configuration;


namespace DRASATOR.BCA.OCX
{
    /// <summary>
    /// This is the same prog ID that Functions.OCXEnhancedDTMGUI returns.
    /// </summary>
    [ProgId("DRASATOR.BCA-DTM2GUI-OCX")]
    [Guid(GUID_STRING)]
    [ClassInterface(ClassInterfaceType.AutoDispatch),ComVisible(true)]
    public class DTM2GUI : Dtm3Gui
    {
        private const string GUID_STRING = "08fe6f74-7150-4ee7-93a6-99e2d0532c86";

        // Constructor ***************************************************************************
        public DTM2GUI() : base()
        {

        }


        // describe own variables ****************************************************************
        protected override void OnInit(int functionId)
        {
            DRASATOR.LevelControlLib.DTMBO dtm = (DTM as DRASATOR.LevelControlLib.DTMBO);
            // If the host DTM is not a DTMBO, Config is left as it was and the base initialization
            // still runs.
            if (dtm != null)
            {
                Config.Installpath = dtm.Settings.InstallPath.FullName;
                Config.FirmwareDirectory = dtm.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                Config.DataDirectory = dtm.Settings.DataPath.FullName;
                Config.FirmwareZipfilePrefix = dtm.Settings.FirmwareZipfilePrefix;
                Config.UnpackedFirmwareDirectory = dtm.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;

                Config.XSLPrintStyleFile = dtm.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                Config.XSLParameterComparisonFile = dtm.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;

                // The manual file depends on the kernel's localization, so the kernel must already
                // exist when OnInit runs.
                Config.ManualFile = dtm.Settings.DtmFileSettings.GetManualFile(dtm.Kernel.Localization).FullName;
                Config.DRASATORLogoIconFile = dtm.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }
            // Called last so that the base initialization sees the paths set above.
            base.OnInit(functionId);
        }
    }
}

//********************************************************E O F ****************************************************
