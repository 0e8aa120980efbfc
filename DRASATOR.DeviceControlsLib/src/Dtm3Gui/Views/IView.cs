/*
 * Contract for a view that is initialized from a GUI manager and an app view descriptor.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views
{
    public interface IView
    {
        void InitView(IDtmGuiManagerNew dtmGuiManager, AppViewDescriptor appViewDescription);
    }
}
