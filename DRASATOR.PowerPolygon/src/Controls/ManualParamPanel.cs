/*
 * Shows editors for two float device parameters, rated motor power and rated pump speed. After
 * construction, Init must be called to store the parameter manager, edit data set and object that
 * InitParameterControl needs, and then to build each editor. InitParameterControl looks up the
 * parameter, wraps it in a view model, gets a control from the factory, places it and grows the
 * panel to fit. Dispose asks each parameter control among the children to prepare for release.
 */
using System.Windows.Forms;
using System.Drawing;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using DRASATOR.DeviceDescription;
using DRASATOR.GUILib.Parameter;
using Ixmetia.DTMKit;

namespace DRASATOR.PowerPolygon.Controls
{
    public partial class ManualParamPanel : UserControl
    {
        /// <summary>
        /// Set only by Init, before any control is built, because InitParameterControl reads all
        /// three.
        /// </summary>
        private ParameterManager mParameterManager;
        private IParameterDataSet mEditDataSet;
        private DTMBObase mBO;

        /// <summary>
        /// The parameters the two controls edit.
        /// </summary>
        public ParameterDescriptor RatedMotorPower { get; private set; }
        public ParameterDescriptor RatedPumpSpeed { get; private set; }

        public ManualParamPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides Component.Dispose instead of overriding it, so it runs only when called through a
        /// ManualParamPanel reference. It releases the controls added in InitParameterControl.
        /// </summary>
        new public void Dispose()
        {
            foreach (Control ctrl in Controls)
            {
                // Any child that is not a ParameterControl is skipped.
                ParameterControl paramCtrl = ctrl as ParameterControl;
                if (paramCtrl != null)
                {
                    paramCtrl.PrepareToReleaseDTM2();
                }
            }
        }

        /// <summary>
        /// A value accepted with Enter is downloaded when online, or saved to the offline data set,
        /// by the control's own view model.
        /// </summary>
        private ParameterDescriptor InitParameterControl(DRASATOR.DTMLib.StandardRegisters standardRegisters, string name, Point location, int tabIndex)
        {
            var param = mParameterManager.GetParameter(standardRegisters);
            var viewModel = new FloatParameterViewModel(mEditDataSet, mBO.Kernel, mParameterManager.OnlineManager, mParameterManager.Manager, param, mParameterManager.DtmGuiManager.Dispatcher, false) { ShowGroupIdentifier = false };
            viewModel.Init();
            var result = ParameterControlFactory.CreateParameterControl(viewModel, mBO.Kernel, BackColor, 0);
            this.SuspendLayout();


            result.Location = location;
            result.Name = name;
            result.TabIndex = tabIndex;
            // The panel only grows, never shrinks. With the designer height of 89, a control at Y
            // 48 that is 50 high ends at 98, so the panel becomes 98 high; one that ends at 78
            // leaves it at 89.
            if (this.Size.Height < (result.Location.Y + result.Height))
            {
                this.Size = new Size(this.Size.Width, result.Location.Y + result.Height);
            }
            Controls.Add(result);
            this.ResumeLayout(false);

            return param;
        }

        public void Init(ParameterManager parameterManager, IParameterDataSet editDataSet, DTMBObase bo)
        {
            mParameterManager = parameterManager;
            mEditDataSet = editDataSet;
            mBO = bo;

            // The second editor sits 27 pixels below the first.
            RatedMotorPower = InitParameterControl(DRASATOR.DTMLib.StandardRegisters.RatedMotorPowerParam, "pcRatedMotorPower", new Point(12, 21), 0);
            RatedPumpSpeed = InitParameterControl(DRASATOR.DTMLib.StandardRegisters.RatedPumpSpeed, "pcRatedPumpSpeed", new Point(12, 48), 0);
        }
    }
}
