/*
 * Tree node for the second level, holding its Level2Descriptor through the generic base class.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.TreeView
{
    /// <summary>
    /// Unlike Level1TreeNode, it carries no DeviceContainer.
    /// </summary>
    public class Level2TreeNode : LevelTreeNodeBase<Level2Descriptor>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Level2TreeNode(Level2Descriptor levelDescription) : base(levelDescription)
        {
        }
    }
}
