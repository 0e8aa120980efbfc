/*
 * Adapts a DevExpress BarButtonItem to the GUILib item control, so its command's visibility,
 * enabled state and clicks go through MenuItem2Control.
 */
using DevExpress.XtraBars;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.Menu;

namespace GUIFactoryDevExpress.Wrapper
{
	public class MenuItem2BarButtonItem : MenuItem2Control
	{
		private readonly BarButtonItem mBarButtonItem;

		public MenuItem2BarButtonItem(BarButtonItem item, CommandDescriptor cmd)
			: base (cmd)
		{
			mBarButtonItem	= item;
		}

		public override bool Visible
		{
			// Visible reads and writes the item's VisibleWhenVertical flag.
			get { return mBarButtonItem.VisibleWhenVertical; }
			set { mBarButtonItem.VisibleWhenVertical = value; }
		}

		public override bool Enabled
		{
			get { return mBarButtonItem.Enabled; }
			set { mBarButtonItem.Enabled = value; }
		}

		protected override void RegisterClickEvent()
		{
			// Each ItemClick is forwarded to RaiseClickEvent; registering twice would raise every
			// click twice.
			mBarButtonItem.ItemClick += (s, e) => { base.RaiseClickEvent();};
		}
	}
}
