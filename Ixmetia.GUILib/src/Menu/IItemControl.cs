/*
 * Menu or toolbar control: MenuManager sets its flags, and a click reports a command descriptor.
 */
using System;
using Ixmetia.GUILib.GuiDescription.Command;

namespace Ixmetia.GUILib.Menu
{
    public interface IItemControl
    {
        bool Visible { get; set; }

        bool Enabled { get; set; }

        event Action<CommandDescriptor> OnClickEvent;

        void PrepareToRelease();
    }
}
