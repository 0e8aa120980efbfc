/*
 * Contract each command handler meets: execute, report visibility, and prepare for release.
 */
using Ixmetia.GUILib.Common;

namespace Ixmetia.GUILib.Command
{
    public interface ICommand
    {
        bool Execute(CommandInfo commandInfo = null);

        Visibility CheckVisibility();

        void PrepareToRelease();
    }
}
