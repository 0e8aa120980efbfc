using DRASATOR.DTMLib;
using DRASATOR.DTMLib.OCX;
using DRASATOR.LevelControlLib;

namespace DRASATOR.LevelControlLib.OCX
{
    public class ParameterComparer : DRASATOR.DTMLib.OCX.ParameterComparer
    {

        protected override string XSLFile
        {
            // Cast to DTMBO to reach its settings; the comparison report is rendered with this XSL
            // file.
            get { return (this.DTM as DTMBO).Settings.DtmFileSettings.XSLParameterComparisonFile.FullName; }
        }

        protected override string DataDirectory
        {
            // Folder where the comparison data is stored.
            get { return (this.DTM as DTMBO).Settings.DataPath.FullName; }
        }
    }
}
