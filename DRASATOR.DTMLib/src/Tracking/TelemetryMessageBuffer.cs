/*
 * Specializes the file-system message buffer for telemetry XML. SaveMessageAsync writes a document
 * to the given file. SendMessageAsync reloads it and passes it to a cloud client fetched from the
 * factory on each attempt, reporting success as a bool.
 */
using DRASATOR.DTMLib.Tracking.Cloud;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.DTMLib.Tracking
{
	public class TelemetryMessageBuffer : FileSystemMessageBuffer<XDocument>
	{
		private readonly ILogging mLogger;
		private readonly Func<ICloudClient> mGetCloudClient;

		public TelemetryMessageBuffer(ILogging logger, string path, TimeSpan period, Func<ICloudClient> getCloudClient)
			: base(logger, path, period)
		{
			if (logger == null)
			{
				throw new ArgumentNullException(nameof(logger));
			}
			
			if (getCloudClient == null)
			{
				throw new ArgumentNullException(nameof(getCloudClient));
			}

			mLogger = logger;
			mGetCloudClient = getCloudClient;
		}

		protected override async Task SaveMessageAsync(XDocument message, string filename)
		{
			using (var fileStream = File.Create(filename))
			{
				message.Save(fileStream);
				await fileStream.FlushAsync();
			}
		}

		protected override async Task<bool> SendMessageAsync(string filename)
		{
			// A null client means nothing can be sent now, so false is returned and the file stays
			// untouched.
			ICloudClient cloudClient = mGetCloudClient();
			if (cloudClient == null)
			{
				return false;
			}

			try
			{
				var document = XDocument.Load(filename);
				await cloudClient.TrackTelemetryAsync(document)
                    .ConfigureAwait(false);
				return true;
			}
			catch (XmlException exception)
			{
				// A file that fails to parse is logged and deleted, because reloading it would
				// fail the same way each time; false is still returned.
				mLogger.LogError($"Error while parsing XML file {filename}: {exception}", exception);
				mLogger.LogInfo("Deleting invalid XML file: " + filename);
				File.Delete(filename);
				return false;
			}
			catch (CloudClientException)
			{
				// Cloud failures return false but keep the file, unlike parse errors; other
				// exception types propagate to the caller.
				return false;
			}
		}
	}
}
