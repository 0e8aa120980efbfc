using System.Windows.Forms;
using System.Drawing;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

using Ixmetia.DTMKit.Controls.Parameter;

namespace DRASATOR.PowerPolygon.Controls
{
    public partial class ManualParamPanel : UserControl
    {
        private ParameterManager mParameterManager;
        private ParameterDataSet mEditDataSet;
        private DTMBObase mBO;

        public ParameterControl RatedMotorPower { get; private set; }
        public ParameterControl RatedPumpSpeed { get; private set; }

        public ManualParamPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides Component.Dispose instead of overriding it, so it runs only when called through a
        /// ManualParamPanel reference. It detaches the handlers added in InitParameterControl.
        /// </summary>
        new public void Dispose()
        {
            foreach (Control ctrl in Controls)
            {
                ParameterControl paramCtrl = ctrl as ParameterControl;
                if (paramCtrl != null)
                {
                    paramCtrl.OnAcceptChangedParameter -= OnAcceptChangedParameterEventhandler;
                }
            }
        }

        public event AcceptChangedParamDelegate AcceptChangedParameter;

        private ParameterControl InitParameterControl(DRASATOR.DTMLib.StandardRegisters standardRegisters, string name, Point location, int tabIndex)
        {
            ParameterControlFactory factory = new ParameterControlFactory();

            var param = mParameterManager.Manager.GetParameter(standardRegisters);
            var result = factory.CreateParameterControl(param, mEditDataSet, mBO.Kernel);
            result.OnAcceptChangedParameter += OnAcceptChangedParameterEventhandler;
            result.ConfirmAction = true;
            result.ShowGroupIdentifier = false;
            result.ShowInternalId = false;
            result.BuildContent();
            this.SuspendLayout();


            result.Location = location;
            result.Name = name;
            result.TabIndex = tabIndex;
            // Grows the panel height so the new control fits, but never shrinks it. With the
            // designer height of 89, a control at Y 48 with height 50 raises it to 98.
            if (this.Size.Height < (result.Location.Y + result.Height))
            {
                this.Size = new Size(this.Size.Width, result.Location.Y + result.Height);
            }
            Controls.Add(result);
            this.ResumeLayout(false);

            return result;
        }

        private void OnAcceptChangedParameterEventhandler(ParameterControl pctrl)
        {
            // With no subscribers the event is null, so it is raised only when someone is
            // listening.
            if (AcceptChangedParameter != null)
            {
                AcceptChangedParameter(pctrl);
            }
        }

        /// <summary>
        /// The fields must be set before the controls are created, because InitParameterControl
        /// reads them. Each call adds two more controls.
        /// </summary>
        public void Init(ParameterManager parameterManager, ParameterDataSet editDataSet, DTMBObase bo)
        {
            mParameterManager = parameterManager;
            mEditDataSet = editDataSet;
            mBO = bo;

            RatedMotorPower = InitParameterControl(DRASATOR.DTMLib.StandardRegisters.RatedMotorPowerParam, "pcRatedMotorPower", new Point(12, 21), 0);
            RatedPumpSpeed = InitParameterControl(DRASATOR.DTMLib.StandardRegisters.RatedPumpSpeed, "pcRatedPumpSpeed", new Point(12, 48), 0);
        }
    }
}
