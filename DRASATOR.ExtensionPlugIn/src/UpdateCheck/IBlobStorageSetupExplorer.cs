/*
 * Abstraction for getting the newest setup version, implemented by BlobStorageSetupExplorer.
 */
using System.Threading.Tasks;

namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
    public interface IBlobStorageSetupExplorer
    {
        Task<SetupVersion> RetrieveLatestUpdateAsync();
    }
}
