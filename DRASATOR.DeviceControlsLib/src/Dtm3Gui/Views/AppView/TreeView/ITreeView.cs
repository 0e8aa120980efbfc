/*
 * A tree view reports node selection as a Level2Descriptor paired with a DeviceContainer.
 */
using System;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.TreeView {
    public interface ITreeView {
        event Action<Level2Descriptor, DeviceContainer> OnNodeSelected;
    }
}
