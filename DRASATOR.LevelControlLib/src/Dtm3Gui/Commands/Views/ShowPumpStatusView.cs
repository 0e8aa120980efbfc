namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
    using DRASATOR.DTMLib;
    using DRASATOR.LevelControlLib.OCX;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.GUILib;
    using Ixmetia.GUILib.GuiDescription.Command;

    //// DTMKIT-RELEASE@VIEW ShowPumpStatusView Ixmetia.GUILib.IGUI, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor

    /// <summary>
    /// The show pump status control.
    /// </summary>
    [DtmFunctionIdentification(DtmFunctionName = "PumpState")]
    public class ShowPumpStatusView : ShowView
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowPumpStatusView"/> class. 
        /// </summary>
        /// <param name="gui">
        /// The gui.
        /// </param>
        /// <param name="commandDescription">
        /// The command description.
        /// </param>
        ////// DTMKIT-RELEASE@ctor ShowPumpStatusView Ixmetia.GUILib.IGUI, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor
        public ShowPumpStatusView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// Offered as "PumpState", like ShowPumpStatus2View. The new control makes its own copy of
        /// the instance data set and is given the online cyclic updater, so the pump status refreshes from the device.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new PumpStatusControl() { CyclicUpdater = this.DtmGuiManager.OnlineServices.CyclicUpdater };
        }
    }
}
