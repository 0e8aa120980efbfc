/*
 * Parameter manager for this communication DTM; it passes the business object and localization
 * straight to the shared library manager, overrides the clone property and supplies an empty XSL
 * print file name.
 */
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.CommDTM.DTM
{
  public class Manager : DRASATOR.DTMLib.Parameter.Manager
  {
    public Manager(Ixmetia.DTMKit.DTMBObase bo, Ixmetia.Common.Localization.ILocalizationManager localization)
          : base(bo, localization)
    {
      
    }

    public override DRASATOR.DTMLib.Parameter.Manager Clone
    {
      get
      {
        throw new System.Exception("The method or operation is not implemented.");
      }
    }
    
    protected override string GetXslPrintFile()
    {
      return string.Empty;
    }


  }
}
