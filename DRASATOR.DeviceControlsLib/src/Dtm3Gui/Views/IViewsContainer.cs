/*
 * Contract for showing views as tabs keyed by a command handler id, with an event raised when a
 * view closes.
 */
using Ixmetia.DTMKit;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views
{
    public delegate void OnViewClosedDelegate(IDtm2Component view);
    public interface IViewsContainer
    {
        bool IsViewAlive(string commandHandlerId);

        event OnViewClosedDelegate OnViewClosed;

        void ShowView(IDtm2Component view, string commandHandlerId, string tabPageTitle, string tabPageTooltip);
        /// <summary>
        /// Overload that takes no view object, only the handler id and the tab texts.
        /// </summary>
        void ShowView(string commandHandlerId, string tabPageTitle, string tabPageTooltip);
    }
}
