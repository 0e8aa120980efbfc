/*
 * Exchanges XML with a cloud service over HTTP. The constructor sets the Accept header of the
 * HttpClient to application/xml. Telemetry is posted through PostXmlAsync to the relative URI from
 * the settings. ParseAuthorizationResponse turns a reply document into an AuthorizationResponse,
 * using AuthorizationResultFromString to map the result text to the enum. Transport failures and
 * non-success status codes are logged and rethrown as CloudClientException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Cloud
{
  public class HttpCloudClient : ICloudClient
  {
    private readonly HttpClient mClient;
    private readonly HttpCloudClientSettings mCloudClientSettings;
    private readonly ILogging mLogging;

    /// <summary>
    /// Builds its own HttpClient so that the relative request URIs from the settings resolve
    /// against baseAddress.
    /// </summary>
    public HttpCloudClient(ILogging logging, Uri baseAddress, HttpCloudClientSettings settings) : this(logging, new HttpClient { BaseAddress = baseAddress }, settings)
    {
    }

    /// <summary>
    /// The default headers of the given HttpClient are changed, so every other user of that same
    /// instance sees the new Accept header.
    /// </summary>
    public HttpCloudClient(ILogging logging, HttpClient client, HttpCloudClientSettings settings)
    {
      mLogging = logging;
      mClient = client;
      mCloudClientSettings = settings;

      ConfigureDefaultRequestHeaders();
    }

    public Task TrackTelemetryAsync(XDocument telemetryXml)
    {
      // Returns the task from PostXmlAsync directly, so a failure surfaces as CloudClientException
      // only when the task is awaited.
      return PostXmlAsync(mCloudClientSettings.TrackTelemetryRequestUri, telemetryXml);
    }

    private static AuthorizationResult AuthorizationResultFromString(string resultString)
    {
      // ToLowerInvariant makes matching case-insensitive, so "OK" and "InvalidTan" both map. A
      // null string throws NullReferenceException, and any other text throws
      // NotSupportedException.
      switch (resultString.ToLowerInvariant())
      {
        case "ok":
          return AuthorizationResult.OK;
        case "transactionlistnumbernotfound":
          return AuthorizationResult.TransactionListNumberNotFound;
        case "invalidtan":
          return AuthorizationResult.InvalidTan;
        case "tanalreadyused":
          return AuthorizationResult.TanAlreadyUsed;
        default:
          throw new NotSupportedException("Result " + resultString + " is not supported.");
      }
    }

    private void ConfigureDefaultRequestHeaders()
    {
      // Clearing first keeps the Accept header from holding a duplicate entry if the client
      // already had one.
      mClient.DefaultRequestHeaders.Accept.Clear();
      mClient.DefaultRequestHeaders.Accept.ParseAdd("application/xml");
    }

    private async Task<AuthorizationResponse> ParseAuthorizationResponse(HttpResponseMessage response)
    {
      var document = XDocument.Load(await response.Content.ReadAsStreamAsync());
      mLogging.LogInfo(string.Format("Response XML:{0}{1}", Environment.NewLine, document));

      var element = document.Root;
      // A missing Result element yields null, which then fails inside
      // AuthorizationResultFromString.
      var result = AuthorizationResultFromString((string)element.Element("Result"));

      DateTimeOffset? executionTime = null;
      var executionTimeValueString = (string)element.Element("ExecutionTime");
      if (executionTimeValueString != null)
      {
        DateTimeFormatInfo format = CultureInfo.InvariantCulture.DateTimeFormat;
        // Parsed with the invariant culture so that the result does not depend on the machine's
        // regional settings.
        executionTime = DateTimeOffset.Parse(executionTimeValueString, format);
      }

      // The nullable casts return null when an element is absent, but the int? cast throws
      // FormatException on non-numeric text.
      var nextUnusedIndex = (int?)element.Element("NextUnusedIndex");
      var transactionListNumber = (string)element.Element("TransactionListNumber");
      var tan = (string)element.Element("Tan");

      return new AuthorizationResponse(result, transactionListNumber, tan, executionTime, nextUnusedIndex);
    }

    private async Task<HttpResponseMessage> PostXmlAsync(string requestUri, XDocument document)
    {
      try
      {
        using (var ms = new MemoryStream())
        {
          // Written without indentation, then rewound so that StreamContent reads from the start.
          // Without the Seek the body would be empty.
          document.Save(ms, SaveOptions.DisableFormatting);
          ms.Seek(0, SeekOrigin.Begin);

          var content = new StreamContent(ms);
          content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/xml");

          var request = new HttpRequestMessage(HttpMethod.Post, requestUri) { Content = content };
          // Logs the absolute URI built from BaseAddress and the relative path. Constructing this
          // Uri throws if BaseAddress is null.
          mLogging.LogInfo(string.Format("Method: POST, RequestUri: {0}, Content: {1}{2}", new Uri(mClient.BaseAddress, requestUri), Environment.NewLine, document));

          // The await sits inside the using block, so the memory stream stays open until the send
          // has finished reading it.
          var response = await mClient.SendAsync(request)
            .ConfigureAwait(false);

          mLogging.LogInfo(response.ToString());
          // A non-success status throws HttpRequestException here, after the response has been
          // logged. Because this is inside the try, that exception is also converted to
          // CloudClientException.
          response.EnsureSuccessStatusCode();
          return response;
        }
      }
      catch (HttpRequestException e)
      {
        mLogging.LogError(e.Message, e);
        throw new CloudClientException(e.Message, e);
      }
    }
  }

  /// <summary>
  /// Holds relative request paths. With a private constructor and private setters, Default is the
  /// only instance code outside this class can obtain.
  /// </summary>
  public class HttpCloudClientSettings
  {
    private const string DefaultAuthorizeRequestUri = "vit/home/check_tan.php";
    private const string DefaultTrackTelemetryRequestUri = "datrac/home/telemetry.php";

    public static HttpCloudClientSettings Default { get; } = new HttpCloudClientSettings
    {
      AuthorizeRequestUri = DefaultAuthorizeRequestUri,
      TrackTelemetryRequestUri = DefaultTrackTelemetryRequestUri
    };

    private HttpCloudClientSettings() { }

    public string AuthorizeRequestUri { get; private set; }

    public string TrackTelemetryRequestUri { get; private set; }
  }
}
