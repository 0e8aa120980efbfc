/*
 * Creates the documentation object from the bo's configured XSL file, replacing every
 * $(DATADIRECTORY) in the style with the data path, and reports that same path as its data
 * directory; bo must be this library's DTMBO.
 */
using System;
using System.Xml.Xsl;
using System.Windows.Forms;

namespace DRASATOR.LevelControlLib.Parameter
{
    public class Documentation : DRASATOR.DTMLib.Parameter.Documentation
    {
        public Documentation(Ixmetia.DTMKit.DTMBObase bo)
            : base(bo, ((DTMBO)bo).Settings.DtmFileSettings.XSLDocumentationFile.FullName)
        {
            XSLStyle = XSLStyle.Replace("$(DATADIRECTORY)", ((DTMBO)bo).Settings.DataPath.FullName);
        }
        protected override string DataDirectory
        {
            get
            {
                return ((DTMBO)BO).Settings.DataPath.FullName;
            }
        }

    }
}
