/*
 * An ActiveX GUI control whose ProgId is the one Functions names for the enhanced DTM GUI. Before
 * the base initialization runs, it copies install, data and firmware paths, print and comparison
 * style files, the manual file and the logo file from the owning DTM's settings into Config.
 */
using System;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using System.Runtime.InteropServices;
using DRASATOR.LevelControlLib;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.HA.OCX
{
    /// <summary>
    /// Draw hint: Specify Programmatic identifier (ProgId) of ActiveX component
    /// </summary>
    [ProgId("DRASATOR.HA-DTM2GUI-OCX")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("18f2f750-909b-4e59-b8c2-99af113152e6")]
    public class DTM2GUI : Dtm3Gui
    {
        public DTM2GUI() : base() { }

        protected override void OnInit(int functionId)
        {
            // If the DTM is not a DTMBO, the cast yields null, Config is left unchanged and base
            // initialization still runs.
            DRASATOR.LevelControlLib.DTMBO bo = DTM as DRASATOR.LevelControlLib.DTMBO;
            if (bo != null)
            {
                Config.Installpath = bo.Settings.InstallPath.FullName;
                Config.FirmwareDirectory = bo.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                Config.DataDirectory = bo.Settings.DataPath.FullName;
                Config.FirmwareZipfilePrefix = bo.Settings.FirmwareZipfilePrefix;
                Config.UnpackedFirmwareDirectory = bo.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                Config.XSLPrintStyleFile = bo.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                Config.XSLParameterComparisonFile = bo.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is chosen through the kernel's localization, so the DTM's kernel
                // must already exist.
                Config.ManualFile = bo.Settings.DtmFileSettings.GetManualFile(bo.Kernel.Localization).FullName;
                Config.DRASATORLogoIconFile = bo.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }
            // The base call comes after Config is filled, so base initialization sees these paths.
            base.OnInit(functionId);
        }
    }
}
