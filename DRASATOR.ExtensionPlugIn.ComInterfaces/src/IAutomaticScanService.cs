/*
 * COM-visible contract with a fixed interface ID whose single call starts an automatic scan.
 */
using System.Runtime.InteropServices; 

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("292C40B0-E971-4968-8BCD-1BBE390E0D99")]  
    public interface IAutomaticScanService
    {
        void StartAutomaticScan();
    }
}
