/*
 * COM-visible contract used to hand an IAutomaticScanService object to the implementer.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("991ED275-4A77-4E75-BDF6-F01A3163E373")]
    public interface ISetAutomaticScanService
    {
        void SetAutomaticScanService(IAutomaticScanService automaticScanService);
    }
}
