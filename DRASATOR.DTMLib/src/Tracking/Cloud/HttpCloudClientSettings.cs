/*
 * The private constructor and private setters make Default the only instance. Both paths are
 * relative and are combined with the HttpClient's BaseAddress when sent.
 */
namespace DRASATOR.DTMLib.Tracking.Cloud
{
	public class HttpCloudClientSettings
	{
		private const string DefaultAuthorizeRequestUri = "vit/home/check_tan.php";
		private const string DefaultTrackTelemetryRequestUri = "datrac/home/telemetry.php";

		HttpCloudClientSettings()
		{
		}

		public static HttpCloudClientSettings Default { get; } = new HttpCloudClientSettings
		{
			AuthorizeRequestUri = DefaultAuthorizeRequestUri,
			TrackTelemetryRequestUri = DefaultTrackTelemetryRequestUri,
		};

		public string AuthorizeRequestUri { get; private set; }

		public string TrackTelemetryRequestUri { get; private set; }
	}
}
