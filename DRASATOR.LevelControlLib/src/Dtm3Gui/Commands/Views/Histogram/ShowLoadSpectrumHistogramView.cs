/*
 * Command registered under the DTM function name LoadSpectrum that opens the load-spectrum view by
 * supplying a HistogramControl.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.LevelControlLib.OCX;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views.Histogram
{
    [DtmFunctionIdentification(DtmFunctionName = "LoadSpectrum")]
    public class ShowLoadSpectrumHistogramView : ShowView
    {
        public ShowLoadSpectrumHistogramView(IGUI gui, CommandDescriptor commandDescription)
          : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// Every call creates a fresh control; commandInfo is not read, so each invocation yields
        /// the same kind of view.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new HistogramControl();
        }
    }
}
