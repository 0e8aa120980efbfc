using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.PumpDriveLib.OCX;

namespace DRASATOR.PumpDriveLib.Dtm3Gui.Commands.Views
{
  /// <remarks>The DtmFunctionIdentificationAttribute is set due to the property DtmFunctionName of the
  /// function group in the basegroup ui description Ksbds_forcedCommutation3.xml.</remarks>
  [DtmFunctionIdentification(DtmFunctionName = "FluxReduction")]
  public class ShowFluxReductionView : ShowView
  {
    public ShowFluxReductionView(Ixmetia.GUILib.IGUI gui, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor commandDescription) :
      base(gui, commandDescription)
    {
    }

    protected override Ixmetia.DTMKit.IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
    {
      // A new control is built on every call; nothing here caches or reuses an earlier instance.
      return new FluxReductionMultiplePumpsControl();
    }
  }
}
