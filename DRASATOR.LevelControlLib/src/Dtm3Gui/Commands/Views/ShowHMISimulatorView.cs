namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
    using DRASATOR.LevelControlLib.OCX;
    using Ixmetia.DTMKit;
    using Ixmetia.GUILib;
    using Ixmetia.GUILib.GuiDescription.Command;

    //// DTMKIT-RELEASE@VIEW ShowHMISimulatorView Ixmetia.GUILib.IGUI, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor

    /// <summary>
    /// The show hmi simulator view.
    /// </summary>
    [DtmFunctionIdentification(DtmFunctionName = "HMISimulator")]
    public class ShowHMISimulatorView : ShowView
    {
        /////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowHMISimulatorView"/> class. 
        /// </summary>
        /// <param name="gui">
        /// The gui.
        /// </param>
        /// <param name="commandDescription">
        /// The command description.
        /// </param>
        ////// DTMKIT-RELEASE@ctor ShowHMISimulatorView Ixmetia.GUILib.IGUI, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor
        public ShowHMISimulatorView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// Offered as the "HMISimulator" function and opens the operator-panel simulator control.
        /// Visibility is left to the base ShowView. A new control is created each time, so no
        /// simulator state carries over between openings.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new HMISimulatorControl();
        }
    }
}
