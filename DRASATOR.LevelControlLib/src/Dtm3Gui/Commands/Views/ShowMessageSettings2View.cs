/*
 * Registers a command, found by its device function name, whose visibility comes from
 * ShowMessageSettingsViewBase's read-rights check and which opens the MessageSettingsControl2
 * view.
 */
namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
    using DRASATOR.LevelControlLib.OCX;
    using Ixmetia.DTMKit;
    using Ixmetia.GUILib;
    using Ixmetia.GUILib.GuiDescription.Command;

    /// <summary>
    /// Shares the "MessageSettings" function name with ShowMessageSettingsView and differs only in
    /// the control it opens.
    /// </summary>
    [DtmFunctionIdentification(DtmFunctionName = "MessageSettings")]
    public class ShowMessageSettings2View : ShowMessageSettingsViewBase
    {
        public ShowMessageSettings2View(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// Each call builds a fresh control, so no instance or view state carries over between
        /// openings.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new MessageSettingsControl2();
        }
    }
}
