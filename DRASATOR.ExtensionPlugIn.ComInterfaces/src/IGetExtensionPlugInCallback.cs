/*
 * COM-visible lookup that returns the IExtensionPlugInCallback belonging to a given system tag
 * string.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("F5A700DC-09DF-4398-8FBE-8B0C13038677")]
    public interface IGetExtensionPlugInCallback
    {
        IExtensionPlugInCallback GetExtensionPlugInCallback(string systemTag);
    }
}
