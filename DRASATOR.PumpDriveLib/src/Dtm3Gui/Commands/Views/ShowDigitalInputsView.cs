using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.PumpDriveLib.OCX;

namespace DRASATOR.PumpDriveLib.Dtm3Gui.Commands.Views
{
  /// <remarks>The DtmFunctionIdentificationAttribute is set due to the property DtmFunctionName of the
  /// function group in the basegroup ui description Ksbds_forcedCommutation3.xml.</remarks>
  [DtmFunctionIdentification(DtmFunctionName = "DigitalInputs")]
  public class ShowDigitalInputsView : ShowView
  {
    public ShowDigitalInputsView(Ixmetia.GUILib.IGUI gui, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor commandDescription) :
      base(gui, commandDescription)
    {
    }

    protected override Ixmetia.DTMKit.IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
    {
      // A new control is built on every call, so each opening gets its own monitor instance rather
      // than a shared one.
      return new DigitalInputsMonitorControl();
    }
  }
}
