/*
 * Hosts ServiceStack web services on an HttpListener, registering the services found in
 * DeviceService's assembly.
 */
using System.Reflection;
using Funq;
using ServiceStack.ServiceInterface;
using ServiceStack.WebHost.Endpoints;
using ServiceStack.WebHost.Endpoints.Support;
using DRASATOR.ExtensionPlugIn.ServiceStack.Services.DeviceService;

namespace DRASATOR.ExtensionPlugIn.ServiceStack
{
  /// <summary>
  /// It implements an instance of ServiceStack's host.
  /// </summary>
  public class ServiceHost : AppHostHttpListenerBase
  {
    public ServiceHost()
      : base("HttpListener", new Assembly[] { typeof(DeviceService).Assembly })
    {
    }

    public override void Configure(Container container)
    {
      // Every response gets Access-Control-Allow-Origin set to *, so browser pages from any origin
      // can read the replies.
      this.SetConfig(new EndpointHostConfig
      {
        GlobalResponseHeaders =
               {
                  { "Access-Control-Allow-Origin", "*" },
               }
      });
    }
  }
}
