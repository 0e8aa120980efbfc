/*
 * Tree nodes show either a device instance or a parameter list view model, and take their caption
 * from whichever one they were built with, so the other property stays null. Device nodes can
 * refresh their caption later through UpdateText, while parameter list nodes set theirs once.
 */
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.ViewModels;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.Common.Dispatching;

namespace DRASATOR.GUILib.TreeView
{
    public class EnhancedTreeNode : TreeNode
    {
        private readonly IDispatcher mGUIDispatcher;
        public ParameterListViewModel ParameterListViewModel { get; private set; }
        public DeviceInstance DeviceInstance { get; private set; }
        private readonly Color mNodesForeColor = Color.White;

        public EnhancedTreeNode(DeviceInstance deviceInstance, IDispatcher guiDispatcher)
        {
            DeviceInstance = deviceInstance;
            mGUIDispatcher = guiDispatcher;
            UpdateText();
            ForeColor = mNodesForeColor;
        }

        public EnhancedTreeNode(ParameterListViewModel parameterListViewModel)
        {
            ParameterListViewModel = parameterListViewModel;
            // With ShowGroupIdentifier set, menu number 3 and name Output give the caption "3
            // Output".
            Text = parameterListViewModel.ShowGroupIdentifier
                ? $"{parameterListViewModel.MenuNumber} {parameterListViewModel.Name}"
                : parameterListViewModel.Name;

            ForeColor = mNodesForeColor;
        }

        public void UpdateText()
        {
            // Parameter list nodes have no device, so this leaves their text unchanged.
            if (DeviceInstance != null)
            {
                var newText = $"[{DeviceInstance.DeviceDetection}";
                newText += DeviceInstance.IsDirectlyConnected ? "]*" : "]";

                Text = newText;
            }
        }
    }
}
