/*
 * Writes telemetry to the log rather than posting it anywhere. The constructor keeps a logger and
 * a second ICloudClient. TrackTelemetryAsync waits half a second, then flattens the telemetry XML
 * into a single log line.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Cloud
{
  public class DemoCloudClient : ICloudClient
  {
    private readonly ILogging mLog;
    private readonly ICloudClient mRealCloudClient;

    /// <summary>
    /// Holds TAN and EXECUTION-TIME pairs.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, DateTimeOffset> mExecutionDateByTan = new System.Collections.Generic.Dictionary<string, DateTimeOffset>();

    public DemoCloudClient(ILogging log, ICloudClient realCloudClient)
    {
      mLog = log;
      mRealCloudClient = realCloudClient;
    }

    public async Task TrackTelemetryAsync(XDocument telemetryXml)
    {
      await Task.Delay(TimeSpan.FromMilliseconds(500));

      // The string cast gives null when EventId is missing, and concatenating null adds nothing to
      // the log text.
      var eventId = (string)telemetryXml.Root.Element("EventId");
      // Each child of Data becomes "Name = Value", joined by "; ", so
      // <Data><A>1</A><B>2</B></Data> gives "A = 1; B = 2". A document without a Data element
      // throws NullReferenceException here.
      var data = string.Join("; ", telemetryXml.Root.Element("Data").Elements().Select(x => string.Format("{0} = {1}", x.Name, x.Value)));

      mLog.LogInfo("DemoCloudClient: " + eventId + ": " + data + Environment.NewLine);
    }
  }
}
