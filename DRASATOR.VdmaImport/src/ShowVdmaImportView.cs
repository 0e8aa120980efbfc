/*
 * Exposes the import screen as the view for the "VdmaImport" DTM function; the inherited ShowView
 * asks for that view through the override below.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.VdmaImport
{
    [DtmFunctionIdentification(DtmFunctionName = "VdmaImport")]
    public class ShowVdmaImportView : ShowView
    {
        public ShowVdmaImportView(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription) { }

        protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
        {
            // Each call builds a new control, keeps no reference to it, and hands it this
            // command's DtmGuiManager.
            VdmaImportControl dtmFunction =
                new VdmaImportControl
                {
                    DtmGuiManager = this.DtmGuiManager
                };

            return dtmFunction;
        }
    }
}
