/*
 * Finds the newest setup published in an Azure blob container. It lists every blob under the
 * configured directory page by page and keeps the blobs whose file name matches the configured
 * pattern with a parsable version in group 1. It returns the greatest of them. Requests go through
 * a handler that applies the system default proxy, using the default network credentials.
 */
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
    public class BlobStorageSetupExplorer : IBlobStorageSetupExplorer
    {
        private readonly UpdateCheckConfiguration mConfiguration;
        private readonly Regex mSetupFileNamePattern;

        public BlobStorageSetupExplorer(UpdateCheckConfiguration configuration)
        {
            mConfiguration = configuration;
            // Compiled once per explorer; group 1 of the pattern must capture the version text.
            mSetupFileNamePattern = new Regex(mConfiguration.SetupFilenamePattern);
        }

        public async Task<SetupVersion> RetrieveLatestUpdateAsync()
        {
            var availableSetups = await GetAvailableSetupVersions().ConfigureAwait(false);
            if (availableSetups.Count() == 0)
            {
                // Raised when no listed blob yields a version, including an empty directory.
                throw new Exception("No updates found on server.");
            }

            // Picks the greatest entry using the default comparer of SetupVersion.
            return availableSetups.Max();
        }

        private async Task<IEnumerable<SetupVersion>> GetAvailableSetupVersions()
        {
            var result = new List<SetupVersion>();

            var proxy = WebRequest.DefaultWebProxy;
            proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            var client = new CloudBlobClient(new Uri(mConfiguration.BaseUri), new ProxyDelegatingHandler(proxy));
            var container = client.GetContainerReference(mConfiguration.ContainerName);
            var directory = container.GetDirectoryReference(mConfiguration.RelativeAddress);
            BlobContinuationToken token = null;

            do
            {
                // A flat listing returns blobs in nested folders as well. Pages are fetched until
                // the continuation token comes back null.
                var response = await directory.ListBlobsSegmentedAsync(true, BlobListingDetails.None, null, token, null, null).ConfigureAwait(false);
                token = response.ContinuationToken;
                foreach (var blockItem in response.Results)
                {
                    // The last URI segment is the blob's file name; it is still URI-escaped.
                    var fileName = blockItem.Uri.Segments.Last();
                    if (TryGetVersionFromFileName(mSetupFileNamePattern, fileName, out var version))
                    {
                        result.Add(new SetupVersion(blockItem.Uri, version));
                    }
                }
            } while (token != null);

            return result;
        }

        public static bool TryGetVersionFromFileName(Regex pattern, String fileName, out Version version)
        {
            version = null;
            var match = pattern.Match(fileName);
            // Version.TryParse needs two to four numeric parts. So a captured "1.2.3" gives
            // version 1.2.3, while a lone "1" fails and the blob is skipped.
            return match.Success && match.Groups.Count >= 2 && Version.TryParse(match.Groups[1].Value, out version);
        }

        /// <summary>
        /// Only the IWebProxy constructor sets a proxy; the other constructors leave it null, and
        /// requests then pass through unchanged. The cast requires the inner handler to be an
        /// HttpClientHandler.
        /// </summary>
        private class ProxyDelegatingHandler : DelegatingHandler
        {
            private readonly IWebProxy mProxy;
            private bool mFirstCall = true;

            public ProxyDelegatingHandler()
            { }

            public ProxyDelegatingHandler(HttpMessageHandler httpMessageHandler) : base(httpMessageHandler)
            { }

            public ProxyDelegatingHandler(IWebProxy proxy)
            {
                mProxy = proxy;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                if (mFirstCall && mProxy != null)
                {
                    ((HttpClientHandler)InnerHandler).Proxy = mProxy;
                    // The proxy is assigned on the first request only; later requests reuse the
                    // already configured handler.
                    mFirstCall = false;
                }
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
