using System.Collections.Generic;
using System.Windows.Forms;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;

namespace Ixmetia.DTMKit.Controls.Parameter
{
    public delegate void AcceptChangedParamDelegate(ParameterControl pctrl);
    public delegate void RedrawTreeViewDelegate(int lastSelectedDeviceContainerId);

    /// <summary>Base of the parameter views and controls: released by PrepareToRelease.</summary>
    public class AbstractControl : UserControl
    {
        public virtual void PrepareToRelease()
        {
        }
    }

    /// <summary>A view that shows a tree of parameter groups.</summary>
    public interface IParameterView
    {
    }

    /// <summary>Creates the control that edits one parameter.</summary>
    public interface IParameterControlFactory
    {
        ParameterControl CreateParameterControl(DeviceDescription.Parameter p, ParameterDataSet editDataSet, Kernel kernel);
    }

    /// <summary>
    /// The controls of one parameter group in a view: they are enabled while the group's
    /// dependency holds in the edit data set and its parent group is enabled.
    /// </summary>
    public class GUIGroup
    {
        private readonly ParameterGroup mGroup;
        private readonly ParameterDataSet mDataSet;
        private readonly GUIGroup mParent;

        public GUIGroup(ParameterGroup group, ParameterDataSet dataSet, GUIGroup parent)
        {
            mGroup = group;
            mDataSet = dataSet;
            mParent = parent;
            parent?.GUIGroups.Add(this);
            if (group.Dependency.DependencyOnParameter != null)
                dataSet.Read(group.Dependency.DependencyOnParameter).ParameterChangedEvent += OnGroupDependencyParameterChanged;
        }

        public List<ParameterControl> ParameterControls { get; } = new List<ParameterControl>();
        public List<GUIGroup> GUIGroups { get; } = new List<GUIGroup>();

        public bool IsEnabled()
        {
            return mGroup.Dependency.CompareDependencyValue(mDataSet) && (mParent == null || mParent.IsEnabled());
        }

        public bool CheckGroupVisibility(bool isDirectDeviceAccess, bool isDirectMode, IAccessRights rights, bool checkAccessRights)
        {
            return IsEnabled() && (!checkAccessRights || mGroup.Visible(rights));
        }

        public void AdjustVisibility()
        {
            bool enabled = IsEnabled();
            foreach (ParameterControl control in ParameterControls)
                control.IsMyGUIGroupEnabled = enabled;
            foreach (GUIGroup child in GUIGroups)
                child.AdjustVisibility();
        }

        public void OnGroupDependencyParameterChanged(ParameterChangedEventArgs e)
        {
            AdjustVisibility();
        }
    }
}
