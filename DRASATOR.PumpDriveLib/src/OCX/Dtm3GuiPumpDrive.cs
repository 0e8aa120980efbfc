/*
 * Pump-drive GUI control that builds the shared Dtm3Gui base from the PumpDriveConfig install,
 * firmware, data, XSL and logo paths at construction. The manual file is the one setting left out
 * of that config; OnInit fills it in before handing control to the base initialization.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui;

namespace DRASATOR.PumpDriveLib.OCX
{
    public class Dtm3GuiPumpDrive : DRASATOR.DeviceControlsLib.Dtm3Gui.Dtm3Gui
    {
        public Dtm3GuiPumpDrive()
            : base(
                new DRASATOR.DeviceControlsLib.Dtm3Gui.GuiConfig(){
                    Installpath = DTMLib.PumpDriveConfig.InstallDirectory,
                    FirmwareDirectory = DTMLib.PumpDriveConfig.FirmwareDirectory,
                    DataDirectory = DTMLib.PumpDriveConfig.DataDirectory,
                    FirmwareZipfilePrefix = DTMLib.PumpDriveConfig.FirmwareZipfilePrefix,
                    UnpackedFirmwareDirectory = DTMLib.PumpDriveConfig.UnpackedFirmwareDirectory,
                    XSLPrintStyleFile = DTMLib.PumpDriveConfig.XSLPrintStyleFile,
                    XSLParameterComparisonFile = DTMLib.PumpDriveConfig.XSLParameterComparisonFile,
                    DRASATORLogoIconFile = DTMLib.PumpDriveConfig.DRASATORLogoIconFile
                }
            )
        { 
        }

        protected override void OnInit(int functionId)
        {
            // The manual follows the kernel's language, so it is chosen once the DTM is known.
            Config.ManualFile = DTMLib.PumpDriveConfig.GetManual(DTM.Kernel.Localization);
            // Config.ManualFile is assigned before this call, so it is already set when the base
            // initialization runs.
            base.OnInit(functionId);
        }
    }
}
