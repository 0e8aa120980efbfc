using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.LevelControlLib.OCX;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    [DtmFunctionIdentification(DtmFunctionName = "RootmenuSettings")]
    public class ShowRootmenuSettingsView : ShowView
    {
        public ShowRootmenuSettingsView(IGUI gui, CommandDescriptor commandDescription)
          : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// The base visibility check runs first, and the firmware check can only turn an enabled
        /// entry off, never back on.
        /// </summary>
        public override Visibility CheckVisibility()
        {
            var visibility = base.CheckVisibility();
            // The entry stays disabled unless the connected device reports firmware newer than
            // 1.3.6.
            if (visibility.Enabled)
                visibility = new Visibility(Parameter.Functions.CheckIsFirmwareVersionGreaterThan(DtmGuiManager.Bo, "1.3.6"), visibility.Visible);
            return visibility;
        }

        /// <summary>
        /// A new control is built on every call (it edits its own copy of the instance data set);
        /// no instance is cached here.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new RootmenuSettingsControl();
        }
    }
}
