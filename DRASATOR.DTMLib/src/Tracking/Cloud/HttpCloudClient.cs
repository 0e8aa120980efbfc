/*
 * Talks to the cloud over HTTP with XML bodies. Both constructors end with the shared HttpClient
 * accepting only application/xml. Telemetry is posted to a relative URI from the settings, which
 * the client resolves against its BaseAddress. Every post is serialized unformatted, logged, sent
 * and checked for a success status. Transport and status failures are logged and rethrown as
 * CloudClientException. ParseAuthorizationResponse turns a response body into an
 * AuthorizationResponse and maps the Result text through AuthorizationResultFromString.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.DTMLib.Tracking.Cloud
{
	public class HttpCloudClient : ICloudClient
	{
		readonly HttpClient mClient;
		readonly HttpCloudClientSettings mCloudClientSettings;
		readonly ILogging mLogging;

		/// <summary>
		/// Creates its own HttpClient, so requestUri values from the settings are resolved against
		/// baseAddress.
		/// </summary>
		public HttpCloudClient( ILogging logging, Uri baseAddress, HttpCloudClientSettings settings )
			: this( logging, new HttpClient { BaseAddress = baseAddress }, settings )
		{
		}

		public HttpCloudClient( ILogging logging, HttpClient client, HttpCloudClientSettings settings )
		{
			mLogging = logging;
			mClient = client;
			mCloudClientSettings = settings;

			ConfigureDefaultRequestHeaders( );
		}

		/// <summary>
		/// Passes the task through without awaiting. The HttpResponseMessage it carries is not
		/// exposed through the plain Task.
		/// </summary>
		public Task TrackTelemetryAsync( XDocument telemetryXml )
		{
			return PostXmlAsync( mCloudClientSettings.TrackTelemetryRequestUri, telemetryXml );
		}

		static AuthorizationResult AuthorizationResultFromString( string resultString )
		{
			// Matching is case-insensitive, so "TanAlreadyUsed" and "tanalreadyused" both give
			// TanAlreadyUsed. Any string outside the four cases throws NotSupportedException.
			switch( resultString.ToLowerInvariant( ) ) {
				case "ok":
					return AuthorizationResult.OK;
				case "transactionlistnumbernotfound":
					return AuthorizationResult.TransactionListNumberNotFound;
				case "invalidtan":
					return AuthorizationResult.InvalidTan;
				case "tanalreadyused":
					return AuthorizationResult.TanAlreadyUsed;
			}
			throw new NotSupportedException( $"Result {resultString} is not supported." );
		}

		void ConfigureDefaultRequestHeaders( )
		{
			// Clearing first means a passed-in client ends up with exactly one Accept value rather
			// than keeping values it already had.
			mClient.DefaultRequestHeaders.Accept.Clear( );
			mClient.DefaultRequestHeaders.Accept.ParseAdd( "application/xml" );
		}

		async Task<AuthorizationResponse> ParseAuthorizationResponse( HttpResponseMessage response )
		{
			Stream responseStream = await response.Content.ReadAsStreamAsync( );
			var responseXml = XDocument.Load( responseStream );
			mLogging.LogInfo( $"Response XML:{Environment.NewLine}{responseXml}" );

			XElement root = responseXml.Root;

			string resultString = (string) root.Element( "Result" );
			AuthorizationResult result = AuthorizationResultFromString( resultString );

			// Stays null when the ExecutionTime element is absent. Otherwise the text is parsed
			// with invariant culture, so the result does not depend on the machine's locale.
			DateTimeOffset? executionDate = null;
			string executionTimeString = (string) root.Element( "ExecutionTime" );
			if( executionTimeString != null ) {
				DateTimeFormatInfo formatProvider = CultureInfo.InvariantCulture.DateTimeFormat;
				executionDate = DateTimeOffset.Parse( executionTimeString, formatProvider );
			}

			// The explicit int? conversion gives null for a missing element and throws
			// FormatException for non-integer text.
			int? nextUnusedIndex = (int?) root.Element( "NextUnusedIndex" );

			string transactionListNumber = (string) root.Element( "TransactionListNumber" );
			string tan = (string) root.Element( "Tan" );

			return new AuthorizationResponse( result, transactionListNumber, tan, executionDate, nextUnusedIndex );
		}

		async Task<HttpResponseMessage> PostXmlAsync( string requestUri, XDocument document )
		{
			try {
				using( var ms = new MemoryStream( ) ) {
					// Save leaves the stream at its end. Seeking back to 0 is required, or
					// StreamContent would send an empty body.
					document.Save( ms, SaveOptions.DisableFormatting );
					ms.Seek( 0, SeekOrigin.Begin );

					var content = new StreamContent( ms );
					content.Headers.ContentType = MediaTypeHeaderValue.Parse( "application/xml" );

					HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, requestUri)
					{
						Content = content
					};
					mLogging.LogInfo($"Method: POST, RequestUri: {new Uri(mClient.BaseAddress, requestUri)}, Content: {Environment.NewLine}{document}");
					HttpResponseMessage response = await mClient.SendAsync( request )
						.ConfigureAwait( false );
					mLogging.LogInfo(response.ToString());
					// Non-2xx statuses throw HttpRequestException here, which the catch below
					// turns into CloudClientException, the same as network failures.
					response.EnsureSuccessStatusCode( );
					return response;
				}
			}
			catch( HttpRequestException ex ) {
				mLogging.LogError( ex.Message, ex );
				throw new CloudClientException( ex.Message, ex );
			}
		}
	}
}
