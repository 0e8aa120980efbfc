/*
 * Gives the base parameter comparer its XSL file and data directory, both read from the settings
 * of the DTM cast to DTMBO.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.OCX;
using DRASATOR.LevelControlLib;

namespace DRASATOR.LevelControlLib.OCX
{
    public class ParameterComparer : DRASATOR.DTMLib.OCX.ParameterComparer
    {
        // Created by the frame through its ProgId, so the localization is made here.
        public ParameterComparer() : base(new Ixmetia.Common.Localization.LocalizationManager())
        {
        }

        public override string XSLFile
        {
            // If the DTM is not a DTMBO, the as-cast yields null and this getter throws.
            protected get { return (this.DTM as DTMBO).Settings.DtmFileSettings.XSLParameterComparisonFile.FullName; }
        }

        public override string DataDirectory
        {
            protected get { return (this.DTM as DTMBO).Settings.DataPath.FullName; }
        }
    }
}
