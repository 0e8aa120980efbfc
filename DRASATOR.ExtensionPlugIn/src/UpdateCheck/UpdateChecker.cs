/*
 * Compares the latest setup found by the blob explorer with the installed version and returns that
 * setup only when it should be offered, otherwise null.
 */
using System;
using System.Threading.Tasks;

namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
	public class UpdateChecker
	{
		private readonly ICurrentSetupVersion mCurrentSetupVersion;
		private readonly IBlobStorageSetupExplorer mBlobStorageSetupExplorer;
		

		public UpdateChecker(ICurrentSetupVersion currentSetupVersion,
		                     IBlobStorageSetupExplorer blobStorageSetupExplorer)
		{
			mCurrentSetupVersion = currentSetupVersion ?? throw new ArgumentNullException(nameof(currentSetupVersion));
			mBlobStorageSetupExplorer = blobStorageSetupExplorer ?? throw new ArgumentNullException(nameof(blobStorageSetupExplorer));
		}

		public async Task<SetupVersion> CheckForUpdate()
		{
			var latestSetupVersion = await mBlobStorageSetupExplorer.RetrieveLatestUpdateAsync();

			if (latestSetupVersion == null)
			{
				return null; // no internet connection, no semantic setups in container
			}

			// A null installed version is treated as not installed, so any found setup is
			// returned; otherwise only a strictly higher one is, e.g. 2.4 over 2.3 but not 2.3
			// over 2.3.
			var currentVersion = mCurrentSetupVersion.Version;

			// if DTM is not installed or update found
			return null == currentVersion ||
			       latestSetupVersion.Version > currentVersion
				? latestSetupVersion
				: null;
		}
	}
}
