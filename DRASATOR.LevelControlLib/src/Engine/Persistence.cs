using DRASATOR.DTMLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.LevelControlLib.Engine
{
  public class Persistence : DRASATOR.DTMLib.Engine.Persistence
  {
    public Persistence(DTMBObase bo)
      : base(bo)
    {

    }

      

    /// <summary>
    /// Loads the DTM from file.
    /// </summary>
    protected override bool OnLoad(UCOMIStream pb)
    {
      // Load fills dtmInitInfo, and only after that is it handed to the parameters. The older
      // parameter model (the HART DTM's) keeps the base's record instead.
      if (!(BO.Kernel.Configuration.Parameters is ParametersNew))
        return base.OnLoad(pb);
      string dtmInitInfo = "";
      
      Load(pb, ref dtmInitInfo);

      // set the dtmInitInfo in parameter's XMLDocument
      ((ParametersNew)BO.Kernel.Configuration.Parameters).Persistence.DeserializeDtmInitInfo(dtmInitInfo);

      return true;
    }

    protected override bool OnSave(UCOMIStream pb)
    {
      if (!(BO.Kernel.Configuration.Parameters is ParametersNew))
        return base.OnSave(pb);
      // get the dtmInitInfo from parameters
      string dtmInitInfo = ((ParametersNew)BO.Kernel.Configuration.Parameters).Persistence.SerializeDtmInitInfo();

      return Save(pb, dtmInitInfo);
    }
   }
}
