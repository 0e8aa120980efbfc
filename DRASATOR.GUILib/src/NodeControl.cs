/*
 * Abstract base for user controls that show one parameter UI item from a view model and take part
 * in the DTM2 component tree through IDtm2Component. The constructor requires a non-null view
 * model and kernel, copies Visible and then keeps it in step through PropertyChanged. Derived
 * classes build their content in Init and must call the base PrepareToReleaseDTM2, which disposes
 * the tooltip and detaches the Visible handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using DRASATOR.BusinessModel.ViewModels;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using OurToolTip = Ixmetia.DTMKit.Controls.BasicControls.OurToolTip;

namespace DRASATOR.GUILib
{
    public abstract partial class NodeControl : UserControl, IDtm2Component
    {
        private readonly ParameterUIItemViewModel mParameterUIItemViewModel;

        protected NodeControl(ParameterUIItemViewModel parameterUIItemViewModel, IKernel kernel)
        {

            mParameterUIItemViewModel = parameterUIItemViewModel ?? throw new ArgumentNullException(nameof(parameterUIItemViewModel));
            Kernel = kernel ?? throw new ArgumentNullException(nameof(kernel));
            // Initial value only; later changes come through
            // ParameterUIItemViewModelPropertyChangedEventHandler.
            Visible = mParameterUIItemViewModel.Visible;

            mParameterUIItemViewModel.PropertyChanged += ParameterUIItemViewModelPropertyChangedEventHandler;
        }

        public abstract void Init();

        protected IKernel Kernel { get; }

        protected ILocalizationManager Localization => Kernel.Localization;

        protected OurToolTip Tooltip { get; } = new OurToolTip();

        public string MenuId => mParameterUIItemViewModel.Id;

        /// <summary>
        /// TabStop follows the view model's Enabled; derived classes call this when Enabled
        /// changes.
        /// </summary>
        protected void UpdateTabStopState()
        {
            TabStop = mParameterUIItemViewModel.Enabled;
        }

        /// <summary>
        /// Shifts each direct child except the label right by the offset and keeps its Y; a child
        /// at X 120 with offset 30 moves to 150. Nested children move only with their parent.
        /// </summary>
        protected void AdjustSubControls(Control parentControl, Label label, int additionalOffsetDueToWidestParameterName)
        {
            foreach (Control subControl in parentControl.Controls)
            {
                if (subControl != label)
                {
                    subControl.Location = new Point(subControl.Location.X + additionalOffsetDueToWidestParameterName, subControl.Location.Y);
                }
            }
        }

        private void ParameterUIItemViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == nameof(ParameterUIItemViewModel.Visible))
            {
                Visible = mParameterUIItemViewModel.Visible;
            }
        }

        /// <summary>
        /// Both arguments are unused; each call replaces Childs with a new empty list, and Childs
        /// stays null until the first call.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            Childs = new System.Collections.Generic.List<IDtm2Component>();
        }

        public void OnlineStateChanged(bool isOnline)
        {
        }

        /// <summary>
        /// After this the control no longer follows the view model's Visible.
        /// </summary>
        public virtual void PrepareToReleaseDTM2()
        {
            Tooltip.RemoveAll();
            Tooltip.Dispose();
            mParameterUIItemViewModel.PropertyChanged -= ParameterUIItemViewModelPropertyChangedEventHandler;
        }

        public System.Collections.Generic.List<IDtm2Component> Childs { get; private set; }
    }
}
