/*
 * Tags a ShowView command with the function name PumpSystemAnalysis and supplies its view: each
 * call to GetOrInstantiateView builds a new PumpAnalysisCtrl from the inherited DtmGuiManager.
 */
using DRASATOR.IDTMLib;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;

namespace DRASATOR.PumpAnalyis
{
    [DtmFunctionIdentification(DtmFunctionName = "PumpSystemAnalysis")]
    public class ShowPumpSystemAnalysisView : ShowView
    {
        public ShowPumpSystemAnalysisView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        protected override Ixmetia.DTMKit.IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
        {
            // The commandInfo argument is ignored and nothing is cached, so every call returns a
            // separate control instance.
            return new PumpAnalysisCtrl(DtmGuiManager);
        }
    }
}
