using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.PumpDriveLib.OCX;

namespace DRASATOR.PumpDriveLib.Dtm3Gui.Commands.Views
{
  /// <remarks>The DtmFunctionIdentificationAttribute is set due to the property DtmFunctionName of the
  /// function group in the basegroup ui description Ksbds_forcedCommutation3.xml.</remarks>
  [DtmFunctionIdentification(DtmFunctionName = "HMIView")]
  public class ShowHMIView : ShowView
  {
    public ShowHMIView(Ixmetia.GUILib.IGUI gui, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor commandDescription) :
      base(gui, commandDescription)
    {
    }

    protected override Ixmetia.DTMKit.IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
    {
      // Each call returns a fresh panel control; no instance is kept by this command.
      return new HMIControl();
    }
  }
}
