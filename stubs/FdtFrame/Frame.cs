// Stands in for the FDT 1.2 frame application that hosts the DTMs (its plug-in kernel: Kernel.cs).
// It creates DTMs by [ProgId] from the built assemblies, drives them through the FDT interfaces as a
// script says, and prints what they answer and every event they send. Usage: FdtFrame.exe <script>
// One command a line, '#' starts a comment; DTM assemblies are searched in this program's folder,
// in the folders of $FDTFRAME_PATH and in those named by 'path':
//   path <dir>                                add <ProgId> <tag> [<parent-tag> [<channel no, 1>]]
//   online|offline <tag>                      upload|download <tag>
//   params <tag> [<path>]                     functions <tag>           doc <tag> [<functionId>]
//   invoke <tag> <functionId>                 open <tag> <functionId>   screenshot <file>
//   scan <tag>                                (scan the DTM's channels and add the DTMs of the devices found)
//   save <file>   load <file>                 answer buttonOk[=<text>]|buttonCancel|buttonYes|buttonNo (next dialog or modal window; OK presses its OK button;
//                                             given while a modal window waits: for the ones after it)
//   plugin <type>   menu <text>               wait <ms>
//   field <label>   edit <label>=<value>      (the text box beside a label of the last window; edit types and presses Enter)
//   click <text>    shown <text>              (click a menu/tool bar item, button or check box of the last window, or a button of
//                                             the modal window a command opened: it runs while that window waits; is a text shown, a list's rows too)
//   select <label>=<item>                     (pick an item of the list beside a label of the last window and press Enter)
// 'save' and 'load' save and open the project as the frame's menu does: plug-ins hear of the closed and the loaded nodes.
// A '_' in a tag stands for a space.
// Exit code 1 when a command failed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;

namespace FdtFrame
{
    /// <summary>A node of the project: a DTM, or a channel of a DTM (Dtm is then the IFdtChannel).</summary>
    partial class Node
    {
        public string Tag, ProgId;
        public object Dtm;
        public Node Up;
        public int ChannelNo;
        public bool IsChannel, Online;
    }

    partial class Frame : IFdtContainer, IDtmEvents, IDtmScanEvents, IDtmSingleDeviceDataAccessEvents, IFdtActiveX, IFdtDialog, IFdtTopology
    {
        const int Language = 1033;
        const string User = "<FDT><FDTUserInformation projectName=\"FdtFrame\" userName=\"user\" userLevel=\"PlanningEngineer\"/></FDT>";
        internal static Frame Current;
        readonly List<string> dirs = new List<string> { AppDomain.CurrentDomain.BaseDirectory };
        internal readonly List<Node> nodes = new List<Node>();
        readonly Dictionary<string, Form> windows = new Dictionary<string, Form>();
        readonly Queue<string> answers = new Queue<string>();
        readonly Control ui = new Control();
        Dictionary<string, Type> progIds;
        Queue<string> script;
        Form last, waiting;
        int invokes;

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: FdtFrame <script>");
                return 2;
            }
            var frame = new Frame();
            int failed = 0;
            frame.script = new Queue<string>(File.ReadAllLines(args[0]).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")));
            while (frame.script.Count > 0)
            {
                var line = frame.script.Dequeue();
                Console.WriteLine("> " + line);
                try { frame.Run(line); }
                catch (Exception e)
                {
                    failed++;
                    if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                    Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                }
                frame.Pump(0);
            }
            Console.Out.Flush();
            Environment.Exit(failed == 0 ? 0 : 1);
            return 0;
        }

        Frame()
        {
            Current = this;
            ui.CreateControl();
            var handle = ui.Handle;
            dirs.AddRange((Environment.GetEnvironmentVariable("FDTFRAME_PATH") ?? "").Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(Path.GetFullPath));
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                var file = dirs.SelectMany(d => new[] { Path.Combine(d, name + ".dll"), Path.Combine(d, name + ".exe") }).FirstOrDefault(File.Exists);
                return Loaded(name) ?? (file == null ? null : Assembly.LoadFrom(file));
            };
            var dialogs = new System.Windows.Forms.Timer { Interval = 300 };
            dialogs.Tick += (s, e) => AnswerDialog();
            dialogs.Start();
        }

        /// <summary>Answers a modal window a DTM or plug-in opened with the script's next answer, as a user
        /// does (OK: its accept button); without an answer it stays open (answers given while it waits are for the next windows).</summary>
        void AnswerDialog()
        {
            var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
            if (dialog == null)
            {
                waiting = null;
                return;
            }
            if (answers.Count == 0 || dialog == waiting)
            {
                // While the modal window waits, the script goes on as a user does: a click on one of its buttons,
                // or the answers for the dialogs that follow it.
                string next = script?.Count > 0 ? script.Peek() : "", click = next.StartsWith("click ") ? next.Substring(6).Trim() : null;
                if (click != null && All(dialog).OfType<Button>().Any(b => b.Visible && b.Text.Replace("&", "") == click))
                {
                    Console.WriteLine("> " + script.Dequeue());
                    Later(() => Click(click, dialog));
                }
                else if (next.StartsWith("answer "))
                {
                    Console.WriteLine("> " + next);
                    Run(script.Dequeue());
                    waiting = dialog;
                }
                return;
            }
            string answer = answers.Dequeue();
            Ev("Dialog", dialog.Text, answer);
            // "buttonOk=<text>" types the text into the window's first text field (a file dialog's name) first;
            // a number field (NumericUpDown) takes it when Enter is pressed, as a user does.
            if (answer.Contains('='))
            {
                var field = All(dialog).First(c => c.Visible && (c is TextBox || c is ComboBox b && b.DropDownStyle == ComboBoxStyle.DropDown));
                field.Text = answer.Substring(answer.IndexOf('=') + 1);
                if (field.Parent is UpDownBase) PressEnter(field);
                answer = answer.Remove(answer.IndexOf('='));
            }
            // OK: the window's accept button, else its button labelled OK, as a user presses it.
            var ok = dialog.AcceptButton ?? All(dialog).OfType<Button>().FirstOrDefault(b => b.Visible && b.Enabled && b.Text.Replace("&", "").Trim().Equals("OK", StringComparison.OrdinalIgnoreCase));
            if (answer == "buttonOk" && ok != null) ok.PerformClick();
            else dialog.DialogResult = answer == "buttonCancel" ? DialogResult.Cancel : answer == "buttonYes" ? DialogResult.Yes : answer == "buttonNo" ? DialogResult.No : DialogResult.OK;
        }

        void Run(string line)
        {
            var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(a[0].Length).Trim();
            switch (a[0])
            {
                case "path": dirs.Add(Path.GetFullPath(rest)); progIds = null; cats = null; break;
                case "add": Add(a[1], a[2], a.Length > 3 ? Dtm(a[3]) : null, a.Length > 4 ? int.Parse(a[4]) : 1, null, null); break;
                case "online": Online(Dtm(a[1])); break;
                case "offline": Say(a[1] + " PrepareToReleaseCommunication", As<IDtm>(Dtm(a[1])).PrepareToReleaseCommunication()); break;
                case "upload": { var id = NewId(); Say($"{a[1]} UploadRequest {id}", As<IDtmOnlineParameter>(Dtm(a[1])).UploadRequest(id, "")); break; }
                case "download": { var id = NewId(); Say($"{a[1]} DownloadRequest {id}", As<IDtmOnlineParameter>(Dtm(a[1])).DownloadRequest(id, "")); break; }
                case "params": Say(a[1] + " GetParameters", As<IDtmParameter>(Dtm(a[1])).GetParameters(a.Length > 2 ? a[2] : "")); break;
                case "functions": Say(a[1] + " GetFunctions", As<IDtm>(Dtm(a[1])).GetFunctions("")); break;
                case "doc": Say(a[1] + " GetDocumentation", As<IDtmDocumentation>(Dtm(a[1])).GetDocumentation(a.Length > 2 ? Call(a[2]) : "")); break;
                case "invoke": { var id = NewId(); Say($"{a[1]} InvokeFunctionRequest {id}", As<IDtm>(Dtm(a[1])).InvokeFunctionRequest(id, Call(a[2]))); break; }
                case "scan": Scan(Dtm(a[1])); break;
                case "open": Open(Dtm(a[1]), Call(a[2])); break;
                case "screenshot": Screenshot(rest); break;
                case "field": Say("field " + rest, Field(rest).Text); break;
                case "click": Click(rest); break;
                case "select": Select(rest.Substring(0, rest.LastIndexOf('=')), rest.Substring(rest.LastIndexOf('=') + 1)); break;
                case "shown": Pump(500); Say("shown " + rest, All(last ?? throw new InvalidOperationException("no window is open")).Any(c => c.Visible && (c.Text.Contains(rest) ||
                    c is ListView l && l.Items.Cast<ListViewItem>().Any(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text.Contains(rest)))))); break;
                case "edit": Edit(rest.Substring(0, rest.LastIndexOf('=')), rest.Substring(rest.LastIndexOf('=') + 1)); break;
                case "save": End<bool>(BeginSaveProject(null, rest, false, null, null)); break;
                case "load": End<bool>(BeginOpenProject(null, rest, default, null, null)); break;
                case "answer": answers.Enqueue(a[1]); break;
                case "plugin": Plugin(a[1]); break;
                case "menu": Menu(rest); break;
                case "wait": Pump(int.Parse(a[1])); break;
                default: throw new ArgumentException("unknown command " + a[0]);
            }
        }

        static void Say(string what, object result) => Console.WriteLine(what + ": " + result);
        internal static void Ev(string name, params object[] a) => Console.WriteLine("event " + name + "(" + string.Join(", ", a) + ")");
        string NewId() => "invoke-" + ++invokes;
        static string Call(string functionId) =>
            "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" xmlns:func=\"x-schema:DTMFunctionsSchema.xml\"><FDTFunctionCall func:functionId=\"" + functionId + "\"/></FDT>";
        static XmlDocument Xml(string s)
        {
            var d = new XmlDocument();
            d.LoadXml(s);
            return d;
        }

        Node Find(string tag) => nodes.FirstOrDefault(x => x.Tag == tag);
        /// <summary>A DTM by its tag; in a script '_' stands for a space of the tag ("DRASATOR_PD20E_DTM_1").</summary>
        Node Dtm(string tag) => nodes.FirstOrDefault(x => !x.IsChannel && (x.Tag == tag || x.Tag == tag.Replace('_', ' '))) ?? throw new ArgumentException("no DTM with tag " + tag);
        static T As<T>(Node n) where T : class => n.Dtm as T ?? throw new InvalidOperationException(n.Tag + " does not implement " + typeof(T).Name);
        static IFdtCommunication Comm(Node n) => n.Up?.Dtm as IFdtCommunication ?? throw new InvalidOperationException(n.Tag + " has no parent channel");
        IEnumerable<Node> Below(Node n) => nodes.Where(x => x.Up == n).ToList().SelectMany(x => new[] { x }.Concat(Below(x)));

        T OnUi<T>(Func<T> f) => ui.InvokeRequired ? (T)ui.Invoke(f) : f();
        void Later(Action f) => ui.BeginInvoke(() =>
        {
            try { f(); }
            catch (Exception e) { Console.WriteLine($"error: {e.GetType().Name}: {e.Message}"); }
        });

        void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (DateTime.Now < end);
        }

        // ---- DTM classes by [ProgId] ----

        static Assembly Loaded(string name) => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == name);

        Dictionary<string, Type> ProgIds()
        {
            if (progIds == null)
            {
                progIds = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                foreach (var file in dirs.Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, "*.dll").Concat(Directory.GetFiles(d, "*.exe"))))
                {
                    Type[] types;
                    try { types = (Loaded(AssemblyName.GetAssemblyName(file).Name) ?? Assembly.LoadFrom(file)).GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    catch (Exception) { continue; } // not a managed assembly
                    foreach (var t in types)
                    {
                        try
                        {
                            var p = t.GetCustomAttribute<ProgIdAttribute>();
                            if (p != null && !progIds.ContainsKey(p.Value)) progIds[p.Value] = t;
                        }
                        catch (Exception) { } // attribute of a type that can't be loaded
                    }
                }
            }
            return progIds;
        }

        object Create(string progId)
        {
            if (!ProgIds().TryGetValue(progId, out var type)) throw new ArgumentException($"no class with [ProgId(\"{progId}\")] in {string.Join(", ", dirs)}");
            return Activator.CreateInstance(type);
        }

        // ---- the FDT start sequence, channels, user controls ----

        /// <summary>Creates a DTM (new when data is null, else loaded from its persist data) and starts it.</summary>
        Node Add(string progId, string tag, Node parent, int channelNo, byte[] data, string deviceType)
        {
            if (Find(tag) != null) throw new ArgumentException("tag " + tag + " is in use");
            Node up = null;
            if (parent != null)
            {
                up = nodes.FirstOrDefault(x => x.IsChannel && x.Up == parent && x.ChannelNo == channelNo) ?? throw new ArgumentException(parent.Tag + " has no channel " + channelNo);
                // A child loaded with the project is already in the topology: the channel isn't asked again.
                if (data == null && up.Dtm is IFdtChannelSubTopology st && !st.ValidateAddChild(tag)) throw new InvalidOperationException(up.Tag + " refuses the child " + tag);
            }
            var n = new Node { Tag = tag, ProgId = progId, Dtm = Create(progId), Up = up };
            var dtm = As<IDtm>(n);
            nodes.Add(n);
            try
            {
                if (data == null) (n.Dtm as UCOMIPersistStreamInit)?.InitNew();
                else (n.Dtm as UCOMIPersistStreamInit)?.Load(new ComStream(new MemoryStream(data)));
                Say(tag + " Environment", dtm.Environment(tag, this));
                if (data == null)
                {
                    if (deviceType == null && n.Dtm is IDtmInformation info)
                    {
                        var t = Xml(info.GetInformation()).GetElementsByTagName("DtmDeviceType", "*");
                        deviceType = t.Count > 0 ? "<FDT>" + t[0].OuterXml + "</FDT>" : "";
                    }
                    Say(tag + " InitNew", dtm.InitNew(deviceType ?? ""));
                }
                Say(tag + " SetLanguage", dtm.SetLanguage(Language));
                Say(tag + " Config", dtm.Config(User));
            }
            catch
            {
                nodes.Remove(n);
                throw;
            }
            if (n.Dtm is IDtmChannel channels)
            {
                var list = channels.GetChannels();
                for (int i = 1; i <= list.Count; i++)
                {
                    object k = i;
                    var c = list.get_Item(ref k);
                    nodes.Add(new Node { Tag = c.GetChannelPath(), Dtm = c, Up = n, ChannelNo = i, IsChannel = true });
                    Say($"{tag} channel {i}", c.GetChannelPath());
                }
            }
            // A child goes online when it is connected ('online', a plug-in's ConnectNode), not when it is added or loaded.
            if (up != null && data == null) (up.Dtm as IFdtChannelSubTopology)?.OnAddChild(tag);
            return n;
        }

        bool Online(Node n)
        {
            // A root DTM (a comm DTM on the PC's own ports) has no parent channel and gets none.
            bool ok = As<IDtm>(n).SetCommunication(n.Up == null ? null : Comm(n));
            Say(n.Tag + " SetCommunication", ok);
            return ok;
        }

        void Remove(Node n)
        {
            foreach (var c in nodes.Where(x => x.Up == n).ToList()) Remove(c);
            if (!n.IsChannel)
            {
                (n.Up?.Dtm as IFdtChannelSubTopology)?.OnRemoveChild(n.Tag);
                Say(n.Tag + " PrepareToRelease", As<IDtm>(n).PrepareToRelease());
            }
            nodes.Remove(n);
        }

        string Open(Node n, string functionCall)
        {
            var progId = As<IDtmActiveXInformation>(n).GetActiveXProgId(functionCall);
            var control = Create(progId) as Control ?? throw new InvalidOperationException(progId + " is not a control");
            string id = NewId();
            var form = new Form { Text = n.Tag + " - " + progId, ClientSize = new Size(1024, 768), StartPosition = FormStartPosition.Manual };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.FormClosed += (s, e) =>
            {
                windows.Remove(id);
                Say(id + " PrepareToRelease", ((IDtmActiveXControl)control).PrepareToRelease());
            };
            windows[id] = last = form;
            form.Show();
            Say($"{n.Tag} {progId} Init {id}", ((IDtmActiveXControl)control).Init(id, functionCall, (IDtm)n.Dtm));
            return id;
        }

        readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> scanResponses = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

        /// <summary>
        /// Scans the channels of a DTM as a frame does: IFdtChannelScan.ScanRequest, the answer in
        /// OnScanResponse; for each device it names (its type id), the catalogue's DTM whose
        /// IDtmInformation2 device identification holds that type id is added under the channel.
        /// </summary>
        void Scan(Node n)
        {
            foreach (var channel in nodes.Where(x => x.IsChannel && x.Up == n && x.Dtm is IFdtChannelScan).ToList())
            {
                string id = NewId(), response = null;
                bool scanning = ((IFdtChannelScan)channel.Dtm).ScanRequest(id, "");
                Say($"{channel.Tag} ScanRequest {id}", scanning);
                for (int i = 0; scanning && i < 100 && !scanResponses.TryGetValue(id, out response); i++) Pump(100);
                foreach (XmlElement found in response == null ? new XmlElement[0] : Xml(response).GetElementsByTagName("ScanIdentification", "*").Cast<XmlElement>())
                {
                    string typeId = TypeId(found), bus = ((XmlElement)found.ParentNode).GetAttribute("fdt:busCategory");
                    var cat = Catalogue().FirstOrDefault(c => Identifies(c, bus, typeId))
                        ?? throw new ArgumentException("no DTM in the catalogue for the device of type id " + typeId);
                    Add(cat.ProgId, NewTag(cat.Name), n, channel.ChannelNo, null, cat.DeviceType).Cat = cat;
                }
            }
        }

        bool Identifies(Cat c, string bus, string typeId)
        {
            try { return Create(c.ProgId) is IDtmInformation2 d && d.GetDeviceIdentificationInformation("", bus) is string x && x.Length > 0 && TypeId(Xml(x).DocumentElement) == typeId; }
            catch (Exception) { return false; } // a DTM class that can't tell it outside a project
        }

        static string TypeId(XmlElement e) => e?.SelectSingleNode(".//*[local-name()='IdTypeID']/@*[local-name()='typeID']")?.Value;

        /// <summary>The text box in the row of the last window whose label holds the text.</summary>
        TextBox Field(string label) => Field<TextBox>(label);

        /// <summary>The control of a kind in the row of the last window whose label holds the text.</summary>
        T Field<T>(string label) where T : Control
        {
            var form = last ?? throw new InvalidOperationException("no window is open");
            Pump(300);
            var controls = All(form).Where(c => c.Visible).ToList();
            var caption = controls.FirstOrDefault(c => c is Label && c.Text.Contains(label)) ?? throw new ArgumentException("no field " + label);
            int y = caption.PointToScreen(Point.Empty).Y;
            return controls.OfType<T>().FirstOrDefault(t => Math.Abs(t.PointToScreen(Point.Empty).Y - y) < caption.Height + 4)
                ?? throw new ArgumentException("no " + typeof(T).Name + " beside " + label);
        }

        /// <summary>Picks an item of the list beside a label of the last window, as a user does.</summary>
        void Select(string label, string item)
        {
            var list = Field<ComboBox>(label);
            list.SelectedItem = list.Items.Cast<object>().FirstOrDefault(i => list.GetItemText(i) == item) ?? throw new ArgumentException("no item " + item + " in " + label);
            // Enter accepts the choice where the window asks for it (a DTM's parameter list).
            typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { Message.Create(list.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)Keys.Return, IntPtr.Zero), Keys.Return });
            Pump(300);
            Say("select " + label, list.Text);
        }

        /// <summary>Clicks a menu or tool bar item, a button or a check box (ticks or clears it) of the last window
        /// (or of a modal window, which then closes before anything it started runs) by its text.</summary>
        void Click(string text, Form modal = null)
        {
            var controls = All(modal ?? last ?? throw new InvalidOperationException("no window is open")).ToList();
            IEnumerable<ToolStripItem> Items(ToolStripItemCollection items) =>
                items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem d ? Items(d.DropDownItems) : Enumerable.Empty<ToolStripItem>()));
            var item = controls.OfType<ToolStrip>().SelectMany(t => Items(t.Items)).FirstOrDefault(i => i.Text.Replace("&", "") == text);
            var box = controls.OfType<CheckBox>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "") == text);
            if (item != null) item.PerformClick();
            else if (box != null) box.Checked = !box.Checked;
            else (controls.OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "") == text) ?? throw new ArgumentException("nothing to click named " + text)).PerformClick();
            if (modal == null) Pump(500);
            Say("click " + text, true);
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>Types a value into a field of the last window and presses Enter, as a user does.</summary>
        void Edit(string label, string value)
        {
            var box = Field(label);
            box.Focus();
            box.Text = value;
            PressEnter(box);
            Pump(500);
            Say("edit " + label, box.Text);
        }

        static void PressEnter(Control box)
        {
            var enter = Message.Create(box.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)Keys.Return, IntPtr.Zero);
            typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { enter, Keys.Return });
            // A number field (NumericUpDown) takes the typed text on the Enter key's character.
            if (box.Parent is UpDownBase) typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyPressEventArgs('\r') });
        }

        void Screenshot(string file)
        {
            var form = last ?? throw new InvalidOperationException("no window is open");
            Pump(300);
            var r = form.RectangleToScreen(form.ClientRectangle);
            using (var b = new Bitmap(r.Width, r.Height))
            {
                using (var g = Graphics.FromImage(b)) g.CopyFromScreen(r.Location, Point.Empty, r.Size);
                b.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            Say("screenshot", file);
        }

        // ---- the project: one line a DTM: tag, ProgId, parent tag, channel no, persist data (base64) ----

        void Save(string file)
        {
            File.WriteAllLines(file, nodes.Where(x => !x.IsChannel).Select(x =>
            {
                var m = new MemoryStream();
                (x.Dtm as UCOMIPersistStreamInit)?.Save(new ComStream(m), true);
                return string.Join("\t", x.Tag, x.ProgId, x.Up?.Up.Tag ?? "", x.Up?.ChannelNo ?? 0, Convert.ToBase64String(m.ToArray()));
            }));
            Say("saved", file);
        }

        void Load(string file)
        {
            Clear();
            foreach (var p in File.ReadAllLines(file).Where(l => l.Length > 0).Select(l => l.Split('\t')))
                Raise(AddProjectNodeEvent, Add(p[1], p[0], p[2] == "" ? null : Dtm(p[2]), int.Parse(p[3]), Convert.FromBase64String(p[4]), null), true);
            Say("loaded", file);
        }

        void Clear()
        {
            var closing = windows.Keys.ToList();
            foreach (var f in windows.Values.ToList()) f.Close();
            // A DTM reports a closed window from a pool thread: it is waited for before the DTM is released.
            for (int i = 0; i < 500 && closing.Any(id => { lock (closedApplications) return !closedApplications.Contains(id); }); i++) Pump(10);
            // Plug-ins are asked for each DTM node, lowest first, as for a removed node.
            foreach (var n in nodes.Where(x => !x.IsChannel).Reverse().ToList()) Valid(RemoveProjectNodeValidEvent, n);
            foreach (var n in nodes.Where(x => x.Up == null).ToList()) Remove(n);
        }

        readonly HashSet<string> closedApplications = new HashSet<string>();

        // ---- IFdtContainer ----

        public bool SaveRequest(string systemTag) { Ev(nameof(SaveRequest), systemTag); return true; }
        public bool LockDataSet(string systemTag) { Ev(nameof(LockDataSet), systemTag); return true; }
        public bool UnlockDataSet(string systemTag) { Ev(nameof(UnlockDataSet), systemTag); return true; }
        public string GetXmlSchemaPath() => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schemas");

        // ---- IDtmEvents and the other answers ----

        public void OnApplicationClosed(string invokeId)
        {
            Ev(nameof(OnApplicationClosed), invokeId);
            lock (closedApplications) closedApplications.Add(invokeId);
            Later(() => { if (windows.TryGetValue(invokeId, out var f)) f.Close(); });
        }
        public void OnErrorMessage(string systemTag, string message) => Ev(nameof(OnErrorMessage), systemTag, message);
        public void OnFunctionChanged(string systemTag) => Ev(nameof(OnFunctionChanged), systemTag);
        public void OnInvokedFunctionFinished(string invokeId, bool success) => Ev(nameof(OnInvokedFunctionFinished), invokeId, success);
        public void OnOnlineStateChanged(string systemTag, bool online)
        {
            Ev(nameof(OnOnlineStateChanged), systemTag, online);
            var n = Find(systemTag);
            if (n != null)
            {
                n.Online = online;
                n.RaiseOnlineState();
            }
        }
        public void OnParameterChanged(string systemTag, string parameter) => Ev(nameof(OnParameterChanged), systemTag, parameter);
        public void OnPreparedToRelease(string systemTag) => Ev(nameof(OnPreparedToRelease), systemTag);
        public void OnPreparedToReleaseCommunication(string systemTag)
        {
            Ev(nameof(OnPreparedToReleaseCommunication), systemTag);
            Later(() => Say(systemTag + " ReleaseCommunication", As<IDtm>(Dtm(systemTag)).ReleaseCommunication()));
        }
        public void OnProgress(string systemTag, string title, short percent, bool show) => Ev(nameof(OnProgress), systemTag, title, percent, show);
        public void OnDownloadFinished(string invokeId, bool success) => Ev(nameof(OnDownloadFinished), invokeId, success);
        public void OnUploadFinished(string invokeId, bool success) => Ev(nameof(OnUploadFinished), invokeId, success);
        public void OnScanResponse(string invokeId, string response)
        {
            Ev(nameof(OnScanResponse), invokeId, response);
            scanResponses[invokeId] = response;
        }
        public void OnItemListResponse(string invokeId, string response) => Ev(nameof(OnItemListResponse), invokeId, response);
        public void OnReadResponse(string invokeId, string response) => Ev(nameof(OnReadResponse), invokeId, response);

        public bool OpenActiveXControlRequest(string systemTag, string functionCall)
        {
            Ev(nameof(OpenActiveXControlRequest), systemTag, functionCall);
            return OnUi(() => Open(Dtm(systemTag), functionCall)) != null;
        }

        public bool CloseActiveXControlRequest(string invokeId)
        {
            Ev(nameof(CloseActiveXControlRequest), invokeId);
            return OnUi(() => windows.TryGetValue(invokeId, out var f) && Close(f));
        }

        static bool Close(Form f)
        {
            f.Close();
            return true;
        }

        /// <summary>Prints the message and answers with the script's next answer, else the default button.</summary>
        public string UserDialog(string systemTag, string userMessage)
        {
            var d = Xml(userMessage);
            var m = d.GetElementsByTagName("FDTUserMessage", "*").OfType<XmlElement>().FirstOrDefault();
            if (m == null)
            {
                Ev(nameof(UserDialog), systemTag, userMessage);
                return userMessage;
            }
            string answer = answers.Count > 0 ? answers.Dequeue() : m.GetAttribute("messageDefault");
            var text = m.ChildNodes.OfType<XmlElement>().SelectMany(l => l.Attributes.Cast<XmlAttribute>()).Select(x => x.Value);
            Ev(nameof(UserDialog), systemTag, m.GetAttribute("title"), string.Join(" / ", text), m.GetAttribute("messageButtons"), "-> " + answer);
            m.SetAttribute("resultMessage", answer);
            return d.OuterXml;
        }

        // ---- IFdtTopology: tag lists <FDT><DtmChildList|DtmParentList>...<DtmSystemTag systemTag=""/> ----

        public IDtm GetDtmForSystemTag(string systemTag) => Find(systemTag)?.Dtm as IDtm;
        public bool ReleaseDtmForSystemTag(string systemTag) => true;

        public string GetChildNodes(string systemTag, string channelPath) =>
            Tags("DtmChildList", null, nodes.Where(x => !x.IsChannel && x.Up?.Up.Tag == systemTag &&
                (string.IsNullOrEmpty(channelPath) || x.Up.Tag == channelPath || x.Up.Tag.EndsWith("/" + channelPath))));

        public string GetParentNodes(string systemTag)
        {
            var p = Find(systemTag)?.Up?.Up;
            return Tags("DtmParentList", p?.Tag, p == null ? new Node[0] : new[] { p });
        }

        static string Tags(string list, string primary, IEnumerable<Node> tags) =>
            $"<FDT><{list}>" + (primary == null ? "" : $"<DtmPrimaryParentSystemTag systemTag=\"{SecurityElement.Escape(primary)}\"/>") +
            "<DtmSystemTagList>" + string.Concat(tags.Select(x => $"<DtmSystemTag systemTag=\"{SecurityElement.Escape(x.Tag)}\"/>")) + $"</DtmSystemTagList></{list}></FDT>";

        /// <summary>Creates the catalogue's DTM for the device type (by its VersionInformation name) on the channel.</summary>
        public string CreateChild(string deviceType, string channelPath)
        {
            Ev(nameof(CreateChild), deviceType, channelPath);
            return OnUi(() =>
            {
                var channel = nodes.First(x => x.IsChannel && (x.Tag == channelPath || x.Tag.EndsWith("/" + channelPath)));
                var name = Xml(deviceType).GetElementsByTagName("VersionInformation", "*").OfType<XmlElement>().First().GetAttribute("name");
                var cat = Catalogue().FirstOrDefault(c => c.Name == name) ?? throw new ArgumentException("no DTM in the catalogue for device type " + name);
                return Add(cat.ProgId, NewTag(cat.Name), channel.Up, channel.ChannelNo, null, deviceType).Tag;
            });
        }

        string NewTag(string name)
        {
            int i = 1;
            while (Find(name + " " + i) != null) i++;
            return name + " " + i;
        }

        public bool DeleteChild(string systemTag, string channelPath)
        {
            Ev(nameof(DeleteChild), systemTag, channelPath);
            return OnUi(() =>
            {
                var n = Dtm(systemTag);
                if (n.Up?.Dtm is IFdtChannelSubTopology st && !st.ValidateRemoveChild(systemTag) || !As<IDtm>(n).PrepareToDelete()) return false;
                Remove(n);
                return true;
            });
        }
    }

    /// <summary>A DTM's persist stream: the framework's COM stream interface over a MemoryStream.</summary>
    class ComStream : UCOMIStream
    {
        readonly MemoryStream s;
        public ComStream(MemoryStream s) { this.s = s; }

        static void Out(IntPtr p, int n) { if (p != IntPtr.Zero) Marshal.WriteInt32(p, n); }
        public void Read(byte[] pv, int cb, IntPtr pcbRead) => Out(pcbRead, s.Read(pv, 0, cb));
        public void Write(byte[] pv, int cb, IntPtr pcbWritten) { s.Write(pv, 0, cb); Out(pcbWritten, cb); }
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long p = s.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, p);
        }
        public void SetSize(long libNewSize) => s.SetLength(libNewSize);
        public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            var b = new byte[cb];
            int n = s.Read(b, 0, (int)cb);
            pstm.Write(b, n, IntPtr.Zero);
            Out(pcbRead, n);
            Out(pcbWritten, n);
        }
        public void Commit(int grfCommitFlags) { }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
        public void Stat(out STATSTG pstatstg, int grfStatFlag) => pstatstg = new STATSTG { cbSize = s.Length, type = 2 };
        public void Clone(out UCOMIStream ppstm) => ppstm = new ComStream(new MemoryStream(s.ToArray()) { Position = s.Position });
    }
}
