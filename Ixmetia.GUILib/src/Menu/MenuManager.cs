/*
 * Holds each command handler with its controls and runs them. Each successful execution triggers
 * StateChanged, which asks each handler for its visibility and copies it onto all of its controls.
 * PrepareToRelease releases each handler and then its controls.
 */
using System.Collections.Generic;

namespace Ixmetia.GUILib.Menu
{
    public class MenuManager<TGui> : IMenuManager where TGui : IGUI
    {
        /// <summary>
        /// Filled by MenuBuilder, and registration order decides which handler ExecuteCommandByName
        /// finds first.
        /// </summary>
        public List<Command.Command2Control> Items;

        public MenuManager(TGui iGui)
        {
            Items = new List<Command.Command2Control>();
        }

        public void ExecuteDefaultCommands()
        {
            Items.ForEach(command2Control =>
            {
                if (command2Control.CommandDescription.IsDefaultCommand)
                {
                    // Results are ignored, and with three successful defaults the controls are
                    // refreshed three times.
                    Execute(command2Control.Command, command2Control.CommandDescription);
                }
            });
        }

        public bool ExecuteCommandByName(string handlerName, Command.CommandInfo commandInfo = null)
        {
            foreach (var i in Items)
            {
                // Case-sensitive, culture-sensitive comparison. The first match runs and its
                // result is returned, and the method returns false when no handler name matches.
                if (string.Compare(i.CommandDescription.Handler, handlerName, false) == 0)
                {
                    return Execute(i.Command, i.CommandDescription, commandInfo);
                }
            }
            return false;
        }

        public bool Execute(Command.ICommand command, GuiDescription.Command.CommandDescriptor commandDescriptor, Command.CommandInfo commandInfo = null)
        {
            // State is refreshed only when the command reports success.
            var res = command.Execute(commandInfo);
            if (res)
            {
                StateChanged();
            }
            return res;
        }

        public bool StateChanged()
        {
            Items.ForEach(command2Control =>
            {
                // One visibility query per handler, applied alike to every control that shares it.
                var visibility = command2Control.Command.CheckVisibility();
                command2Control.Controls.ForEach(itemControl =>
                {
                    itemControl.Enabled = visibility.Enabled;
                    itemControl.Visible = visibility.Visible;
                });
            });

            return true;
        }

        public void PrepareToRelease()
        {
            Items.ForEach(command2Control =>
            {
                command2Control.Command.PrepareToRelease();
                command2Control.Controls.ForEach(itemControl =>
                {
                    itemControl.PrepareToRelease();
                });
            });
        }
    }
}
