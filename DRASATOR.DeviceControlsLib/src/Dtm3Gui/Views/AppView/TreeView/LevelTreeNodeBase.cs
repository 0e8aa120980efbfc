using System.Windows.Forms;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.TreeView
{
    /// <summary>
    /// This class represents a tree-node for filling a TreeView, as used in AppView/DTM3.
    /// </summary>
    public abstract class LevelTreeNodeBase<TLevelDescriptor> : TreeNode where TLevelDescriptor : LevelDescriptor
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LevelTreeNodeBase(TLevelDescriptor levelDescription)
        {
            // The description is stored once here; the private setter means it cannot be replaced
            // later, so a node always keeps the descriptor it was built with, including null if
            // null was passed.
            LevelDescription = levelDescription;
        }

        /// <summary>
        /// The level description of this node.
        /// </summary>
        public TLevelDescriptor LevelDescription { get; private set; }
    }
}
