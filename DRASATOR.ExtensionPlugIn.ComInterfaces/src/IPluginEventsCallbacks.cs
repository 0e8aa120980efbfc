/*
 * COM-visible contract with a single call, ProgressWindowShown, made once the progress window is
 * shown.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("FFFA6CC4-9905-4B3D-AE48-A50D3569ACD4")]
    public interface IPluginEventsCallbacks
    {
        void ProgressWindowShown();
    }
}
