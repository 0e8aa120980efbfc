/*
 * Runs commands by default flag, handler name or instance, refreshes control state after changes,
 * and releases commands and controls.
 */
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace Ixmetia.GUILib.Menu
{
    public interface IMenuManager
    {
        void ExecuteDefaultCommands();

        bool ExecuteCommandByName(string handlerName, CommandInfo commandInfo = null);

        bool Execute(ICommand command, CommandDescriptor commandDescriptor, CommandInfo commandInfo = null);

        bool StateChanged();

        void PrepareToRelease();
    }
}
