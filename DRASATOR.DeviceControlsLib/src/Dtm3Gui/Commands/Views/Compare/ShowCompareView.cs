/*
 * Builds a ParameterComparer at construction and exposes it as ParameterComparerControl. The
 * comparer uses the kernel's localization, takes its XSL file and data directory from
 * GuiConfigurations, and gets the given function id and control name.
 */
using DRASATOR.DTMLib.OCX;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views.Compare
{
    public class ShowCompareView
    {
        public ParameterComparer ParameterComparerControl { get; private set; }

	    public ShowCompareView(IDtmGuiManagerNew iGuiManager, int functionId,string controlName)
	    {
            ParameterComparerControl = new ParameterComparer(iGuiManager.Bo.Kernel.Localization)
            {
                XSLFile = iGuiManager.GuiConfigurations.XSLParameterComparisonFile,
                DataDirectory = iGuiManager.GuiConfigurations.DataDirectory,
                FunctionId = functionId,
                ControlName = controlName
            };
        }
    }
}
