using Ixmetia.DTMKit;
using DRASATOR.DTMLib;

namespace DRASATOR.PumpDriveLib.OCX
{
    /// <summary>
    /// Points the shared comparison at this device type's style sheet and data folder.
    /// </summary>
    public class ParameterComparer : DTMLib.OCX.ParameterComparer
    {
        /// <summary>
        /// Created by the frame through its ProgId, so the localization is made here.
        /// </summary>
        public ParameterComparer() : base(new Ixmetia.Common.Localization.LocalizationManager())
        {
        }

        public override string XSLFile
        {
            protected get
            {
                return PumpDriveConfig.XSLParameterComparisonFile;
            }
        }

        public override string DataDirectory
        {
            protected get
            {
                return PumpDriveConfig.DataDirectory;
            }
        }
    }
}
