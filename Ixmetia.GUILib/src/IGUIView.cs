/*
 * A view that is initialised with the host GUI.
 */
namespace Ixmetia.GUILib
{
    public interface IGUIView
    {
        void Init(IGUI iGui);
    }
}
