/*
 * Persists telemetry XML documents as files and later sends each file's content to the cloud; the
 * base buffer decides when these overrides run, and a false result from sending reports that the
 * file was not delivered.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using DRASATOR.BusinessModel.Cloud;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Tracking
{
	public class TelemetryMessageBuffer : FileSystemMessageBuffer<XDocument>
	{
		public TelemetryMessageBuffer (ILogging logger, string path,	TimeSpan period, Func<ICloudClient> getCloudClient)
			: base (logger, path, period)
		{
			mLogger = logger ?? throw new ArgumentNullException (nameof (logger));
			mGetCloudClient = getCloudClient ?? throw new ArgumentNullException (nameof (getCloudClient));
		}

		protected override async Task SaveMessageAsync (XDocument message, string filename)
		{
			using (var fileStream = File.Create (filename)) {
				message.Save (fileStream);
				await fileStream.FlushAsync ();
			}
		}

		protected override async Task<bool> SendMessageAsync (string filename)
		{
			var client = mGetCloudClient ();
			// With no client available, failure is reported and the file is left as it is.
			if (client == null) {
				return false;
			}

			try {
				var message = XDocument.Load (filename);
				await client.TrackTelemetryAsync (message).ConfigureAwait (continueOnCapturedContext: false);
				return true;
			} catch (XmlException ex) {
				mLogger.LogError ($"Error while parsing XML file {filename}: {ex}", ex);
				mLogger.LogInfo ("Deleting invalid XML file: " + filename);
				File.Delete (filename);
				return false;
			} catch (CloudClientException) {
				return false;
			}
		}

		private readonly Func<ICloudClient> mGetCloudClient;
		private readonly ILogging mLogger;
	}
}
