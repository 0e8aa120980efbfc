/*
 * COM-visible contract whose one method returns the type of the connected child DTM as a string.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("21AFAAED-2A23-43F7-95A4-1C3D60B497A0")]
    public interface IConnectedChildDtmDetector
    {
        string DetectConnectedChildDtmType();
    }
}
