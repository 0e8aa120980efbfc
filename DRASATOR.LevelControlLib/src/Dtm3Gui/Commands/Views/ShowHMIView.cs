namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    using DRASATOR.DeviceControlsLib.Dtm3Gui;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
    using DRASATOR.LevelControlLib.OCX;
    using Ixmetia.DTMKit;
    using Ixmetia.GUILib;
    using Ixmetia.GUILib.GuiDescription.Command;

    //// DTMKIT-RELEASE@VIEW ShowHMIView Ixmetia.GUILib.IGUI, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor

    /// <summary>
    /// The show hmi view.
    /// </summary>
    [DtmFunctionIdentification(DtmFunctionName = "HMIView")]
    public class ShowHMIView : ShowView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowHMIView"/> class. 
        /// </summary>
        /// <param name="gui">
        /// The gui.
        /// </param>
        /// <param name="commandDescription">
        /// The command description.
        /// </param>
        ////// DTMKIT-RELEASE@ctor ShowHMIView Ixmetia.GUILib.IGUI, Ixmetia.GUILib.GuiDescription.Command.CommandDescriptor
        public ShowHMIView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// Offered as the "HMIView" function and opens the operator-panel display control.
        /// Visibility is left to the base ShowView. A new control is created each time this is
        /// called.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new HMIControl();
        }
    }
}
