using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.LevelControlLib.OCX;
using Ixmetia.DTMKit; //IDtm2Component
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
  /// <summary>
  /// Command for showing the device alerts view.
  /// </summary>
  public class ShowDeviceAlertsView : ShowView
  {
    public ShowDeviceAlertsView(IGUI gui, CommandDescriptor commandDescription)
      : base(gui, commandDescription)
    {
    }

    /// <summary>
    /// Instantiates a new device alerts view.
    /// </summary>
    /// <returns></returns>
    protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
    {
      return new DeviceAlertsControl(Localization);
    }
  }
}
