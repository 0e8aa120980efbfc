/*
 * Documentation for this DTM: the base receives the configured XSL documentation file, then each
 * "$(DATADIRECTORY)" in the style text is replaced with the data directory, which this class takes
 * from the CommDTM configuration.
 */
using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.CommDTM.DTM
{
  public class Documentation : DRASATOR.DTMLib.Parameter.Documentation
  {
        public Documentation(Ixmetia.DTMKit.DTMBObase bo)
          : base(bo, DRASATOR.LevelControlLib.Configuration.ConfigurationManagerBase.DTMConfigurationCommDTM.XSLDocumentationFile)
        {
            XSLStyle = XSLStyle.Replace("$(DATADIRECTORY)", DataDirectory);
    }

    protected override string DataDirectory
    {
        get
        {
            return ConfigurationManagerBase.DTMConfigurationCommDTM.DataDirectory;
        }
    }

    }

}
