// Stand-in for the frame application's plug-in API (PWID.Interfaces): the kernel, project, catalogue and
// window objects the frame hands to a plug-in, and the interfaces a plug-in implements for the frame.
// Every Begin*/End* pair follows the IAsyncResult pattern; the first string argument is a request guid.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PWID.Classes;
using PWID.Enumerations;
using PWID.EventArgs;

namespace PWID.Interfaces
{
    public interface IQuaneVelDescriptor
    {
        string Id { get; }
        QuaneVelEnumObjectTyp ObjectTyp { get; }
        string Version { get; }
    }

    public interface IQuaneVelKernel
    {
        IQuaneVelAction Action { get; }
        IQuaneVelProject Project { get; }
        IQuaneVelCatalogue Catalogue { get; }
        IQuaneVelErrorHandler ErrorHandler { get; }
        IQuaneVelUIKernel UserInterface { get; }

        IAsyncResult BeginRegisterType(Type type, AsyncCallback callback, object state);
        bool EndRegisterType(IAsyncResult asyncResult);
    }

    public interface IQuaneVelAction
    {
        event EventHandler<QuaneVelEventActionProjectArgs> OpenProjectEvent;
        event EventHandler<QuaneVelEventActionProjectArgs> NewProjectEvent;
        event EventHandler<QuaneVelEventCancelBaseArgs> ScanDeviceCatalogueValidEvent;
        event EventHandler<QuaneVelEventBeforeActionProjectArgs> BeforeOpenProjectEvent;
        event EventHandler<QuaneVelEventBeforeActionProjectArgs> BeforeNewProjectEvent;

        IAsyncResult BeginOpenProject(string guid, string projectFile, QuaneVelEnumSaveMode saveMode, AsyncCallback callback, object state);
        bool EndOpenProject(IAsyncResult asyncResult);
        IAsyncResult BeginNewProject(string guid, string projectFile, QuaneVelEnumSaveMode saveMode, AsyncCallback callback, object state);
        bool EndNewProject(IAsyncResult asyncResult);
        IAsyncResult BeginSaveProject(string guid, string projectFile, bool safeCopy, AsyncCallback callback, object state);
        bool EndSaveProject(IAsyncResult asyncResult);
    }

    public interface IQuaneVelProject
    {
        event EventHandler<QuaneVelEventActionProjectNodeArgs> AddProjectNodeEvent;
        event EventHandler<QuaneVelEventActionProjectNodeArgs> RemoveProjectNodeEvent;
        event EventHandler<QuaneVelEventCancelBaseArgs> AddProjectNodeValidEvent;
        event EventHandler<QuaneVelEventCancelProjectNodeArgs> RemoveProjectNodeValidEvent;
        event EventHandler<QuaneVelEventCancelProjectNodeArgs> DisconnectProjectNodeValidEvent;
        event EventHandler<QuaneVelEventActionProjectNodeArgs> ConnectNodeEvent;
        event EventHandler<QuaneVelEventActionProjectNodeArgs> DisconnectNodeEvent;
        event EventHandler<QuaneVelEventActionProjectNodeArgs> DownloadNodeEvent;
        event EventHandler<QuaneVelEventActionProjectNodeArgs> UploadNodeEvent;

        /// <summary>All nodes of the project, parents before their children.</summary>
        ReadOnlyCollection<IQuaneVelProjectNode> Collection { get; }

        IQuaneVelProjectNode GetProjectNode(string id);

        IAsyncResult BeginAddProjectNodeFromCatalogue(string guid, string parentId, string catalogueId, AsyncCallback callback, object state);
        IAsyncResult BeginAddProjectNodeFromCatalogue(string guid, string parentId, string catalogueId, bool quiet, AsyncCallback callback, object state);
        /// <summary>Returns the id of the new node, or an empty string.</summary>
        string EndAddProjectNodeFromCatalogue(IAsyncResult asyncResult);
        IAsyncResult BeginRemoveProjectNode(string guid, string id, AsyncCallback callback, object state);
        bool EndRemoveProjectNode(IAsyncResult asyncResult);
        IAsyncResult BeginMoveProjectNode(string guid, string id, string newParentId, AsyncCallback callback, object state);
        bool EndMoveProjectNode(IAsyncResult asyncResult);
        IAsyncResult BeginConnectNode(string guid, string id, bool withChildren, bool quiet, AsyncCallback callback, object state);
        bool EndConnectNode(IAsyncResult asyncResult);
        IAsyncResult BeginDisconnectNode(string guid, string id, bool quiet, AsyncCallback callback, object state);
        bool EndDisconnectNode(IAsyncResult asyncResult);
        IAsyncResult BeginDownloadNode(string guid, string id, bool withChildren, bool quiet, AsyncCallback callback, object state);
        bool EndDownloadNode(IAsyncResult asyncResult);
        IAsyncResult BeginUploadNode(string guid, string id, bool withChildren, bool quiet, AsyncCallback callback, object state);
        bool EndUploadNode(IAsyncResult asyncResult);
    }

    public interface IQuaneVelProjectNode : IQuaneVelDescriptor
    {
        event EventHandler<QuaneVelEventBaseArgs> OnlineStateEvent;

        QuaneVelEnumProjectNodeTyp NodeTyp { get; }
        QuaneVelEnumNodeOnlineState OnlineState { get; }
        string Tagname { get; }
        ReadOnlyCollection<IQuaneVelProjectNode> Parents { get; }
        ReadOnlyCollection<IQuaneVelProjectNode> Children { get; }
        IQuaneVelCatalogueNode CatalogueObject { get; }
        /// <summary>The node's DTM object.</summary>
        object ObjectPointer { get; }

        IAsyncResult BeginGetObjectPointer(string guid, AsyncCallback callback, object state);
        object EndGetObjectPointer(IAsyncResult asyncResult);
        IAsyncResult BeginReleaseObjectPointer(string guid, AsyncCallback callback, object state);
        bool EndReleaseObjectPointer(IAsyncResult asyncResult);
        IAsyncResult BeginSetTagname(string guid, string tagname, AsyncCallback callback, object state);
        bool EndSetTagname(IAsyncResult asyncResult);
        IAsyncResult BeginGetMenu(QuaneVelEnumMenuTyp typ, AsyncCallback callback, object state);
        ReadOnlyCollection<QuaneVelMenuItem> EndGetMenu(IAsyncResult asyncResult);
    }

    public interface IQuaneVelCatalogue
    {
        ReadOnlyCollection<IQuaneVelCatalogueNode> Collection { get; }
    }

    public interface IQuaneVelCatalogueNode : IQuaneVelDescriptor
    {
        string Name { get; }
        string Vendor { get; }
        string DTMVersion { get; }
        string ProgId { get; }
        ReadOnlyCollection<QuaneVelProtocol> SupportedProtocols { get; }
        ReadOnlyCollection<QuaneVelProtocol> RequiredProtocols { get; }
    }

    public interface IQuaneVelErrorHandler
    {
        event EventHandler<QuaneVelEventActionErrorDescriptorArgs> AddEvent;

        IAsyncResult BeginAdd(string guid, IQuaneVelDescriptor src, string error, AsyncCallback callback, object state);
        bool EndAdd(IAsyncResult asyncResult);
    }

    public interface IQuaneVelUIKernel : IQuaneVelDescriptor
    {
        event EventHandler<QuaneVelEventBaseArgs> InitialiseFinishedEvent;

        IQuaneVelKernel QuaneVelKernel { get; }
        IQuaneVelGUIThreadInvoker GUIThreadInvoker { get; }
        ReadOnlyCollection<IQuaneVelAddinKernel> AddinCollection { get; }
        ReadOnlyCollection<IQuaneVelWindow> WindowCollection { get; }
        IQuaneVelProgramParameter ProgramParameter { get; }

        IAsyncResult BeginShowMessageBox(string guid, IQuaneVelDescriptor src, string message, string title, QuaneVelEnumMessageTypes type, AsyncCallback callback, object state);
        QuaneVelEnumMessageReturn EndShowMessageBox(IAsyncResult asyncResult);
        /// <summary>The window is handed to <paramref name="loaded"/> once it is shown.</summary>
        IAsyncResult BeginShowProgressWindow(string guid, IQuaneVelDescriptor src, string title, EventHandler<QuaneVelEventWindowArgs> loaded, AsyncCallback callback, object state);
        bool EndShowProgressWindow(IAsyncResult asyncResult);
        /// <summary>Ends with the container name of the window, or an empty string.</summary>
        IAsyncResult BeginShowWindow(string guid, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uiType, string typeInfo, AsyncCallback callback, object state);
        string EndShowWindow(IAsyncResult asyncResult);
    }

    public interface IQuaneVelProgramParameter
    {
        /// <summary>Applies a program parameter XML document (menus, tool bars, views).</summary>
        IAsyncResult BeginSetParameter(string guid, string xml, AsyncCallback callback, object state);
        bool EndSetParameter(IAsyncResult asyncResult);
    }

    public interface IQuaneVelGUIThreadInvoker
    {
        bool InvokeRequired { get; }
        IAsyncResult BeginInvoke(Delegate method, object[] args);
        object Invoke(Delegate method, object[] args);
    }

    public interface IQuaneVelWindow : IQuaneVelDescriptor
    {
        event EventHandler<QuaneVelEventWindowArgs> LoadedEvent;
        event EventHandler<QuaneVelEventActionBaseArgs> UnloadEvent;
        event EventHandler<QuaneVelEventCancelBaseArgs> UnloadValidEvent;

        IAsyncResult BeginSetCaption(string guid, string caption, AsyncCallback callback, object state);
        bool EndSetCaption(IAsyncResult asyncResult);
        /// <summary>progress is 0.0 to 1.0; a negative value hides the progress bar.</summary>
        IAsyncResult BeginProgress(float progress, string stateText, AsyncCallback callback, object state);
        void EndProgress(IAsyncResult asyncResult);
        IAsyncResult BeginUnload(string guid, AsyncCallback callback, object state);
        bool EndUnload(IAsyncResult asyncResult);
    }

    /// <summary>Implemented by a plug-in; the frame drives it.</summary>
    public interface IQuaneVelAddinKernel
    {
        event EventHandler<QuaneVelEventMenuChangedArgs> MenuChangedEvent;

        int Language { get; }
        QuaneVelEnumAddinTyp AddinTyp { get; }

        IAsyncResult BeginInitialise(IQuaneVelUIKernel kernel, AsyncCallback callback, object state);
        bool EndInitialise(IAsyncResult asyncResult);
        IAsyncResult BeginSetLanguage(int languageid, AsyncCallback callback, object state);
        bool EndSetLanguage(IAsyncResult asyncResult);
        IAsyncResult BeginGetMenu(QuaneVelEnumMenuTyp typ, IQuaneVelProjectNode node, AsyncCallback callback, object state);
        ReadOnlyCollection<QuaneVelMenuItem> EndGetMenu(IAsyncResult asyncResult);
        IAsyncResult BeginStartApplication(QuaneVelEnumUserinterfaceType typ, string typinfo, AsyncCallback callback, object state);
        string EndStartApplication(IAsyncResult asyncResult);
        IAsyncResult BeginTerminateApplication(string refid, AsyncCallback callback, object state);
        bool EndTerminateApplication(IAsyncResult asyncResult);
        IAsyncResult BeginUnload(AsyncCallback callback, object state);
        bool EndUnload(IAsyncResult asyncResult);
    }

    /// <summary>Implemented by a plug-in that describes its user interfaces.</summary>
    public interface IQuaneVelControlInformation
    {
        IAsyncResult BeginGetUserInterfaceInfo(QuaneVelEnumUserinterfaceType type, string typinfo, AsyncCallback callback, object state);
        QuaneVelUserInterfaceInformation EndGetUserInterfaceInfo(IAsyncResult asyncResult);
    }
}
