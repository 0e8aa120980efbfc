using System.Linq;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.BCA15.OCX
{
    /// <summary>
    /// This control's class derives from parent control that provides all existing DTM2.0 features.
    /// 
    /// Adapt the classattributes
    ///   - ProgId: The control's programmatic identifier (ProgID), which is, for example, used
    ///   by the container to create a running instance of the control.
    ///   - Guid: The globally unique identifier of the control (if necessary)
    /// </summary>
    [System.Runtime.InteropServices.ProgId("DRASATOR.BCA15-DTM2GUI-OCX")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.Guid("336922d7-60a6-465d-9c60-8f523806030e")]
    public class DTM2GUI : DRASATOR.DeviceControlsLib.Dtm3Gui.Dtm3Gui
    {
        /// <summary>
        /// Initialize the control.
        /// </summary>
        public DTM2GUI()
            : base()
        {
        }

        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="functionId"> Function id</param>
        protected override void OnInit(int functionId)
        {
            // DTM may be of another type or null; in that case no paths are copied and the base
            // init still runs.
            DTMBO parent = DTM as DTMBO;

            //Set all AdditionalSettings to the BaseOcxControl (DRASATOR.DeviceControlsLib-library)
            if (parent != null)
            {
                // Every path is read through FullName, so each of these file and directory
                // settings must be non-null.
                Config.Installpath = parent.Settings.InstallPath.FullName;
                Config.FirmwareDirectory = parent.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                Config.DataDirectory = parent.Settings.DataPath.FullName;
                Config.FirmwareZipfilePrefix = parent.Settings.FirmwareZipfilePrefix;
                Config.UnpackedFirmwareDirectory = parent.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
              Config.XSLPrintStyleFile = parent.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
      Config.XSLParameterComparisonFile = parent.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                Config.ManualFile = parent.Settings.DtmFileSettings.GetManualFile(parent.Kernel.Localization).FullName;
                Config.DRASATORLogoIconFile = parent.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }

            // Config is filled before the base init so that the base control reads the paths that
            // were just set.
            base.OnInit(functionId);
        }
    }
}
