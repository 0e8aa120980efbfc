/*
 * COM-visible contract used to hand an IShowDtmWindowService object to the implementer.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("21D455D1-B51C-46E7-A3A9-6AFF28457521")]
    public interface ISetShowDtmWindowService
    {
        void SetShowDtmWindow(IShowDtmWindowService showDtmWindowService);

    }
}
