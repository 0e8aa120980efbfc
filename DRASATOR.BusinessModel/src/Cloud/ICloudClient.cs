/*
 * Contract for sending telemetry, given as an XML document, asynchronously.
 */
using System.Threading.Tasks;
using System.Xml.Linq;

namespace DRASATOR.BusinessModel.Cloud
{
  public interface ICloudClient
  {
    Task TrackTelemetryAsync(XDocument telemetryXml);
  }
}
