// Stands in for the DevExpress bar manager (DevExpress.XtraBars): the bars are shown as a WinForms
// MenuStrip (the main menu) and ToolStrips on the manager's Form; clicking an item raises ItemClick,
// opening a sub menu raises Popup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never }
    public enum BarDockStyle { None, Left, Top, Right, Bottom }

    public class ItemClickEventArgs : EventArgs
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>One appearance of an item in a bar or sub menu.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
    }

    /// <summary>Designer form of a link: the item and whether a separator goes before it.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class LinksInfo : List<LinkPersistInfo>
    {
        private readonly BarItemLinkCollection mLinks;
        internal LinksInfo(BarItemLinkCollection links) { mLinks = links; }
        public new void AddRange(IEnumerable<LinkPersistInfo> infos)
        {
            foreach (var i in infos) { Add(i); mLinks.Add(i.Item, i.BeginGroup); }
        }
    }

    public class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        private readonly List<BarItemLink> mLinks = new List<BarItemLink>();
        private readonly Action mChanged;
        internal BarItemLinkCollection(Action changed) { mChanged = changed; }
        public BarItemLink Add(BarItem item) => Add(item, false);
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item, beginGroup);
            mLinks.Add(link);
            mChanged();
            return link;
        }
        internal void RemoveItem(BarItem item) => mLinks.RemoveAll(l => l.Item == item);
        public int Count => mLinks.Count;
        public BarItemLink this[int index] => mLinks[index];
        public IEnumerator<BarItemLink> GetEnumerator() => mLinks.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BarItem : Component
    {
        private string mCaption = "", mHint;
        private bool mEnabled = true;
        private int mImageIndex = -1;
        private BarItemVisibility mVisibility = BarItemVisibility.Always;
        internal readonly List<ToolStripItem> Shown = new List<ToolStripItem>();
        internal BarManager Manager;

        public string Caption { get => mCaption; set { mCaption = value; Update(); } }
        public string Hint { get => mHint; set { mHint = value; Update(); } }
        public bool Enabled { get => mEnabled; set { mEnabled = value; Update(); } }
        public int ImageIndex { get => mImageIndex; set { mImageIndex = value; Update(); } }
        public BarItemVisibility Visibility { get => mVisibility; set { mVisibility = value; Update(); } }
        public int Id { get; set; }
        public string Name { get; set; }
        public string AccessibleName { get; set; }
        public string AccessibleDescription { get; set; }

        public event ItemClickEventHandler ItemClick;

        internal virtual void OnClick() => ItemClick?.Invoke(this, new ItemClickEventArgs());

        /// <summary>Copies caption, hint, image and state onto every strip item showing this item.</summary>
        internal virtual void Update()
        {
            foreach (var s in Shown)
            {
                s.Text = mCaption;
                s.ToolTipText = mHint;
                s.Enabled = mEnabled;
                s.Visible = mVisibility != BarItemVisibility.Never;
                s.Image = (Manager?.Images as ImageCollection)?[mImageIndex];
                if (s is ToolStripButton && s.Image != null) s.DisplayStyle = ToolStripItemDisplayStyle.Image;
            }
        }
    }

    public class BarButtonItem : BarItem { }

    public class BarCheckItem : BarItem
    {
        private bool mChecked;
        public bool Checked { get => mChecked; set { mChecked = value; Update(); } }

        /// <summary>Raised after a click has toggled Checked, like ItemClick.</summary>
        public event ItemClickEventHandler ItemPress;

        internal override void OnClick()
        {
            Checked = !Checked;
            ItemPress?.Invoke(this, new ItemClickEventArgs());
            base.OnClick();
        }

        internal override void Update()
        {
            base.Update();
            foreach (var s in Shown)
            {
                if (s is ToolStripMenuItem m) m.Checked = mChecked;
                else if (s is ToolStripButton b) b.Checked = mChecked;
            }
        }
    }

    public class BarSubItem : BarItem
    {
        public BarSubItem()
        {
            ItemLinks = new BarItemLinkCollection(() => Manager?.Rebuild());
            LinksPersistInfo = new LinksInfo(ItemLinks);
        }

        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public event EventHandler Popup;
        internal void OnPopup() => Popup?.Invoke(this, EventArgs.Empty);
    }

    public class OptionsBar
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
        public bool DisableClose { get; set; }
    }

    public class Bar
    {
        internal BarManager Manager;
        internal ToolStrip Strip;

        public Bar()
        {
            ItemLinks = new BarItemLinkCollection(() => Manager?.Rebuild());
            LinksPersistInfo = new LinksInfo(ItemLinks);
        }

        public Bar(BarManager manager) : this() { Manager = manager; }

        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public OptionsBar OptionsBar { get; set; } = new OptionsBar();
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public bool Visible { get; set; } = true;
    }

    public class Bars : List<Bar>
    {
        private readonly BarManager mManager;
        internal Bars(BarManager manager) { mManager = manager; }
        public new void Add(Bar bar) { bar.Manager = mManager; base.Add(bar); mManager.Rebuild(); }
        public new void AddRange(IEnumerable<Bar> bars) { foreach (var b in bars) { b.Manager = mManager; base.Add(b); } mManager.Rebuild(); }
    }

    public class BarItems : List<BarItem>
    {
        private readonly BarManager mManager;
        internal BarItems(BarManager manager) { mManager = manager; }
        public new void Add(BarItem item) { item.Manager = mManager; base.Add(item); }
        public new void AddRange(IEnumerable<BarItem> items) { foreach (var i in items) Add(i); }

        /// <summary>Takes the item off the manager together with all its links.</summary>
        public new bool Remove(BarItem item)
        {
            if (item == null) return false;
            foreach (var bar in mManager.Bars) bar.ItemLinks.RemoveItem(item);
            foreach (var sub in this.OfType<BarSubItem>()) sub.ItemLinks.RemoveItem(item);
            foreach (var s in item.Shown.ToList()) s.Owner?.Items.Remove(s);
            item.Shown.Clear();
            return base.Remove(item);
        }
    }

    /// <summary>A docking area; the strips dock on the Form directly, so this stays empty.</summary>
    public class BarDockControl : Control
    {
        public BarDockControl() { Size = Size.Empty; }
    }

    public class BarManager : Component, ISupportInitialize
    {
        private Control mForm;
        private bool mInitializing;

        public BarManager() { Bars = new Bars(this); Items = new BarItems(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }

        public Bars Bars { get; }
        public BarItems Items { get; }
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public object Images { get; set; }
        public Bar MainMenu { get; set; }
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public Control Form { get => mForm; set { mForm = value; Rebuild(); } }

        void ISupportInitialize.BeginInit() { mInitializing = true; }
        void ISupportInitialize.EndInit() { mInitializing = false; Rebuild(); }

        public void ForceInitialize() { mInitializing = false; Rebuild(); }

        public void CloseMenus()
        {
            foreach (var bar in Bars)
                if (bar.Strip != null)
                    foreach (var i in bar.Strip.Items.OfType<ToolStripDropDownItem>()) i.HideDropDown();
        }

        /// <summary>Recreates the strips of all bars from their links.</summary>
        internal void Rebuild()
        {
            if (mInitializing || mForm == null) return;
            foreach (var item in Items) item.Shown.Clear();
            mForm.SuspendLayout();
            foreach (var bar in Bars.OrderBy(b => b.DockRow).ThenBy(b => b.DockCol))
            {
                if (bar.Strip == null)
                {
                    bar.Strip = bar == MainMenu ? new MenuStrip() : new ToolStrip();
                    bar.Strip.Dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left
                        : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
                    bar.Strip.GripStyle = bar.OptionsBar.DrawDragBorder ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
                    mForm.Controls.Add(bar.Strip);
                }
                bar.Strip.Items.Clear();
                Fill(bar.Strip.Items, bar.ItemLinks, bar == MainMenu);
            }
            mForm.ResumeLayout();
        }

        private void Fill(ToolStripItemCollection target, BarItemLinkCollection links, bool asMenu)
        {
            foreach (var link in links)
            {
                var item = link.Item;
                item.Manager = this;
                if (link.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                ToolStripItem shown;
                if (item is BarSubItem sub)
                {
                    var menu = new ToolStripMenuItem();
                    Fill(menu.DropDownItems, sub.ItemLinks, true);
                    menu.DropDownOpening += (s, e) => sub.OnPopup();
                    if (menu.DropDownItems.Count == 0) menu.DropDownItems.Add(new ToolStripSeparator { Visible = false });
                    shown = menu;
                }
                else
                {
                    shown = asMenu ? new ToolStripMenuItem() : new ToolStripButton();
                }
                shown.Click += (s, e) => item.OnClick();
                item.Shown.Add(shown);
                target.Add(shown);
                item.Update();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (var bar in Bars) { bar.Strip?.Dispose(); bar.Strip = null; }
            base.Dispose(disposing);
        }
    }
}
