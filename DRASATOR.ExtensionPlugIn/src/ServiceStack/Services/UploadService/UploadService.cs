/*
 * Constructing an Upload sends every parameter id of the device DTM to its online upload and
 * records the outcome in Executed; UploadRequest maps the /upload route.
 */
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack.ServiceHost;
using ServiceStack.ServiceInterface;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.UploadService
{
  public class Upload
  {
    public bool Executed { get; private set; }

    /// <summary>
    /// Gathers each parameter's InternalId into an int array; null or empty input yields an empty
    /// array.
    /// </summary>
    private static int[] ParameterIds(IParameter[] iParams)
    {
      ArrayList ids = new ArrayList();

      if (iParams != null && iParams.Length != 0)
      {
        foreach (IParameter parameter in iParams)
        {
          ids.Add(parameter.InternalId);
        }

        return (int[])ids.ToArray(typeof(int));
      }

      return new int[] { };
    }

    public Upload()
    {
      IBO4 iDTM = WebServiceManager.DeviceDTM;

      if (iDTM != null)
      {
        int[] iPrmIds = ParameterIds(iDTM.Parameters.GetParameters());

        if (iPrmIds.Length > 0)
        {
          // Executed becomes true only when the upload returns a non-empty string; with no DTM or
          // no parameters it stays false.
          Executed = !string.IsNullOrEmpty(iDTM.OnlineManager.Upload(iPrmIds, true));
        }
      }
    }
  }

  [DataContract()]
  [System.ComponentModel.Description("ServiceStack's Upload web service.")]
  [RestService("/upload")]
  public class UploadRequest
  {
  }
}
