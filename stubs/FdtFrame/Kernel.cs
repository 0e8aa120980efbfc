// Stands in for the frame application's plug-in kernel (PWID): the kernel, project, catalogue, action,
// error handler and UI kernel the frame hands to a plug-in, over the frame's own project (Frame.cs).
// Each Begin* call runs at once on the frame's GUI thread and ends through its callback. Message boxes,
// program parameters and progress windows are printed, not drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Jigfdt.Fdt100;
using PWID.Classes;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;

namespace FdtFrame
{
    /// <summary>A device type of a DTM class, from its IDtmInformation.</summary>
    class Cat : IQuaneVelCatalogueNode
    {
        public string Id { get; set; }
        public QuaneVelEnumObjectTyp ObjectTyp => default;
        public string Version => DTMVersion;
        public string Name { get; set; }
        public string Vendor { get; set; }
        public string DTMVersion { get; set; }
        public string ProgId { get; set; }
        public ReadOnlyCollection<QuaneVelProtocol> SupportedProtocols { get; set; }
        public ReadOnlyCollection<QuaneVelProtocol> RequiredProtocols { get; set; }
        public string DeviceType;
    }

    partial class Node : IQuaneVelProjectNode
    {
        public Cat Cat;
        public event EventHandler<QuaneVelEventBaseArgs> OnlineStateEvent;
        public void RaiseOnlineState() => OnlineStateEvent?.Invoke(this, new QuaneVelEventBaseArgs());

        public string Id => Tag;
        public QuaneVelEnumObjectTyp ObjectTyp => default;
        public string Version => CatalogueObject?.Version;
        public QuaneVelEnumProjectNodeTyp NodeTyp => IsChannel ? QuaneVelEnumProjectNodeTyp.Composite : QuaneVelEnumProjectNodeTyp.DTM;
        public QuaneVelEnumNodeOnlineState OnlineState => Online ? QuaneVelEnumNodeOnlineState.Online : QuaneVelEnumNodeOnlineState.Offline;
        public string Tagname => IsChannel && Tag.StartsWith(Up.Tag + "/") ? Tag.Substring(Up.Tag.Length + 1) : Tag;
        public ReadOnlyCollection<IQuaneVelProjectNode> Parents => Frame.List<IQuaneVelProjectNode>(Up == null ? new Node[0] : new[] { Up });
        public ReadOnlyCollection<IQuaneVelProjectNode> Children => Frame.List<IQuaneVelProjectNode>(Frame.Current.nodes.Where(x => x.Up == this));
        public IQuaneVelCatalogueNode CatalogueObject => Cat ?? Frame.Current.Catalogue().FirstOrDefault(c => c.ProgId == ProgId);
        public object ObjectPointer => Dtm;

        public IAsyncResult BeginGetObjectPointer(string guid, AsyncCallback callback, object state) => Frame.Do(() => Dtm, callback, state);
        public object EndGetObjectPointer(IAsyncResult asyncResult) => Frame.End<object>(asyncResult);
        public IAsyncResult BeginReleaseObjectPointer(string guid, AsyncCallback callback, object state) => Frame.Do(() => true, callback, state);
        public bool EndReleaseObjectPointer(IAsyncResult asyncResult) => Frame.End<bool>(asyncResult);
        // The system tag a DTM got in Environment stays; this frame renames nothing.
        public IAsyncResult BeginSetTagname(string guid, string tagname, AsyncCallback callback, object state) => Frame.Do(() => false, callback, state);
        public bool EndSetTagname(IAsyncResult asyncResult) => Frame.End<bool>(asyncResult);
        public IAsyncResult BeginGetMenu(QuaneVelEnumMenuTyp typ, AsyncCallback callback, object state) =>
            Frame.Do(() => Frame.List((typ == QuaneVelEnumMenuTyp.OBJECT ? Functions() : Enumerable.Empty<QuaneVelMenuItem>())
                .Concat(Frame.Current.addins.SelectMany(a => Frame.Current.Wait(a.BeginGetMenu(typ, this, null, null), a.EndGetMenu) ?? Enumerable.Empty<QuaneVelMenuItem>()))), callback, state);

        /// <summary>The DTM's functions as menu items (info: the function id): a standard function of an online
        /// application (fdtOnline*, fdtObserve, fdtDiagnosis) is the online parameter UI, another one the standard UI.</summary>
        internal IEnumerable<QuaneVelMenuItem> Functions()
        {
            if (IsChannel) return Enumerable.Empty<QuaneVelMenuItem>();
            var functions = new XmlDocument();
            functions.LoadXml(((IDtm)Dtm).GetFunctions(""));
            return functions.SelectNodes("//*[local-name()='Function' or local-name()='StandardFunction']").Cast<XmlElement>().Select(f =>
            {
                var application = (f.SelectSingleNode(".//@applicationId")?.Value ?? "");
                var type = f.LocalName != "StandardFunction" ? QuaneVelEnumUserinterfaceType.Action
                    : application.StartsWith("fdtOnline") || application == "fdtObserve" || application == "fdtDiagnosis" ? QuaneVelEnumUserinterfaceType.QuanevelUiOnlineParameter
                    : QuaneVelEnumUserinterfaceType.QuanevelUiStandard;
                return new QuaneVelMenuItem(true, f.GetAttribute("fdt:name"), false, true, null, f.GetAttribute("help"), type, f.GetAttribute("functionId"));
            }).ToList();
        }
        public ReadOnlyCollection<QuaneVelMenuItem> EndGetMenu(IAsyncResult asyncResult) => Frame.End<ReadOnlyCollection<QuaneVelMenuItem>>(asyncResult);
    }

    /// <summary>A progress window of a plug-in, printed.</summary>
    class Win : IQuaneVelWindow
    {
        public string Id { get; } = Guid.NewGuid().ToString("B");
        public QuaneVelEnumObjectTyp ObjectTyp => default;
        public string Version => "1.0";
        public event EventHandler<QuaneVelEventWindowArgs> LoadedEvent;
        public event EventHandler<QuaneVelEventActionBaseArgs> UnloadEvent;
        public event EventHandler<QuaneVelEventCancelBaseArgs> UnloadValidEvent;

        public IAsyncResult BeginSetCaption(string guid, string caption, AsyncCallback callback, object state) => Frame.Do(() => { Frame.Ev("Window.SetCaption", caption); return true; }, callback, state);
        public bool EndSetCaption(IAsyncResult asyncResult) => Frame.End<bool>(asyncResult);
        public IAsyncResult BeginProgress(float progress, string stateText, AsyncCallback callback, object state) => Frame.Do(() => { Frame.Ev("Window.Progress", progress, stateText); return null; }, callback, state);
        public void EndProgress(IAsyncResult asyncResult) => Frame.End<object>(asyncResult);
        public IAsyncResult BeginUnload(string guid, AsyncCallback callback, object state) => Frame.Do(() =>
        {
            var v = new QuaneVelEventCancelBaseArgs();
            UnloadValidEvent?.Invoke(this, v);
            if (v.Cancel) return false;
            Frame.Ev("Window.Unload");
            UnloadEvent?.Invoke(this, new QuaneVelEventActionBaseArgs { Success = true });
            return true;
        }, callback, state);
        public bool EndUnload(IAsyncResult asyncResult) => Frame.End<bool>(asyncResult);
    }

    partial class Frame : IQuaneVelUIKernel, IQuaneVelKernel, IQuaneVelAction, IQuaneVelProject, IQuaneVelCatalogue, IQuaneVelErrorHandler,
        IQuaneVelGUIThreadInvoker, IQuaneVelProgramParameter
    {
        internal readonly List<IQuaneVelAddinKernel> addins = new List<IQuaneVelAddinKernel>();
        readonly List<Tuple<IQuaneVelAddinKernel, QuaneVelMenuItem>> menus = new List<Tuple<IQuaneVelAddinKernel, QuaneVelMenuItem>>();
        List<Cat> cats;

        internal static ReadOnlyCollection<T> List<T>(IEnumerable<T> items) => items.ToList().AsReadOnly();

        /// <summary>Runs op on the GUI thread; the returned result completes at once and is handed to the callback.</summary>
        internal static IAsyncResult Do(Func<object> op, AsyncCallback callback, object state)
        {
            var t = new Task<object>(s => Current.OnUi(op), state);
            t.RunSynchronously();
            callback?.Invoke(t);
            return t;
        }

        internal static T End<T>(IAsyncResult r) => (T)((Task<object>)r).GetAwaiter().GetResult();

        /// <summary>Waits for a plug-in's call, keeping the GUI thread running.</summary>
        internal T Wait<T>(IAsyncResult r, Func<IAsyncResult, T> end)
        {
            while (!r.IsCompleted) Pump(0);
            return end(r);
        }

        /// <summary>Device types of every DTM class found, from IDtmInformation.GetInformation.</summary>
        internal List<Cat> Catalogue()
        {
            if (cats != null) return cats;
            cats = new List<Cat>();
            foreach (var p in ProgIds().Where(p => typeof(IDtm).IsAssignableFrom(p.Value) && typeof(IDtmInformation).IsAssignableFrom(p.Value)))
            {
                XmlDocument d;
                try { d = Xml(((IDtmInformation)Activator.CreateInstance(p.Value)).GetInformation()); }
                catch (Exception e) { Console.WriteLine($"catalogue: {p.Key}: {e.GetBaseException().Message}"); continue; }
                foreach (XmlElement t in d.GetElementsByTagName("DtmDeviceType", "*"))
                {
                    var v = t.GetElementsByTagName("VersionInformation", "*").OfType<XmlElement>().FirstOrDefault();
                    ReadOnlyCollection<QuaneVelProtocol> Protocols(string kind) => List(t.GetElementsByTagName("BusCategory", "*").OfType<XmlElement>()
                        .Where(b => b.GetElementsByTagName("CommunicationTypeEntry", "*").OfType<XmlElement>().Any(e => e.GetAttribute("communicationType") == kind))
                        .Select(b => new QuaneVelProtocol(b.GetAttribute("busCategory"))));
                    cats.Add(new Cat
                    {
                        Id = p.Key + "#" + cats.Count, ProgId = p.Key, Name = v?.GetAttribute("name"), Vendor = v?.GetAttribute("vendor"), DTMVersion = v?.GetAttribute("version"),
                        SupportedProtocols = Protocols("supported"), RequiredProtocols = Protocols("required"), DeviceType = "<FDT>" + t.OuterXml + "</FDT>"
                    });
                }
            }
            return cats;
        }

        /// <summary>Loads a plug-in class, initialises it and prints its menus.</summary>
        void Plugin(string typeName)
        {
            ProgIds();
            var type = Type.GetType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(typeName)).FirstOrDefault(x => x != null)
                ?? throw new ArgumentException("no type " + typeName);
            var a = (IQuaneVelAddinKernel)Activator.CreateInstance(type);
            addins.Add(a);
            Say(typeName + " Initialise", Wait(a.BeginInitialise(this, null, null), a.EndInitialise));
            Say(typeName + " SetLanguage", Wait(a.BeginSetLanguage(Language, null, null), a.EndSetLanguage));
            InitialiseFinishedEvent?.Invoke(this, new QuaneVelEventBaseArgs());
            foreach (QuaneVelEnumMenuTyp m in Enum.GetValues(typeof(QuaneVelEnumMenuTyp)))
                foreach (var i in Wait(a.BeginGetMenu(m, null, null, null), a.EndGetMenu) ?? Enumerable.Empty<QuaneVelMenuItem>())
                {
                    menus.Add(Tuple.Create(a, i));
                    Console.WriteLine($"menu {m}: {i.Text} ({i.UiTyp} {i.UiTypInfo}){(i.Enabled ? "" : " disabled")}");
                }
        }

        void Menu(string text)
        {
            var m = menus.FirstOrDefault(x => x.Item2.Text == text) ?? throw new ArgumentException("no menu item " + text);
            Start(m.Item1, m.Item2.UiTyp, m.Item2.UiTypInfo);
        }

        string Start(IQuaneVelAddinKernel a, QuaneVelEnumUserinterfaceType type, string info)
        {
            var r = Wait(a.BeginStartApplication(type, info, null, null), a.EndStartApplication);
            Say($"StartApplication {type} {info}", r);
            return r;
        }

        /// <summary>Opens a DTM's function: the one given, else its first standard function of the UI type asked
        /// for, else its first standard function (the standard UI).</summary>
        string Show(Node n, QuaneVelEnumUserinterfaceType type, string functionId)
        {
            var items = n.Functions().Where(i => i.UiTyp != QuaneVelEnumUserinterfaceType.Action).ToList();
            var item = string.IsNullOrEmpty(functionId) ? items.FirstOrDefault(i => i.UiTyp == type) ?? items.FirstOrDefault() : null;
            Ev("ShowWindow", n.Tag, type, functionId);
            return Open(n, Call(item?.UiTypInfo ?? functionId));
        }

        Node NodeOf(string id) => Find(id) ?? throw new ArgumentException("no project node " + id);
        Node Channel(Node p) => p.IsChannel ? p : nodes.First(x => x.IsChannel && x.Up == p);
        IEnumerable<Node> Dtms(Node n, bool withChildren) => new[] { n }.Concat(withChildren ? Below(n) : new Node[0]).Where(x => !x.IsChannel);

        // ---- IQuaneVelUIKernel, IQuaneVelKernel ----

        public string Id => "FdtFrame";
        public QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.PluginManager;
        public string Version => "5.0";
        public event EventHandler<QuaneVelEventBaseArgs> InitialiseFinishedEvent;
        public IQuaneVelKernel QuaneVelKernel => this;
        public IQuaneVelGUIThreadInvoker GUIThreadInvoker => this;
        public ReadOnlyCollection<IQuaneVelAddinKernel> AddinCollection => List(addins);
        public ReadOnlyCollection<IQuaneVelWindow> WindowCollection => List(new IQuaneVelWindow[0]);
        public IQuaneVelProgramParameter ProgramParameter => this;
        public IQuaneVelAction Action => this;
        public IQuaneVelProject Project => this;
        IQuaneVelCatalogue IQuaneVelKernel.Catalogue => this;
        public IQuaneVelErrorHandler ErrorHandler => this;
        public IQuaneVelUIKernel UserInterface => this;

        public IAsyncResult BeginRegisterType(Type type, AsyncCallback callback, object state) => Do(() => { Ev("RegisterType", type); return true; }, callback, state);
        public bool EndRegisterType(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public IAsyncResult BeginShowMessageBox(string guid, IQuaneVelDescriptor src, string message, string title, QuaneVelEnumMessageTypes type, AsyncCallback callback, object state) => Do(() =>
        {
            string answer = answers.Count > 0 ? answers.Dequeue() : "buttonOk";
            Ev("MessageBox", src?.Id, title, message, type, "-> " + answer);
            return answer == "buttonNo" || answer == "buttonCancel" ? QuaneVelEnumMessageReturn.MsgNoOrCancel : QuaneVelEnumMessageReturn.MsgYesOrOK;
        }, callback, state);
        public QuaneVelEnumMessageReturn EndShowMessageBox(IAsyncResult asyncResult) => End<QuaneVelEnumMessageReturn>(asyncResult);

        public IAsyncResult BeginShowProgressWindow(string guid, IQuaneVelDescriptor src, string title, EventHandler<QuaneVelEventWindowArgs> loaded, AsyncCallback callback, object state) => Do(() =>
        {
            Ev("ProgressWindow", src?.Id, title);
            // The window raises its loaded event: it is the sender and the argument's window.
            var window = new Win();
            loaded?.Invoke(window, new QuaneVelEventWindowArgs { Window = window });
            return true;
        }, callback, state);
        public bool EndShowProgressWindow(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public IAsyncResult BeginShowWindow(string guid, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uiType, string typeInfo, AsyncCallback callback, object state) =>
            Do(() => src is IQuaneVelAddinKernel a ? Start(a, uiType, typeInfo) : src is Node n ? Show(n, uiType, typeInfo) : "", callback, state);
        public string EndShowWindow(IAsyncResult asyncResult) => End<string>(asyncResult);

        public IAsyncResult BeginSetParameter(string guid, string xml, AsyncCallback callback, object state) => Do(() => { Ev("SetParameter", xml); return true; }, callback, state);
        public bool EndSetParameter(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public bool InvokeRequired => ui.InvokeRequired;
        public IAsyncResult BeginInvoke(Delegate method, object[] args) => ui.BeginInvoke(method, args);
        public object Invoke(Delegate method, object[] args) => ui.Invoke(method, args);

        public event EventHandler<QuaneVelEventActionErrorDescriptorArgs> AddEvent;
        public IAsyncResult BeginAdd(string guid, IQuaneVelDescriptor src, string error, AsyncCallback callback, object state) => Do(() =>
        {
            Ev("ErrorHandler.Add", src?.Id, error);
            AddEvent?.Invoke(this, new QuaneVelEventActionErrorDescriptorArgs { Error = new QuaneVelErrorDescriptor(error), Success = true });
            return true;
        }, callback, state);
        public bool EndAdd(IAsyncResult asyncResult) => End<bool>(asyncResult);

        ReadOnlyCollection<IQuaneVelCatalogueNode> IQuaneVelCatalogue.Collection => List<IQuaneVelCatalogueNode>(Catalogue());

        // ---- IQuaneVelAction ----

        public event EventHandler<QuaneVelEventActionProjectArgs> OpenProjectEvent, NewProjectEvent;
        public event EventHandler<QuaneVelEventCancelBaseArgs> ScanDeviceCatalogueValidEvent;
        public event EventHandler<QuaneVelEventBeforeActionProjectArgs> BeforeOpenProjectEvent, BeforeNewProjectEvent;

        /// <summary>Closes the current project, then loads the file; plug-ins hear of each loaded node and of the opened project.</summary>
        public IAsyncResult BeginOpenProject(string guid, string projectFile, QuaneVelEnumSaveMode saveMode, AsyncCallback callback, object state) => Do(() =>
        {
            Clear();
            BeforeOpenProjectEvent?.Invoke(this, new QuaneVelEventBeforeActionProjectArgs());
            Load(projectFile);
            OpenProjectEvent?.Invoke(this, new QuaneVelEventActionProjectArgs { Success = true });
            return true;
        }, callback, state);
        public bool EndOpenProject(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public IAsyncResult BeginNewProject(string guid, string projectFile, QuaneVelEnumSaveMode saveMode, AsyncCallback callback, object state) => Do(() =>
        {
            BeforeNewProjectEvent?.Invoke(this, new QuaneVelEventBeforeActionProjectArgs());
            Clear();
            NewProjectEvent?.Invoke(this, new QuaneVelEventActionProjectArgs { Success = true });
            return true;
        }, callback, state);
        public bool EndNewProject(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public IAsyncResult BeginSaveProject(string guid, string projectFile, bool safeCopy, AsyncCallback callback, object state) => Do(() => { Save(projectFile); return true; }, callback, state);
        public bool EndSaveProject(IAsyncResult asyncResult) => End<bool>(asyncResult);

        // ---- IQuaneVelProject ----

        public event EventHandler<QuaneVelEventActionProjectNodeArgs> AddProjectNodeEvent, RemoveProjectNodeEvent, ConnectNodeEvent, DisconnectNodeEvent, DownloadNodeEvent, UploadNodeEvent;
        public event EventHandler<QuaneVelEventCancelBaseArgs> AddProjectNodeValidEvent;
        public event EventHandler<QuaneVelEventCancelProjectNodeArgs> RemoveProjectNodeValidEvent, DisconnectProjectNodeValidEvent;

        ReadOnlyCollection<IQuaneVelProjectNode> IQuaneVelProject.Collection => List<IQuaneVelProjectNode>(nodes);
        public IQuaneVelProjectNode GetProjectNode(string id) => Find(id);

        void Raise(EventHandler<QuaneVelEventActionProjectNodeArgs> e, Node n, bool ok) => e?.Invoke(this, new QuaneVelEventActionProjectNodeArgs { ProjectNode = n, Success = ok });

        bool Valid(EventHandler<QuaneVelEventCancelProjectNodeArgs> e, Node n)
        {
            var v = new QuaneVelEventCancelProjectNodeArgs { ProjectNode = n };
            e?.Invoke(this, v);
            return !v.Cancel;
        }

        public IAsyncResult BeginAddProjectNodeFromCatalogue(string guid, string parentId, string catalogueId, AsyncCallback callback, object state) =>
            BeginAddProjectNodeFromCatalogue(guid, parentId, catalogueId, false, callback, state);

        /// <summary>Adds the catalogue's DTM under a DTM node (its first channel) or a channel node; empty parentId for a root.</summary>
        public IAsyncResult BeginAddProjectNodeFromCatalogue(string guid, string parentId, string catalogueId, bool quiet, AsyncCallback callback, object state) => Do(() =>
        {
            var v = new QuaneVelEventCancelBaseArgs();
            AddProjectNodeValidEvent?.Invoke(this, v);
            if (v.Cancel) return "";
            var cat = Catalogue().First(c => c.Id == catalogueId);
            var channel = string.IsNullOrEmpty(parentId) ? null : Channel(NodeOf(parentId));
            var n = Add(cat.ProgId, NewTag(cat.Name), channel?.Up, channel?.ChannelNo ?? 1, null, cat.DeviceType);
            n.Cat = cat;
            Raise(AddProjectNodeEvent, n, true);
            return n.Tag;
        }, callback, state);
        public string EndAddProjectNodeFromCatalogue(IAsyncResult asyncResult) => End<string>(asyncResult);

        public IAsyncResult BeginRemoveProjectNode(string guid, string id, AsyncCallback callback, object state) => Do(() =>
        {
            var n = NodeOf(id);
            if (!Valid(RemoveProjectNodeValidEvent, n)) return false;
            Remove(n);
            Raise(RemoveProjectNodeEvent, n, true);
            return true;
        }, callback, state);
        public bool EndRemoveProjectNode(IAsyncResult asyncResult) => End<bool>(asyncResult);

        /// <summary>Puts a DTM on another channel: releases its communication and gives it the new channel's.</summary>
        public IAsyncResult BeginMoveProjectNode(string guid, string id, string newParentId, AsyncCallback callback, object state) => Do(() =>
        {
            var n = NodeOf(id);
            var channel = Channel(NodeOf(newParentId));
            var dtm = As<IDtm>(n);
            if (n.Up != null)
            {
                Say(n.Tag + " ReleaseCommunication", dtm.ReleaseCommunication());
                (n.Up.Dtm as IFdtChannelSubTopology)?.OnRemoveChild(n.Tag);
            }
            n.Up = channel;
            (channel.Dtm as IFdtChannelSubTopology)?.OnAddChild(n.Tag);
            return Online(n);
        }, callback, state);
        public bool EndMoveProjectNode(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public IAsyncResult BeginConnectNode(string guid, string id, bool withChildren, bool quiet, AsyncCallback callback, object state) => Do(() =>
        {
            var n = NodeOf(id);
            bool ok = Dtms(n, withChildren).Select(Online).ToList().All(x => x);
            Raise(ConnectNodeEvent, n, ok);
            return ok;
        }, callback, state);
        public bool EndConnectNode(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public IAsyncResult BeginDisconnectNode(string guid, string id, bool quiet, AsyncCallback callback, object state) => Do(() =>
        {
            var n = NodeOf(id);
            if (!Valid(DisconnectProjectNodeValidEvent, n)) return false;
            bool ok = As<IDtm>(n).PrepareToReleaseCommunication();
            Say(n.Tag + " PrepareToReleaseCommunication", ok);
            Raise(DisconnectNodeEvent, n, ok);
            return ok;
        }, callback, state);
        public bool EndDisconnectNode(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public IAsyncResult BeginDownloadNode(string guid, string id, bool withChildren, bool quiet, AsyncCallback callback, object state) => Do(() =>
        {
            var n = NodeOf(id);
            bool ok = Dtms(n, withChildren).Select(x => As<IDtmOnlineParameter>(x).DownloadRequest(NewId(), "")).ToList().All(x => x);
            Raise(DownloadNodeEvent, n, ok);
            return ok;
        }, callback, state);
        public bool EndDownloadNode(IAsyncResult asyncResult) => End<bool>(asyncResult);

        public IAsyncResult BeginUploadNode(string guid, string id, bool withChildren, bool quiet, AsyncCallback callback, object state) => Do(() =>
        {
            var n = NodeOf(id);
            bool ok = Dtms(n, withChildren).Select(x => As<IDtmOnlineParameter>(x).UploadRequest(NewId(), "")).ToList().All(x => x);
            Raise(UploadNodeEvent, n, ok);
            return ok;
        }, callback, state);
        public bool EndUploadNode(IAsyncResult asyncResult) => End<bool>(asyncResult);
    }
}
