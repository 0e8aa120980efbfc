/*
 * Immutable enabled and visible flags that MenuManager copies onto each control of a command.
 */
namespace Ixmetia.GUILib.Common
{
    public class Visibility
    {
        public Visibility(bool enabled, bool visible)
        {
            Enabled = enabled;
            Visible = visible;
        }

        public bool Enabled { get; private set; }
        public bool Visible { get; private set; }
    }
}
