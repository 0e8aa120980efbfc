namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
    using DRASATOR.LevelControlLib.OCX;
    using Ixmetia.DTMKit;
    using Ixmetia.GUILib;
    using Ixmetia.GUILib.GuiDescription.Command;

    //// DTMKIT-RELEASE@VIEW ShowPumpStatus2View Ixmetia.GUILib.IGUI, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor

    /// <summary>
    /// The show pump status control.
    /// </summary>
    [DtmFunctionIdentification(DtmFunctionName = "PumpState")]
    public class ShowPumpStatus2View : ShowView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowPumpStatus2View"/> class. 
        /// </summary>
        /// <param name="gui">
        /// The gui.
        /// </param>
        /// <param name="commandDescription">
        /// The command description.
        /// </param>
        ////// DTMKIT-RELEASE@ctor ShowPumpStatus2View Ixmetia.GUILib.IGUI, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor
        public ShowPumpStatus2View(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// Offered as "PumpState", like ShowPumpStatusView. The control copies the instance data set
        /// and gets the cyclic updater from the GUI manager, so it shows values refreshed by the online
        /// services.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new PumpStatusControl() { CyclicUpdater = this.DtmGuiManager.OnlineServices.CyclicUpdater };
        }
    }
}
