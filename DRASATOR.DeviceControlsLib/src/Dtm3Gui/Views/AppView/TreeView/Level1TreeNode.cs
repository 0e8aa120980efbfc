using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.TreeView
{
    /// <summary>
    /// First-level tree node. Unlike the level description, the device container is settable after
    /// construction and stays null until something assigns it.
    /// </summary>
    public class Level1TreeNode : LevelTreeNodeBase<Level1Descriptor>
    {
        /// <summary>
        /// The device container belonging to this node
        /// </summary>
        public DeviceContainer DeviceContainer { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public Level1TreeNode(Level1Descriptor levelDescription) : base(levelDescription)
        {
        }
    }
}
