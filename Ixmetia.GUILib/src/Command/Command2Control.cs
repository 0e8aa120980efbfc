/*
 * Pairs one command descriptor and the command built for it with every item control bound to that
 * command, so one handler can drive several menu or toolbar entries.
 */
using System.Collections.Generic;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.Menu;

namespace Ixmetia.GUILib.Command
{
    public class Command2Control
    {
        public Command2Control(CommandDescriptor commandDescriptor, Command.ICommand iCommand)
        {
            Controls = new List<IItemControl>();
            Command = iCommand;
            CommandDescription = commandDescriptor;
        }

        public CommandDescriptor CommandDescription { get; private set; }

        public ICommand Command { get; private set; }

        public List<IItemControl> Controls { get; private set; }
    }
}
