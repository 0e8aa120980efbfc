/*
 * Print control whose XSL print file comes from the DTM's file settings at construction. This
 * requires the DTM to be a DTMBO.
 */
using DRASATOR.DTMLib.OCX;
using Ixmetia.Common.Localization;

namespace DRASATOR.LevelControlLib.OCX.EnhancedDTMGUI
{
  public class DTM2PrintControl : PrintControl
  {
    protected DTM2PrintControl(ILocalizationManager localization)
      : base(localization)
    {
      XSLPrintFile = ((DTMBO)DTM).Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
    }
  }
}
