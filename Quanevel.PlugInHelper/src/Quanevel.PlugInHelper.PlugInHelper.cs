/*
 * Declares delegate signatures for plug-in callbacks: listing catalogue nodes, adding or removing
 * a project child node, saving or opening a project file, and getting the loaded project. Each is
 * also given an ISynchronizeInvoke, and the ones that change the project return Task<bool>.
 */
using PWID.Interfaces;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Quanevel.PlugInHelper
{
    public delegate ReadOnlyCollection<IQuaneVelCatalogueNode> CatalogueDelegate(IQuaneVelKernel kernel, ISynchronizeInvoke invokeComponent);

    public delegate Task<bool> AddRemoveProjectNodeDelegate(IQuaneVelProject quanevelProject, string childNodeId, ISynchronizeInvoke invokeComponent);

    public delegate Task<bool> SaveProjectDelegate(string projectFile, IQuaneVelKernel kernel, ISynchronizeInvoke invokeComponent);

    public delegate Task<bool> NewOpenProjectDelegate(string projectFile, IQuaneVelKernel kernel, ISynchronizeInvoke invokeComponent);

    public delegate IQuaneVelProject LoadedProjectDelegate(IQuaneVelKernel kernel, ISynchronizeInvoke invokeComponent);
}
