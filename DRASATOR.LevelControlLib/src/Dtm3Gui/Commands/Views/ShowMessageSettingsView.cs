/*
 * Offers the message-settings view as a DTM function command. Its visibility comes unchanged from
 * ShowMessageSettingsViewBase, which adds the read-rights check.
 */
namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    using Ixmetia.DTMKit;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
    using DRASATOR.LevelControlLib.OCX;
    using DRASATOR.DTMLib;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.GUILib;
    using Ixmetia.GUILib.Common;
    using Ixmetia.GUILib.GuiDescription.Command;

    [DtmFunctionIdentification(DtmFunctionName = "MessageSettings")]
    public class ShowMessageSettingsView : ShowMessageSettingsViewBase
    {
        public ShowMessageSettingsView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// No control is cached: every call builds a new MessageSettingsControl and ignores
        /// commandInfo.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new MessageSettingsControl();
        }
    }
}
