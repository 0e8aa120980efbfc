/*
 * Adapts a BarButtonItem to MenuItem2Control. Visibility is mapped to Always or Never, Enabled is
 * passed straight through, and ItemClick is forwarded through RaiseClickEvent.
 */
using DevExpress.XtraBars;
using Ixmetia.GUILib.Menu;
using Ixmetia.GUILib.GuiDescription.Command;

namespace Ixmetia.GUIFactoryDevExpress.Wrapper
{
	public class MenuItem2BarButtonItem : MenuItem2Control
	{
		#region constructor
		public MenuItem2BarButtonItem(BarButtonItem item, CommandDescriptor cmd)
			: base(cmd)
		{
			mBarButtonItem = item;
		}
		#endregion

		#region IMenuItemControl

		public override bool Visible
		{
			// Any visibility other than Never counts as visible, but the setter only writes Always
			// or Never.
			get { return mBarButtonItem.Visibility != BarItemVisibility.Never; }
			set { mBarButtonItem.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never; }
		}

		public override bool Enabled
		{
			get { return mBarButtonItem.Enabled; }
			set { mBarButtonItem.Enabled = value; }
		}

		protected override void RegisterClickEvent()
		{
			// Each call adds another handler, so calling it twice would raise the click twice.
			mBarButtonItem.ItemClick += (s, e) => RaiseClickEvent();
		}
		#endregion

		#region fields
		private readonly BarButtonItem mBarButtonItem;
		#endregion
	}
}
