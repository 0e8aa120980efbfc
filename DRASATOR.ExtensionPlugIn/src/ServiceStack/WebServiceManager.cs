/*
 * Builds and initialises the ServiceStack host when constructed, then starts or stops it on a
 * fixed localhost port. A static project reference, overwritten by each new manager, lets services
 * reach the device DTM through the static properties.
 */
using PWID.Interfaces;
using ServiceStack.WebHost.Endpoints.Support;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.ExtensionPlugIn.ServiceStack
{
  /// <summary>
  /// It manages the lifecycle of the Web Service instance. This instance is being hosted by WebServiceStack's ServiceHost.
  /// </summary>
  public class WebServiceManager
  {
    #region Attributes

    private readonly ServiceHost mServiceHost;

    private static IQuaneVelProject mQuanevelProject;

    private const string LISTENING_PORT = "http://localhost:83/";

    #endregion Attributes

    #region Properties

    public static IQuaneVelProjectNode DeviceDtmNode
    {
      get
      {
        IQuaneVelProjectNode[] nodes = Quanevel.PlugInHelper.PlugInHelper.GetRootNodes(mQuanevelProject);

        // A DTM node is looked up only when the project has exactly one root node, and the
        // asynchronous lookup blocks until it completes.
        return (nodes != null && nodes.Length == 1) ? Quanevel.PlugInHelper.PlugInHelper.GetChildDTMNodeAsync(nodes[0]).GetAwaiter().GetResult() : null;
      }
    }

    public static IBO4 DeviceDTM
    {
      get
      {
        IBO4 iBO = null;

        // DeviceDtmNode is read twice here, and each read repeats the root-node lookup.
        if (DeviceDtmNode != null)
        {
          Jigfdt.Fdt100.IDtm iDTM = DeviceDtmNode.ObjectPointer as Jigfdt.Fdt100.IDtm;
          
          if (iDTM != null)
          {
            // Stays null unless the node's object is an FDT IDtm that also implements IBO4.
            iBO = iDTM as IBO4;
          }
        }

        return iBO;
      }
    }

    #endregion Properties

    public WebServiceManager(IQuaneVelProject quanevelProject)
    {
      mQuanevelProject = quanevelProject;
      mServiceHost = new ServiceHost();
      // Init runs Configure, so the response headers are set before StartService begins listening.
      mServiceHost.Init();
    }


    public void StartService()
    {
      if (mServiceHost != null)
      {
        mServiceHost.Start(LISTENING_PORT);
      }
    }

    public void StopService()
    {
      if (mServiceHost != null)
      {
        mServiceHost.Stop();
      }
    }
  }
}
