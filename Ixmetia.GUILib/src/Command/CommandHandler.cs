/*
 * Base for command handlers. Execute can run a CanExecute gate before the subclass's OnExecute,
 * and PrepareToRelease forwards to the subclass's release hook.
 */
using System;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;

namespace Ixmetia.GUILib.Command
{
    public abstract class CommandHandler : ICommand
    {
        public string CommandHandlerId { get; private set; }

        protected abstract bool OnExecute(CommandInfo commandInfo = null);

        protected IGUI IGUI { get; private set; }

        public CommandDescriptor CommandDescription { get; private set; }

        protected CommandHandler(IGUI gui, CommandDescriptor commandDescription)
        {
            // Each instance gets a fresh GUID string as its id, whatever its descriptor holds.
            CommandHandlerId = Guid.NewGuid().ToString();
            IGUI = gui;
            CommandDescription = commandDescription;
        }

        public bool Execute(CommandInfo commandInfo = null)
        {
            if (!CommandDescription.DoCheckIfExecutionIsAllowed)
            {
                // Without the check flag, CanExecute is not consulted at all.
                return OnExecute(commandInfo);
            }

            // With the flag set, && short-circuits: when CanExecute returns false, OnExecute does
            // not run and Execute returns false.
            return CommandDescription.DoCheckIfExecutionIsAllowed && CanExecute() && OnExecute(commandInfo);
        }

        protected virtual bool CanExecute()
        {
            return true;
        }

        public abstract Ixmetia.GUILib.Common.Visibility CheckVisibility();

        public void PrepareToRelease()
        {
            OnPrepareToRelease();
        }

        protected abstract void OnPrepareToRelease();
    }
}
