/*
 * Parameter view with no added state that always reports itself visible.
 */
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Parameter
{
  public class FunctionView : ParameterView
  {
    public FunctionView(string name, Label label,Label ident) : base(name, label,ident)
    {
    }

    public override bool Visible
    {
      get { return true; }
    }
  }
}
