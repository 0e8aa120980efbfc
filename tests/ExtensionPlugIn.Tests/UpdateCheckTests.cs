/*
 * Runs UpdateChecker against a local HttpListener and checks which setup version it offers. The
 * listener answers every request with a blob container listing built from mListing. Each test gets
 * a fresh listener on a free port in SetUp. Check sets the listing, writes a configuration that
 * points at the listener, and blocks on CheckForUpdate. The background Serve thread reads mListing
 * when a request arrives, so the listing has to be set before the check starts.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DRASATOR.ExtensionPlugIn.UpdateCheck;
using NUnit.Framework;

namespace ExtensionPlugIn.Tests
{
    /// <summary>
    /// The update check against a stand-in blob storage on this machine that lists setup files.
    /// </summary>
    [TestFixture]
    public class UpdateCheckTests
    {
        /// <summary>
        /// Closed in TearDown, which makes the blocked GetContext in Serve throw and so ends that
        /// thread.
        /// </summary>
        private HttpListener mListener;
        private string mBaseUri;
        /// <summary>
        /// Comma-separated blob names for Serve; empty entries are dropped.
        /// </summary>
        private string mListing;

        /// <summary>
        /// Fixed installed version handed to the checker; null means nothing is installed.
        /// </summary>
        private class InstalledVersion : ICurrentSetupVersion
        {
            public Version Version { get; set; }
        }

        [SetUp]
        public void StartBlobStandIn()
        {
            // Port 0 lets the system pick a free loopback port. The socket is stopped at once so
            // the HttpListener can bind that same port.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            // The /account path becomes both the ServiceEndpoint of the listing and the BaseUri of
            // the configuration.
            mBaseUri = $"http://127.0.0.1:{port}/account";
            mListener = new HttpListener();
            mListener.Prefixes.Add($"http://127.0.0.1:{port}/");
            mListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        [TearDown]
        public void StopBlobStandIn() => mListener.Close();

        /// <summary>Answers the container listing (List Blobs) with the blobs in mListing.</summary>
        private void Serve()
        {
            try
            {
                // Serves one request at a time until the listener closes. Path and query are
                // ignored, so every request gets the same listing.
                while (true)
                {
                    var context = mListener.GetContext();
                    var blobs = new StringBuilder();
                    foreach (var name in mListing.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Each name is placed under setups/, the configuration's RelativeAddress,
                        // with a content length of 1.
                        blobs.Append($"<Blob><Name>setups/{name}</Name><Properties><BlobType>BlockBlob</BlobType><Content-Length>1</Content-Length></Properties></Blob>");
                    }
                    var xml = $"<?xml version=\"1.0\" encoding=\"utf-8\"?><EnumerationResults ServiceEndpoint=\"{mBaseUri}/\" ContainerName=\"downloads\"><Prefix>setups/</Prefix><Blobs>{blobs}</Blobs><NextMarker /></EnumerationResults>";
                    var bytes = Encoding.UTF8.GetBytes(xml);
                    context.Response.ContentType = "application/xml";
                    context.Response.Headers.Add("x-ms-version", "2019-07-07");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        private UpdateCheckConfiguration WriteConfiguration()
        {
            // Each call uses a unique temporary file, deleted in finally whether Load succeeds or
            // throws.
            var file = Path.Combine(Path.GetTempPath(), "UpdateCheck-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(file, $"<UpdateCheck><BlobConnection BaseUri=\"{mBaseUri}\" ContainerName=\"downloads\" RelativeAddress=\"setups\" /><SetupFilenamePattern>^ServicetoolSetup_(\\d+\\.\\d+\\.\\d+)\\.exe$</SetupFilenamePattern></UpdateCheck>");
            try
            {
                return UpdateCheckConfiguration.Load(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private SetupVersion Check(string listing, Version installed)
        {
            mListing = listing;
            var checker = new UpdateChecker(new InstalledVersion { Version = installed }, new BlobStorageSetupExplorer(WriteConfiguration()));
            // GetResult rethrows the task's own exception rather than an AggregateException, which
            // ListingWithoutSetupsIsAnError needs in order to compare the message.
            return checker.CheckForUpdate().GetAwaiter().GetResult();
        }

        // offered: the version of the setup offered, null for no offer.
        [TestCase("ServicetoolSetup_2.4.9.exe,ServicetoolSetup_2.10.0.exe,ServicetoolSetup_2.5.1.exe,readme.txt", "2.4.19", "2.10.0", TestName = "OffersTheHighestListedSetupNewerThanTheInstalledOne")]
        [TestCase("ServicetoolSetup_2.4.9.exe,ServicetoolSetup_2.4.19.exe", "2.4.19", null, TestName = "OffersNothingWhenTheInstalledVersionIsTheNewest")]
        [TestCase("ServicetoolSetup_1.0.0.exe", null, "1.0.0", TestName = "OffersTheNewestSetupWhenNothingIsInstalled")]
        public void OffersTheHighestListedSetupNewerThanTheInstalledOne(string listing, string installed, string offered)
        {
            // In the first row, readme.txt fails the pattern and versions compare part by part, so
            // 2.10.0 > 2.5.1 > 2.4.19 > 2.4.9 even though 2.4.9 sorts after 2.4.19 as text; 2.10.0
            // is offered. In the second row, 2.4.19 equals the installed version and is not
            // offered, so only a strictly newer setup counts.
            var update = Check(listing, installed == null ? null : new Version(installed));

            if (offered == null)
            {
                Assert.That(update, Is.Null);
                return;
            }
            Assert.That(update.Version, Is.EqualTo(new Version(offered)));
            // The download address is the base URI followed by the container, the relative address
            // and the file name.
            Assert.That(update.DownloadUri.AbsoluteUri, Does.EndWith($"/downloads/setups/ServicetoolSetup_{offered}.exe"));
        }

        [Test]
        public void ListingWithoutSetupsIsAnError()
        {
            // A listing in which no name matches the setup pattern.
            Assert.That(() => Check("readme.txt", new Version(1, 0)), Throws.Exception.With.Message.EqualTo("No updates found on server."));
        }

        [TestCase("ServicetoolSetup_3.1.2.exe", true)]
        [TestCase("ServicetoolSetup_3.1.exe", false)]
        [TestCase("OtherSetup_3.1.2.exe", false)]
        public void VersionIsTakenOnlyFromMatchingFileNames(string fileName, bool found)
        {
            var pattern = new Regex(@"^ServicetoolSetup_(\d+\.\d+\.\d+)\.exe$");
            // 3.1 lacks the third number and OtherSetup fails the ^ anchor, so only the first name
            // yields a version.
            Assert.That(BlobStorageSetupExplorer.TryGetVersionFromFileName(pattern, fileName, out _), Is.EqualTo(found));
        }
    }
}
