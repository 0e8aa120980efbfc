/*
 * Gives the enhanced device GUI control its file and folder settings. When the owning DTM is a
 * LevelControlLib DTMBO, OnInit copies paths from that DTM's settings into Config, then runs the
 * base initialisation.
 */
using System;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using System.Runtime.InteropServices;
using DRASATOR.IFSE.DTM;
using Ixmetia.DTMKit;

// IMPORTANT NOTE: This code has been generated during the DTM Generation process 
// and only contain the calling structure to the corresponding OCX controls. 
//
namespace DRASATOR.IFSE.OCX
{
  /// <summary>
  /// This ProgId is the same string that Functions.OCXEnhancedDTMGUI returns.
  /// </summary>
  [ProgId("DRASATOR.IFSE-DTM2GUI-OCX")]
  [Guid("bdfb3de7-b812-45f7-8b29-90d0f2fbbf0f")]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [ComVisible(true)]
  public class DTM2GUI : Dtm3Gui
  {
    #region Overrides

    protected override void OnInit(int functionId)
    {
      // The as-cast yields null for any other DTM type. In that case Config is left unchanged and
      // base.OnInit still runs.
      DRASATOR.LevelControlLib.DTMBO dtm = DTM as DRASATOR.LevelControlLib.DTMBO;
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
      // Called last, so the values above are already set when base initialisation runs.
      base.OnInit(functionId);
    }
    #endregion Overrides
  }
}
