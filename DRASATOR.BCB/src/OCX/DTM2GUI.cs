/*
 * A COM-visible GUI control registered under the ProgID that Functions supplies for the enhanced
 * GUI. Before the base initializes, it copies install, data, firmware, style-sheet, manual and
 * logo paths from the owning DTM's settings into its Config.
 */
using System;
using System.Runtime.InteropServices;


using DRASATOR.LevelControlLib;

namespace DRASATOR.BCB.OCX
{
    [
    ProgId("DRASATOR.BCB-DTM2GUI-OCX"),
     ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDispatch),
     Guid("67410a20-a78a-4087-835c-c7f13703dfdf")
    ]
    public class DTM2GUI : DRASATOR.DeviceControlsLib.Dtm3Gui.Dtm3Gui
    {
        public DTM2GUI()
            : base()
        {
        }

        protected override void OnInit(int functionId)
        {
            // When the owner is not a DTMBO the cast yields null, the copying is skipped, and the
            // base still initializes.
            DTMBO dtm = this.DTM as DTMBO; //BCB device type

            if (dtm != null)
            {

                //// common properties
                this.Config.Installpath  = dtm.Settings.InstallPath.FullName;
                this.Config.FirmwareDirectory = dtm.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                this.Config.DataDirectory = dtm.Settings.DataPath.FullName;
                this.Config.FirmwareZipfilePrefix = dtm.Settings.FirmwareZipfilePrefix;
                this.Config.UnpackedFirmwareDirectory = dtm.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                this.Config.XSLPrintStyleFile = dtm.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                this.Config.XSLParameterComparisonFile = dtm.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is chosen through the kernel's localization, so the DTM's kernel
                // must already exist when this runs.
                this.Config.ManualFile = dtm.Settings.DtmFileSettings.GetManualFile(dtm.Kernel.Localization).FullName;
                this.Config.DRASATORLogoIconFile = dtm.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }

            // The base initializes only after the Config paths have been filled in.
            base.OnInit(functionId);
        }
     


    }
}
