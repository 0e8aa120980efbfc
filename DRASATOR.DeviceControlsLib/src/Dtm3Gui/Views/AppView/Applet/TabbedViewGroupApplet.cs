/*
 * Builds a WinForms parameter view from a tabbed applet description. Each tab with at least one
 * visible parameter becomes a page. Each group becomes a GroupBox, stacked in a scrolling panel,
 * and each parameter becomes a ParameterControl made by the factory. InitDTM2 must run before
 * InitApplet, because building and filtering controls reads BO, DataSet and mManager. Only the
 * first page is filled at once; the others are filled on first selection, and a lone page is
 * replaced by its bare panel. Focus on a control raises ParameterSelected, an accepted edit
 * transmits the data set, and online-state changes switch every built control on or off.
 */
using DRASATOR.IDTMLib.DeviceInformation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.DTMKit.Controls;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;


namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet
{
    /// <summary>
    /// Applet that lays out device parameters as tabs, group boxes and parameter controls, using
    /// sizes computed as controls are added.
    /// </summary>
    public class TabbedViewGroupApplet : UserControl, IDtm2Component, IApplet
    {
        private const int LEFT_MARGIN = 16;
        private const int RIGHT_MARGIN = 20;
        private const int TOP_MARGIN = 16;
        private const int BOTTOM_MARGIN = 10;
        private const int MARGIN_BETWEEN_PARMETERCONTROLS = 2;
        private const int MARGIN_BETWEEN_GROUPBOXES = 10;

        /// <summary>
        /// Produces the concrete ParameterControl for each parameter in BuildParameterControl.
        /// </summary>
        private ParameterControlFactory mParamControlFactory = new ParameterControlFactory();
        /// <summary>
        /// Parameter manager taken from the kernel configuration in InitDTM2 and used by
        /// GetParameter to resolve descriptors.
        /// </summary>
        DRASATOR.DTMLib.Parameter.Manager mManager;

        IDtmGuiManagerNew mDtmGuiManager;
        /// <summary>
        /// Every control that was built, kept so PrepareToReleaseDTM2 and
        /// AdjustParameterControlsVisibility can reach them across all pages.
        /// </summary>
        List<ParameterControl> mParameterControls = new List<ParameterControl>();
        /// <summary>
        /// Maps each built descriptor to its control, filled in CreateGroupBox. A descriptor that
        /// appears twice in built groups makes Dictionary.Add throw.
        /// </summary>
        Dictionary<DeviceParameterDescriptor, ParameterControl> mParameterMapping = new Dictionary<DeviceParameterDescriptor, ParameterControl>();

        private System.ComponentModel.IContainer components;
        private TabControl tabControl;

        private DTMBObase BO { get; set; }

        private ParameterDataSet DataSet { get; set; }

        private DeviceContainer AssociatedDeviceContainer { get; set; }

        private GUIHelper GuiHelper { get; set; }

        /// <summary>
        /// Full builds a page's panel immediately, while NoChildControls leaves it for the Selected
        /// handler to build later.
        /// </summary>
        private enum TabCreationMode
        {
            Full,
            NoChildControls
        }

        /// <summary>
        /// The Selected handler is what fills deferred pages, so it is hooked as soon as the tab
        /// control exists.
        /// </summary>
        public TabbedViewGroupApplet()
        {
            InitializeComponent();
            Childs = new List<IDtm2Component>();
            tabControl.Selected += new TabControlEventHandler(SelectedIndexChangedEventhandler);
        }

        /// <summary>
        /// Fills a page with its group boxes the first time it is selected, if the page reports it
        /// is not yet loaded. The cast holds because AddTabPages only adds
        /// TabbedViewGroupAppletTabPage instances.
        /// </summary>
        private void SelectedIndexChangedEventhandler(object sender, TabControlEventArgs e)
        {
            TabbedViewGroupAppletTabPage tabPage = (TabbedViewGroupAppletTabPage)e.TabPage;
            if (!tabPage.IsTabPageLoaded)
            {
                AddTabPagePanel(tabPage);
            }
        }

        /// <summary>
        /// The "as" cast gives a null DataSet when the data set is not a ParameterDataSet.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
        /// <summary>
        /// Must be called before InitApplet. The manager comes from the kernel's configuration
        /// parameters, and both casts throw if those objects are of another type.
        /// </summary>
        public void InitDTM2(ParameterDataSet dataSet, DTMBObase bo)
        {
            DataSet = dataSet;
            BO = bo;
            GuiHelper = new GUIHelper(bo, "ParameterTabbedView");
            Ixmetia.DTMKit.DeviceDescription.Parameters parameters = (Ixmetia.DTMKit.DeviceDescription.Parameters)(BO.Kernel.Configuration.Parameters);
            mManager = (DRASATOR.DTMLib.Parameter.Manager)(parameters.Manager);
        }

        /// <summary>
        /// May be called off the UI thread. BeginInvoke queues the update asynchronously on the
        /// control's thread and returns at once.
        /// </summary>
        public void OnlineStateChanged(bool isOnline)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Ixmetia.DTMKit.DeviceDescription.ParameterDataSet.OnlineStateChangedEventHandler(AdjustParameterControlsVisibility), new object[] { isOnline });
                return;
            }

            AdjustParameterControlsVisibility(isOnline);
        }

        /// <summary>
        /// Detaches the focus and accept handlers from each built control before asking it to
        /// release. This covers controls on lazily filled pages, since they are all in
        /// mParameterControls.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            mParameterControls.ForEach(pCtrl =>
            {
                pCtrl.GotFocus -= ParameterControlGotFocusEventhandler;
                pCtrl.OnAcceptChangedParameter -= AcceptChangedParameterEventhandler;
                pCtrl.PrepareToRelease();
            });

            tabControl.Selected -= new TabControlEventHandler(SelectedIndexChangedEventhandler);
            if(GuiHelper != null)
            {
                GuiHelper.PrepareToReleaseDTM2();
            }
        }

        public List<IDtm2Component> Childs { get; private set; }

        /// <summary>
        /// The descriptor must be a TabbedAppletDescriptor or the cast throws. A null device
        /// container is allowed: visibility and parameter lookup then search the whole kernel
        /// instead of one container.
        /// </summary>
        public void InitApplet(IDtmGuiManagerNew dtmGuiManager, ConfigurationDescriptor appletConfigDescription, DeviceContainer associatedDeviceContainer)
        {
            mDtmGuiManager = dtmGuiManager;

            if (dtmGuiManager == null)
            {
                throw new System.ArgumentNullException("dtmGuiManager", "DtmGuiManager not defined.");
            }

            if (appletConfigDescription == null)
            {
                throw new System.ArgumentNullException("appletConfigDescription", "Applet configuration description not defined.");
            }

            AssociatedDeviceContainer = associatedDeviceContainer;

            AddTabPages(((TabbedAppletDescriptor)appletConfigDescription).TabDescription);
        }

        public event Action<IApplet, DeviceParameterDescriptor> ParameterSelected;

        /// <summary>
        /// Only descriptors whose controls were already built are found, so a parameter on a page
        /// not yet opened is ignored. Focusing the control fires GotFocus, which raises
        /// ParameterSelected in turn.
        /// </summary>
        public void SelectParameter(DeviceParameterDescriptor deviceParameterDescriptor)
        {
            if (mParameterMapping.ContainsKey(deviceParameterDescriptor))
            {
                mParameterMapping[deviceParameterDescriptor].Focus();
            }
        }

        /// <summary>
        /// Each descriptor is filtered and added in order. Only the first page actually added is
        /// built in Full mode. Example: if tab A has no visible parameters, tab B becomes page 0
        /// and is built, and tab C is deferred.
        /// </summary>
        private void AddTabPages(List<TabDescriptor> tabDescription)
        {
            foreach (TabDescriptor tabDescriptor in tabDescription)
            {
                if (HasVisibleParameters(tabDescriptor))
                {
                    TabPage tabPage = CreateTabPage(tabDescriptor, GetTabCreationMode());
                    tabControl.TabPages.Add(tabPage);
                }

            }

            // With one page left, its Full-mode panel is moved out of the tab control.
            if (IsSingleTabPage())
            {
                ShowTabPageContentInPanel();
            }
        }

        /// <summary>
        /// Group boxes are stacked top to bottom with 10 pixels between them. Example: a first box
        /// at y 16 with height 100 puts the next at y 126. Groups without any built control are
        /// skipped, and AutoScroll gives scrollbars when the stack outgrows the page.
        /// </summary>
        private void AddTabPagePanel(TabbedViewGroupAppletTabPage tabPage)
        {
            Panel tabPanel = new Panel() { Dock = DockStyle.Fill };
            tabPanel.AutoScroll = true;
            int nextGroupBoxTopPos = LEFT_MARGIN;

            foreach (GroupDescriptor groupDescriptor in tabPage.TabDescriptor.GroupDescription)
            {
                GroupBox groupBox = CreateGroupBox(groupDescriptor);
                if (groupBox != null)
                {
                    groupBox.Location = new Point(LEFT_MARGIN, nextGroupBoxTopPos);
                    tabPanel.Controls.Add(groupBox);
                    nextGroupBoxTopPos += groupBox.Height + MARGIN_BETWEEN_GROUPBOXES;
                    AdjustControlSize(groupBox, tabPage);
                }
            }

            tabPage.Controls.Add(tabPanel);
        }

        /// <summary>
        /// Stops at the first visible parameter. A page can still end up empty when that parameter
        /// fails to resolve or build.
        /// </summary>
        private bool HasVisibleParameters(TabDescriptor tabDescriptor)
        {
            foreach (GroupDescriptor groupDescriptor in tabDescriptor.GroupDescription)
            {
                foreach (DeviceParameterDescriptor deviceParameterDescriptor in groupDescriptor.DeviceParametersDescription)
                {
                    if(IsParameterVisible(deviceParameterDescriptor))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
          


        /// <summary>
        /// Decided from the number of pages already added, so it yields Full only for the first
        /// one.
        /// </summary>
        private TabCreationMode GetTabCreationMode()
        {
            return tabControl.TabPages.Count == 0
                       ? TabCreationMode.Full
                       : TabCreationMode.NoChildControls;
        }

        private bool IsSingleTabPage()
        {
            return tabControl.TabPages.Count == 1;
        }

        /// <summary>
        /// Full fills the page now. NoChildControls returns an empty page for the Selected handler
        /// to fill.
        /// </summary>
        private TabbedViewGroupAppletTabPage CreateTabPage(TabDescriptor tabDescriptor, TabCreationMode tabCreationMode = TabCreationMode.Full)
        {
            var tempTabPage = new TabbedViewGroupAppletTabPage(tabDescriptor);
            
            if (tabCreationMode == TabCreationMode.Full)
            {
                AddTabPagePanel(tempTabPage);
            }
            return tempTabPage;
        }

        /// <summary>
        /// The box starts at size zero and is grown by AdjustControlSize for each control added.
        /// Example: a 300-wide, 24-high control at y 16 makes the box 320 wide and 16+24+10=50
        /// high. The next control then goes to y 42.
        /// </summary>
        private GroupBox CreateGroupBox(GroupDescriptor groupDescriptor)
        {
            GroupBox groupBox = new GroupBox()
            {
                Size = new Size(0, 0),
                Text = groupDescriptor.LanguageDescription.Text.Value
            };

            var nextParameterTop = LEFT_MARGIN;

            foreach (DeviceParameterDescriptor devicParameterDescriptor in groupDescriptor.DeviceParametersDescription)
            {
                var parameterControl = CreateParameterControl(devicParameterDescriptor);
                if (parameterControl != null)
                {
                    mParameterMapping.Add(devicParameterDescriptor, parameterControl);

                    parameterControl.Location = new Point(LEFT_MARGIN, nextParameterTop);
                    groupBox.Controls.Add(parameterControl);
                    nextParameterTop += parameterControl.Size.Height + MARGIN_BETWEEN_PARMETERCONTROLS;
                    AdjustControlSize(parameterControl, groupBox);
                }
            }

            // Returning null lets AddTabPagePanel skip groups whose parameters were all hidden or
            // unresolved.
            return groupBox.Controls.Count != 0 ? groupBox : null;
        }

        /// <summary>
        /// Only grows the parent, never shrinks it. Width uses the child's width alone plus
        /// RIGHT_MARGIN, while height uses the child's bottom edge plus BOTTOM_MARGIN.
        /// </summary>
        private void AdjustControlSize(Control childControl, Control parentControl)
        {
            if (childControl.Width > parentControl.Width)
            {
                parentControl.Width = childControl.Width + RIGHT_MARGIN;
            }
            var childControlBottopAlignment = childControl.Location.Y + childControl.Height + BOTTOM_MARGIN;
            if (parentControl.Height < childControlBottopAlignment)
            {
                parentControl.Height = childControlBottopAlignment;
            }
        }

        /// <summary>
        /// Null when the parameter is hidden, cannot be resolved, or fails to build, so callers
        /// just skip it.
        /// </summary>
        private ParameterControl CreateParameterControl(DeviceParameterDescriptor parameterDescriptor)
        {
            if (!IsParameterVisible(parameterDescriptor))
            {
                return null;
            }
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = GetParameter(mManager, AssociatedDeviceContainer, parameterDescriptor);
            return parameter != null ? BuildParameterControl(parameter) : null;
        }

        /// <summary>
        /// Passes the descriptor's id and its module, HMI and fieldbus types to the manager.
        /// hasFoundSubdevice tells whether any subdevice matched at all.
        /// </summary>
        private static Ixmetia.DTMKit.DeviceDescription.Parameter GetParameterOfFirstMatchingDeviceType(DRASATOR.DTMLib.Parameter.Manager manager, DeviceParameterDescriptor deviceParameterDescriptor, out bool hasFoundSubdevice)
        {
            return manager.GetParameterOfFirstMatchingDeviceType(
                (uint)deviceParameterDescriptor.InternalId,
                deviceParameterDescriptor.AssociatedToDeviceType.ModuleType,
                out hasFoundSubdevice,
                deviceParameterDescriptor.AssociatedToDeviceType.HmiType,
                deviceParameterDescriptor.AssociatedToDeviceType.FieldbusModuleType);
        }

        /// <summary>
        /// A descriptor with a module type is resolved either kernel-wide or through the
        /// container's subdevice of that module type. A descriptor without one always takes the
        /// first match over all subdevices, ignoring the container and the HMI and fieldbus types.
        /// </summary>
        public static Ixmetia.DTMKit.DeviceDescription.Parameter GetParameter(DRASATOR.DTMLib.Parameter.Manager manager, DeviceContainer associatedDeviceContainer, DeviceParameterDescriptor parameterDescriptor)
        {
            if (parameterDescriptor.AssociatedToDeviceType.ModuleType != null)
            {
                //  No device container is associated, so a subdevice has to be found by module type.
                if (associatedDeviceContainer == null)
                {
                    bool hasFoundSubdevice;
                    Ixmetia.DTMKit.DeviceDescription.Parameter result = GetParameterOfFirstMatchingDeviceType(manager, parameterDescriptor, out hasFoundSubdevice);

                    // Falls back to a search of all subdevices only when no subdevice matched. A
                    // subdevice that matched but lacks the parameter yields null.
                    if (result == null && !hasFoundSubdevice)
                    {
                        return manager.GetFirstParameterOfAllSubdevices((uint)parameterDescriptor.InternalId);
                    }
                    return result;
                }

                //Get the parameter from the the currently contained device (Container for the HMI)
                DRASATORSubDevice subdevice = associatedDeviceContainer.GetSubDeviceByModuleType((ModuleType)parameterDescriptor.AssociatedToDeviceType.ModuleType);

                if (subdevice == null)
                {
                    return null;
                }

                // The subdevice's NSubDev number selects which subdevice's copy of the parameter
                // is read.
                return manager.GetParameter((uint)subdevice.NSubDev, (uint)parameterDescriptor.InternalId);
            }

            //The module type is not specified, look for the first matching subdevice (sensor, amplifier etc) and get the parameter
            return manager.GetFirstParameterOfAllSubdevices((uint)parameterDescriptor.InternalId);
        }

        /// <summary>
        /// Without a container, a parameter is visible only if the first matching subdevice in the
        /// kernel belongs to one of the kernel's device containers. With a container, each type the
        /// descriptor specifies must be present in that container.
        /// </summary>
        private bool IsParameterVisible(DeviceParameterDescriptor parameterDescriptor)
        {
            bool result = true;
            if(AssociatedDeviceContainer == null)
            {
                DRASATOR.DTMLib.Engine.Kernel kernel = (DRASATOR.DTMLib.Engine.Kernel)BO.Kernel;
                DRASATORSubDevice subDevice = kernel.GetSubDeviceOfFirstMatchingDeviceType(parameterDescriptor.AssociatedToDeviceType.ModuleType, parameterDescriptor.AssociatedToDeviceType.HmiType, parameterDescriptor.AssociatedToDeviceType.FieldbusModuleType);

                foreach (DeviceContainer container in kernel.DeviceContainers)
                {
                    if (container.ContainedSubDevices.Any(item => item == subDevice))
                    {
                        return result;
                    }
                }

                return false;
            }

            if (parameterDescriptor.AssociatedToDeviceType.ModuleType != null && !AssociatedDeviceContainer.ContainsModuleType((ModuleType)parameterDescriptor.AssociatedToDeviceType.ModuleType))
            {
                return false;
            }

            // An HMI type of 0 is treated as unspecified, just like null.
            if (parameterDescriptor.AssociatedToDeviceType.HmiType != null && parameterDescriptor.AssociatedToDeviceType.HmiType != 0 && !AssociatedDeviceContainer.ContainsHmiType((DRASATOR.IDTMLib.BinaryLoading.HMIType)parameterDescriptor.AssociatedToDeviceType.HmiType))
            {
                return false;
            }

            // NoFieldbus counts as unspecified, just like null.
            if (parameterDescriptor.AssociatedToDeviceType.FieldbusModuleType != null && parameterDescriptor.AssociatedToDeviceType.FieldbusModuleType != DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType.NoFieldbus && !AssociatedDeviceContainer.ContainsFieldbusModuleType((DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType)parameterDescriptor.AssociatedToDeviceType.FieldbusModuleType))
            {
                return false;
            }

            return result;
        }

        // Only use this method if we have a single tab page
        private void ShowTabPageContentInPanel()
        {
            var tabpage = tabControl.TabPages[0];

            var panel = tabpage.Controls[0] as Panel;

            tabpage.Controls.Clear();
            tabControl.TabPages.Remove(tabpage);
            Controls.Remove(tabControl);
            Controls.Add(panel);
        }

        /// <summary>
        /// Builds the control's content and hooks its focus and accept events. It records the
        /// control and sets its initial enabled state from the kernel state and user rights. Any
        /// exception is reported through the kernel's OnError and turns into null, so one broken
        /// parameter does not stop the page.
        /// </summary>
        private ParameterControl BuildParameterControl(Ixmetia.DTMKit.DeviceDescription.Parameter p)
        {
            try
            {
                ParameterControl pc = mParamControlFactory.CreateParameterControl(p, DataSet, BO.Kernel);
                pc.GotFocus += ParameterControlGotFocusEventhandler;

                pc.ShowGroupIdentifier = false;
                pc.BuildContent();

                // The accept handler is attached only when the control has none yet.
                if (pc.OnAcceptChangedParameter == null)
                {
                    pc.OnAcceptChangedParameter += AcceptChangedParameterEventhandler;
                }

                mParameterControls.Add(pc);

                bool controlsEnabled = false;
                if (BO.Kernel.State == DTMState.Online)
                {
                    controlsEnabled = true;
                }
                pc.EnableDisableControl(controlsEnabled, BO.Kernel.UserInformation.Rights, true);

                return pc;
            }
            catch (Exception exc)
            {
                BO.Kernel.OnError("Error on creating ParameterControl for parameter '" + p.Name + "'", exc);
                return null;
            }
        }

        /// <summary>
        /// Finds the descriptor by a linear reverse lookup over the mapping, then notifies
        /// listeners with this applet as the source.
        /// </summary>
        private void ParameterControlGotFocusEventhandler(object sender, EventArgs e)
        {
            ParameterControl selectedParameterControl = (ParameterControl)sender;
            DeviceParameterDescriptor selectedParameter = mParameterMapping.Keys.ToList().Find(parameterDescriptor => mParameterMapping[parameterDescriptor] == selectedParameterControl);
            if (selectedParameter != null && ParameterSelected != null)
            {
                ParameterSelected(this, selectedParameter);
            }
        }

        private void AcceptChangedParameterEventhandler(ParameterControl pctrl)
        {
            CommitParameterChanges();
        }

        /// <summary>
        /// Sends the whole data set through the GUI helper, not just the parameter whose edit was
        /// accepted.
        /// </summary>
        private void CommitParameterChanges()
        {
            GuiHelper.TransmitChanges(DataSet);
        }

        /// <summary>
        /// Enables every built control when online and disables it when offline, both judged
        /// against the current user rights.
        /// </summary>
        private void AdjustParameterControlsVisibility(bool isOnline)
        {
            foreach (var parameterControl in mParameterControls)
            {
                parameterControl.EnableDisableControl(isOnline, BO.Kernel.UserInformation.Rights, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab control fills the applet. ShowTabPageContentInPanel removes it when a single
        /// page remains.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl = new TabControl();
            SuspendLayout();
            tabControl.Dock = DockStyle.Fill;
            tabControl.Location = new Point(0, 0);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(208, 173);
            tabControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tabControl);
            Name = "TabbedViewGroupApplet";
            Size = new Size(208, 173);
            ResumeLayout(false);
        }
    }
}
