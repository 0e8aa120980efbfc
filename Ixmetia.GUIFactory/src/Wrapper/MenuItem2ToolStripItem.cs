/*
 * Adapts a WinForms ToolStripItem to the MenuItem2Control base so command-level code can show,
 * hide, enable or disable a toolbar button or menu item, and receive its clicks, without touching
 * the control.
 */
namespace Ixmetia.GUIFactory.Wrapper
{
    using System.Windows.Forms;
    using GUILib.GuiDescription.Command;
    using GUILib.Menu;

    public class MenuItem2ToolStripItem : MenuItem2Control
    {
        private readonly ToolStripItem mBarButtonItem;

        public MenuItem2ToolStripItem(ToolStripItem item, CommandDescriptor cmd) : base(cmd)
        {
            mBarButtonItem = item;
        }

        public override bool Visible
        {
            get => mBarButtonItem.Visible;
            set => mBarButtonItem.Visible = value;
        }

        public override bool Enabled
        {
            get => mBarButtonItem.Enabled;
            set => mBarButtonItem.Enabled = value;
        }

        /// <summary>
        /// Each Click on the wrapped item is forwarded to the base through RaiseClickEvent.
        /// </summary>
        protected override void RegisterClickEvent()
        {
            mBarButtonItem.Click += (s, e) =>
            {
                RaiseClickEvent();
            };
        }
    }
}
