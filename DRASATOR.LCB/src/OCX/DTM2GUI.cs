/*
 * Supplies the enhanced GUI control of the LCB DTM, under the ProgID that Functions returns for
 * the enhanced DTM GUI. Before the base GUI initialises, it fills the shared Config with file and
 * folder paths from the owning DTM's settings.
 */
using System.Runtime.InteropServices;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.LevelControlLib;

namespace DRASATOR.LCB.OCX
{
    /// <summary> Class providing the DTM2GUI OCX within the DRASATOR LevelControl DTM </summary>
    [ProgId("DRASATOR.LCB-DTM2GUI-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [Guid("2c24063d-0bdb-4c43-a24b-d241cffbd965")]
    public class DTM2GUI : Dtm3Gui
    {
        /// <summary>
        ///   Constructor
        /// </summary>
        public DTM2GUI()
        {
        }

        /// <summary>
        /// The paths are written to Config before base.OnInit, so they are present when base
        /// initialisation runs. If DTM is not a DTMBO, Config is left untouched and base
        /// initialisation still runs.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            var dtmbo = DTM as DTMBO;
            if (dtmbo != null)
            {
                Config.Installpath = dtmbo.Settings.InstallPath.FullName;
                Config.FirmwareDirectory = dtmbo.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                Config.DataDirectory = dtmbo.Settings.DataPath.FullName;
                Config.FirmwareZipfilePrefix = dtmbo.Settings.FirmwareZipfilePrefix;
                Config.UnpackedFirmwareDirectory = dtmbo.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                Config.XSLPrintStyleFile = dtmbo.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                Config.XSLParameterComparisonFile = dtmbo.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is chosen through the kernel's localization, so the kernel must
                // already exist here.
                Config.ManualFile = dtmbo.Settings.DtmFileSettings.GetManualFile(dtmbo.Kernel.Localization).FullName;
                Config.DRASATORLogoIconFile = dtmbo.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }
            base.OnInit(functionId);
        }
    }



}
