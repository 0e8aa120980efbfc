/*
 * Provides the COM-visible enhanced GUI control. Before base initialization, it copies the
 * install, firmware, data, print-style, comparison, manual and logo paths from the owning DTM's
 * settings into Config.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.Cl80.OCX
{
    /// <summary>
    /// Summary description for DTM2GUI.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("a52d3d18-39b2-427b-a411-eb2ecab06e78")]
    [ProgId("DRASATOR.Cl80-DTM2GUI-OCX")]
    [ComVisible(true)]
    public class DTM2GUI : DRASATOR.DeviceControlsLib.Dtm3Gui.Dtm3Gui
    {
		protected override void OnInit(int functionId)
		{
			// If the DTM is not a DTMBO, Config keeps its current values and base.OnInit still
			// runs.
			var dtmBo = DTM as DTMBO;

			if (dtmBo != null)
			{
				Config.Installpath = dtmBo.Settings.InstallPath.FullName;
				Config.FirmwareDirectory = dtmBo.Settings.DtmFileSettings.FirmwareDirectory.FullName;
				Config.DataDirectory = dtmBo.Settings.DataPath.FullName;
				Config.FirmwareZipfilePrefix = dtmBo.Settings.FirmwareZipfilePrefix;
				Config.UnpackedFirmwareDirectory = dtmBo.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
				Config.XSLPrintStyleFile = dtmBo.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                Config.XSLParameterComparisonFile = dtmBo.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
				// The manual file is chosen through the kernel's localization, so the kernel must
				// exist when this runs.
				Config.ManualFile = dtmBo.Settings.DtmFileSettings.GetManualFile(dtmBo.Kernel.Localization).FullName;
	            Config.DRASATORLogoIconFile = dtmBo.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
			}

		    base.OnInit(functionId);
		}
	}
}
