/*
 * Host GUI services: closing, bitmap lookup by resource id, and access to the menu manager.
 */
using System.Drawing;
using Ixmetia.GUILib.Menu;

namespace Ixmetia.GUILib
{
    public interface IGUI
    {
        bool Close();

        Bitmap GetBitmapFromResource(string resourceId);

        IMenuManager MenuManager { get; }

    }
}
