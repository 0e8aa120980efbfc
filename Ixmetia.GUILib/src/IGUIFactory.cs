/*
 * Factory taking a commands description and a callback of descriptor and control. MenuBuilder
 * passes its registration method as that callback.
 */
using System;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.GUILib.Menu;

namespace Ixmetia.GUILib
{
    public interface IGUIFactory
    {
        bool CreateMenuItem(IGUI gui, CommandsDescriptor menuDescriptor,
            Action<CommandDescriptor, IItemControl> OnNewItem);
    }
}
