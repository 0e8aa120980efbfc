/*
 * Persistence for this DTM, handing the business object to the shared library persistence
 * unchanged.
 */
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.DTM
{
  public class Persistence : DRASATOR.DTMLib.Engine.Persistence
  {
    public Persistence(Ixmetia.DTMKit.DTMBObase bo) : base(bo)
    {
    
    }
  }
}
