// ReSharper disable once CheckNamespace

namespace DRASATOR.PD20E.OCX
{
    using DRASATOR.DeviceControlsLib.Dtm3Gui;

    using Ixmetia.DTMKit;

    using DRASATOR.LevelControlLib;
    using DRASATOR.LevelControlLib.Configuration;

    using System.Runtime.InteropServices;

    /// <summary>
    /// The dtm 2 GUI.
    /// </summary>
    [ProgId("DRASATOR.PD20E-DTM2GUI-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("7690F83D-C03A-407e-A769-BC5E7560F3BA")]
    [ComVisible(true)]
    public class DTM2GUI : Dtm3Gui
    {
        /// <inheritdoc />
        protected override void OnInit(int functionId)
        {
            // Only a DTM derived from LevelControlLib.DTMBO supplies paths; with any other DTM,
            // Config is left unchanged.
            var levelControlDTM = this.DTM as DRASATOR.LevelControlLib.DTMBO;
            if (levelControlDTM != null)
            {
                // Copies install, firmware, data, style sheet, manual and logo locations from the
                // DTM settings into Config as full path strings, before base.OnInit runs, so the
                // base initialization already has them.
                this.Config.Installpath = levelControlDTM.Settings.InstallPath.FullName;
                this.Config.FirmwareDirectory = levelControlDTM.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                this.Config.DataDirectory = levelControlDTM.Settings.DataPath.FullName;
                this.Config.FirmwareZipfilePrefix =
                    levelControlDTM.Settings.FirmwareZipfilePrefix;
                this.Config.UnpackedFirmwareDirectory =
                    levelControlDTM.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                this.Config.XSLPrintStyleFile = levelControlDTM.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                this.Config.XSLParameterComparisonFile =
                    levelControlDTM.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is chosen using the kernel's localization, so the DTM's kernel
                // must already exist when this control initializes.
                this.Config.ManualFile =
                    levelControlDTM.Settings.DtmFileSettings.GetManualFile(levelControlDTM.Kernel.Localization)
                        .FullName;
                this.Config.DRASATORLogoIconFile = levelControlDTM.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }

            base.OnInit(functionId);
        }
    }
}
