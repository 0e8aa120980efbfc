/*
 * Command whose view is a new DateTimeSelectorControl built with the command's localization on
 * every call. The commandInfo argument is ignored.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.LevelControlLib.OCX;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
  public class ShowDateTimeSelectorView : ShowView
  {
    public ShowDateTimeSelectorView(IGUI gui, CommandDescriptor commandDescription)
      : base(gui, commandDescription) { }

    protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
    {
      return new DateTimeSelectorControl(Localization);
    }
  }
}
