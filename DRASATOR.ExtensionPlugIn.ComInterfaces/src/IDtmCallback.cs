/*
 * COM-visible contract through which a DTM receives its IExtensionPlugInCallback and
 * IGetExtensionPlugInCallback objects and is told when its online state changes.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("51F2C6E5-92EF-4DC6-AAE1-AD90D642A77D")]
    public interface IDtmCallback
    {
        void SetExtensionPlugInCallback(IExtensionPlugInCallback extensionPlugInCallback);
        void SetGetExtensionPlugInCallback(IGetExtensionPlugInCallback getExtensionPlugInCallback);
        void OnOnlineStateChanged(bool onlineState);
    }
}
