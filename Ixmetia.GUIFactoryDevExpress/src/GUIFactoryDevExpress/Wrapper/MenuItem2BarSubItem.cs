/*
 * Adapts a DevExpress BarSubItem, the entry that opens a submenu, to the GUILib item control,
 * using the null command the factory gives it.
 */
using DevExpress.XtraBars;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.Menu;

namespace GUIFactoryDevExpress.Wrapper
{
	public class MenuItem2BarSubItem : MenuItem2Control
	{
		private readonly BarSubItem mBarSubItem;

		public MenuItem2BarSubItem(BarSubItem item, CommandDescriptor cmd)
			: base (cmd)
		{
			mBarSubItem	= item;
		}

		public override bool Visible
		{
			get { return mBarSubItem.VisibleWhenVertical; }
			set { mBarSubItem.VisibleWhenVertical = value; }
		}

		public override bool Enabled
		{
			get { return mBarSubItem.Enabled; }
			set { mBarSubItem.Enabled = value; }
		}

		protected override void RegisterClickEvent()
		{
			mBarSubItem.ItemClick += (s, e) => { base.RaiseClickEvent(); };
		}

		protected override void OnInit()
		{
			// Click forwarding is attached during initialization; each OnInit call adds one more
			// ItemClick handler.
			RegisterClickEvent();
		}
	}
}
