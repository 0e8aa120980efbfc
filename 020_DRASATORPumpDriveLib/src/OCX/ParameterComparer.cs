using Ixmetia.DTMKit;
using DRASATOR.DTMLib;

namespace DRASATOR.PumpDriveLib.OCX
{
    /// <summary>
    /// Points the shared comparison at this device type's style sheet and data folder.
    /// </summary>
    public class ParameterComparer : DTMLib.OCX.ParameterComparer
    {
        protected override string XSLFile
        {
            get
            {
                return PumpDriveConfig.XSLParameterComparisonFile;
            }
        }

        protected override string DataDirectory
        {
            get
            {
                return PumpDriveConfig.DataDirectory;
            }
        }
    }
}
