using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;

using Jigfdt.Fdt100;

using DRASATOR.ExtensionPlugIn.ComInterfaces;

using PWID.Enumerations;
using PWID.Interfaces;

using static Quanevel.PlugInHelper.QuanevelExtensions;

namespace DRASATOR.ExtensionPlugIn.DTMExtensions
{
  using IExtensionPlugInCallback = ComInterfaces.IExtensionPlugInCallback;

  /// <summary>
  /// Keeps one DTMExtension per device node id and hands itself to each DTM so the DTM can look up
  /// extensions of other DTMs by IDtm or system tag.
  /// </summary>
  public sealed class DTMExtensionManager : DRASATOR.IDTMLib.DTMExtension.IGetExtensionPlugInCallback, IGetExtensionPlugInCallback, IDisposable
  {
    /// <summary>
    /// Key is the project node id; RegisterDTMAsync adds with Dictionary.Add, so registering the
    /// same node twice without unregistering throws.
    /// </summary>
    private readonly Dictionary<string, DTMExtension> mDTMList = new Dictionary<string, DTMExtension>();
    private readonly StringCollection mUnregisteredDtmNodeIds = new StringCollection();
    private readonly IQuaneVelProject mQuanevelProject;
    private readonly IQuaneVelKernel mQuaneVelKernel;
    private readonly IQuaneVelUIKernel mQuaneVelUIKernel;
    private readonly IQuaneVelAddinKernel mAddinKernel;
    private readonly ISynchronizeInvoke mInvokeComponent;
    private readonly IAutomaticScanService mAutomaticScanService;

    public DTMExtensionManager(
        IQuaneVelAddinKernel addinKernel,
        IQuaneVelKernel quanevelKernel,
        ISynchronizeInvoke invokeComponent,
        IAutomaticScanService automaticScanService
    )
    {
      mAddinKernel = addinKernel ?? throw new ArgumentNullException(nameof(addinKernel));
      mQuaneVelKernel = quanevelKernel ?? throw new ArgumentNullException(nameof(quanevelKernel));
      mQuaneVelUIKernel = quanevelKernel.UserInterface;
      // The project is read once here, so a project opened later is only reached if the kernel
      // keeps returning the same project object.
      mQuanevelProject = mQuaneVelUIKernel.QuaneVelKernel.Project;
      mInvokeComponent = invokeComponent ?? throw new ArgumentNullException(nameof(invokeComponent));
      mAutomaticScanService = automaticScanService ?? throw new ArgumentNullException(nameof(automaticScanService));
      Action = QuanevelAction.NewProject;
    }

    public QuanevelAction Action { get; set; }
    /// <summary>
    /// Add an unregistered DTM
    /// </summary>
    /// <param name="nodeId">the id of the device node</param>
    /// <returns>false when the node is already in the list, otherwise true</returns>
    public bool AddUnregisteredDtm(string nodeId)
    {
      // Duplicates are ignored; the comparison is the ordinal, case-sensitive one of
      // StringCollection.
      if (!mUnregisteredDtmNodeIds.Contains(nodeId))
      {
        mUnregisteredDtmNodeIds.Add(nodeId);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Clear the list of unregistered DTMs
    /// </summary>
    public void ClearUnregisteredDtms()
    {
      mUnregisteredDtmNodeIds.Clear();
    }

    /// <summary>
    /// Returns all node IDs of unregistered DTMs
    /// </summary>
    public string[] UnregisteredDtms
    {
      get
      {
        if (mUnregisteredDtmNodeIds.Count == 0)
        {
          // Empty list gives a shared empty array rather than null, so callers can iterate without
          // a check.
          return Array.Empty<string>();
        }

        // Returns a copy, so callers cannot change the internal list through it.
        var array = new string[mUnregisteredDtmNodeIds.Count];
        mUnregisteredDtmNodeIds.CopyTo(array, 0);
        return array;
      }
    }

    public async Task RegisterDTMAsync(string nodeId)
    {
      // Injects the PlugInExtensionCallback and the services to the nodeId's DTM
      var projectNode = mQuanevelProject.GetProjectNode(nodeId);
      if (!IsDeviceNode(projectNode))
      {
        // invalid nodeId or not a device node
        return;
      }

      // make sure all interfaces are registered in the Quanevel Kernel to get access to a COM object
      await RegisterDtmInterfacesAsync().ConfigureAwait(false);

      // Every successful Get is paired with a Release in the finally below; a null pointer means
      // nothing was acquired, so there is nothing to release.
      var pointer = await projectNode.GetObjectPointerAsync().ConfigureAwait(false);
      if (pointer == null)
      {
        return;
      }

      try
      {
        // The extension callback is set before the services, so a service call made by the DTM can
        // already reach its extension.
        InjectDtmExtension(nodeId, projectNode, pointer);
        InjectServices(projectNode, pointer);
      }
      finally
      {
        await projectNode.ReleaseObjectPointerAsync().ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Opens the parameter dialog of the specified DTM.
    /// </summary>
    /// <param name="nodeId">NodeId (UniqueId) of the DTM to open</param>
    public async Task OpenDeviceDtmParameterDialogAsync(string nodeId)
    {
      var projectNode = mQuanevelProject.GetProjectNode(nodeId);
      // A node with an empty parent list is skipped; a null Parents gives null, which is not 0, so
      // that node is still shown.
      if (!IsDeviceNode(projectNode) || projectNode.Parents?.Count == 0)
      {
        // Just show the device node's DTM dialog because gateway or master DTM are not supported
        return;
      }

      IQuaneVelDescriptor descriptor = projectNode;
      await mQuaneVelUIKernel.ShowWindowAsync(descriptor, QuaneVelEnumUserinterfaceType.Param);
    }

    public async Task UnregisterDTMAsync(string nodeId)
    {
      // Removes the PlugInExtensionCallback from the node's dtm
      if (!mDTMList.ContainsKey(nodeId))
      {
        return;
      }

      var projectNode = mQuanevelProject.GetProjectNode(nodeId);
      if (!IsDeviceNode(projectNode))
      {
        // Invalid nodeId
        return;
      }

      var objectPointer = await projectNode.GetObjectPointerAsync().ConfigureAwait(false);
      if (objectPointer == null)
      {
        return;
      }

      try
      {
        // A pointer that is not an IDtmCallback keeps its list entry, so the entry stays until
        // Dispose.
        if (objectPointer is IDtmCallback dtmCallback)
        {
          // deregister callback and remove from collection. The receiving object (Quanevel) will do a Release.
          dtmCallback.SetExtensionPlugInCallback(null);

          if (mDTMList.ContainsKey(nodeId))
          {
            // Dispose before Remove so the extension is released while still reachable through the
            // dictionary entry.
            mDTMList[nodeId].Dispose();
            mDTMList.Remove(nodeId);
            // The lookup callback is cleared only when an entry was removed.
            dtmCallback.SetGetExtensionPlugInCallback(null);
          }
        }
      }
      finally
      {
        await projectNode.ReleaseObjectPointerAsync().ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Returns a <see cref="DTMExtension"/> for the specified <see cref="IDtm"/>.
    /// </summary>
    /// <param name="dtm"><see cref="IDtm"/></param>
    /// <returns>The requested <see cref="DTMExtension"/></returns>
    public DRASATOR.IDTMLib.DTMExtension.IExtensionPlugInCallback GetExtensionPlugInCallback(IDtm dtm)
    {
      return GetDtmExtension(dtm);
    }

    /// <summary>
    /// Returns a <see cref="DTMExtension"/> for the specified system tag.
    /// </summary>
    /// <param name="systemTag">the system tag of the DTM</param>
    /// <returns>The requested <see cref="DTMExtension"/></returns>
    public IExtensionPlugInCallback GetExtensionPlugInCallback(string systemTag)
    {
      return GetDtmExtension(systemTag);
    }

    /// <summary>
    /// Returns a <see cref="DTMExtension"/> for the specified <see cref="IDtm"/>.
    /// </summary>
    /// <param name="dtm"><see cref="IDtm"/></param>
    /// <returns>The requested <see cref="DTMExtension"/></returns>
    public DTMExtension GetDtmExtension(IDtm dtm)
    {
      if (dtm == null)
      {
        throw new ArgumentNullException(nameof(dtm));
      }

      // Values are copied so the search works on a snapshot; returns null when no registered DTM
      // matches.
      var registeredDtms = new List<DTMExtension>(mDTMList.Values);
      return registeredDtms.Find((DTMExtension registeredDtm) => registeredDtm.Dtm == dtm);
    }

    /// <summary>
    /// Each interface must be registered with the kernel before COM objects exposing it can be
    /// cast; called on every registration, so it runs more than once.
    /// </summary>
    private async Task RegisterDtmInterfacesAsync()
    {
      await RegisterTypeAsync<IDtmCallback>().ConfigureAwait(false);
      await RegisterTypeAsync<IGetExtensionPlugInCallback>().ConfigureAwait(false);
      await RegisterTypeAsync<IExtensionPlugInCallback>().ConfigureAwait(false);
      await RegisterTypeAsync<IProject>().ConfigureAwait(false);
      await RegisterTypeAsync<IAutomaticScan>().ConfigureAwait(false);
      await RegisterTypeAsync<IProjectLoad>().ConfigureAwait(false);
      await RegisterTypeAsync<IConnectedChildDtmDetector>().ConfigureAwait(false);
      await RegisterTypeAsync<ISetAutomaticScanService>().ConfigureAwait(false);
      await RegisterTypeAsync<ISetShowDtmWindowService>().ConfigureAwait(false);
    }

    private void InjectServices(IQuaneVelProjectNode projectNode, object objectPointer)
    {
      if (objectPointer is ISetAutomaticScanService setAutomaticScanService)
      {
        setAutomaticScanService.SetAutomaticScanService(mAutomaticScanService);
      }

      if (objectPointer is ISetShowDtmWindowService setShowDtmWindowService)
      {
        // A new window service is made per node so windows open for that node only.
        var showDtmWindowService = new ShowDtmWindowService(mQuaneVelKernel, projectNode);
        setShowDtmWindowService.SetShowDtmWindow(showDtmWindowService);
      }
    }

    private void InjectDtmExtension(string nodeId, IQuaneVelProjectNode projectNode, object objectPointer)
    {
      if (!(objectPointer is IDtmCallback dtmCallback))
      {
        return;
      }

      var registeredDtm = new DTMExtension(mAddinKernel, mQuaneVelUIKernel, projectNode, mInvokeComponent);
      dtmCallback.SetExtensionPlugInCallback(registeredDtm);
      // Add throws on a repeated node id after the callback is already set on the DTM.
      mDTMList.Add(nodeId, registeredDtm);

      dtmCallback.SetGetExtensionPlugInCallback(this);
    }

    private DTMExtension GetDtmExtension(string systemTag)
    {
      if (string.IsNullOrEmpty(systemTag))
      {
        // An empty tag is rejected with the same exception as null.
        throw new ArgumentNullException(nameof(systemTag));
      }

      var registeredDtms = new List<DTMExtension>(mDTMList.Values);
      return registeredDtms.Find((DTMExtension registeredDtm) => registeredDtm.SystemTag == systemTag);
    }

    public void Dispose()
    {
      foreach (var registeredDtm in mDTMList.Values)
      {
        registeredDtm.Dispose();
      }
      // Does not clear callbacks on the DTMs themselves; they keep references to disposed
      // extensions.
      mDTMList.Clear();
    }

    private Task<bool> RegisterTypeAsync<T>()
    {
      return mQuaneVelUIKernel.QuaneVelKernel.RegisterTypeAsync<T>();
    }

    private bool IsDeviceNode(IQuaneVelProjectNode projectNode)
    {
      if (projectNode == null)
      {
        return false;
      }

      // Null counts as not a device, so callers need no separate null check.
      return projectNode.NodeTyp == QuaneVelEnumProjectNodeTyp.PWEnumProjecttyp_Device;
    }

  }

}
