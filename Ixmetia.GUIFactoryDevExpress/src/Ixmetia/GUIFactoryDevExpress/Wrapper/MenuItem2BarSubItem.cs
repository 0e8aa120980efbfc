/*
 * Adapts a BarSubItem, a submenu header, to MenuItem2Control, the same way as the button wrapper.
 * Visibility is mapped to Always or Never, and OnInit hooks ItemClick so that clicks on the
 * submenu header go through RaiseClickEvent.
 */
using DevExpress.XtraBars;
using Ixmetia.GUILib.Menu;
using Ixmetia.GUILib.GuiDescription.Command;

namespace Ixmetia.GUIFactoryDevExpress.Wrapper
{
	public class MenuItem2BarSubItem : MenuItem2Control
	{
		#region constructor
		public MenuItem2BarSubItem(BarSubItem item, CommandDescriptor cmd)
			: base(cmd)
		{
			mBarSubItem = item;
		}
		#endregion

		#region IMenuItemControl

		public override bool Visible
		{
			get { return mBarSubItem.Visibility != BarItemVisibility.Never; }
			set { mBarSubItem.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never; }
		}

		public override bool Enabled
		{
			get { return mBarSubItem.Enabled; }
			set { mBarSubItem.Enabled = value; }
		}

		protected override void RegisterClickEvent()
		{
			mBarSubItem.ItemClick += (s, e) => RaiseClickEvent();
		}
		#endregion

		#region init
		/// <summary>
		/// Registers the click handler when the wrapper is initialized; the factory calls Init once
		/// per wrapper right after creating it.
		/// </summary>
		protected override void OnInit()
		{
			RegisterClickEvent();
		}
		#endregion

		#region fields
		private readonly BarSubItem mBarSubItem;
		#endregion
	}
}
