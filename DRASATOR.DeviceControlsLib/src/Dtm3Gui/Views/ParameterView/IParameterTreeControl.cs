/*
 * Contract for a tree control that is initialized from a parameter view list control.
 */
using DRASATOR.IDTMLib.GUI2ParameterView;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.ParameterView
{
    public interface IParameterTreeControl
    {
        void Init(IKSBGUI2ParameterView parameterListControl);
    }
}
