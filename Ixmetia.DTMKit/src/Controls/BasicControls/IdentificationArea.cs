using System.Windows.Forms;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.DeviceDescription;

namespace Ixmetia.DTMKit.Controls.BasicControls
{
    /// <summary>
    /// Strip of a main GUI that shows one identifying parameter of the device (e.g. a customer
    /// description), given by its slot address; hidden when the description has no such parameter.
    /// </summary>
    public class IdentificationArea : UserControl
    {
        public void ConfigureIdentificationArea(DTMBObase dtm, ParameterDataSet dataSet, uint slotAddress)
        {
            Controls.Clear();
            DeviceDescription.Parameter parameter = (dtm.Kernel.Parameters as DeviceDescription.Parameters)?.Manager.GetParameter(slotAddress);
            Visible = parameter != null;
            if (parameter == null)
                return;
            Control control = new ParameterControlFactory().CreateParameterControl(parameter, dataSet, dtm.Kernel);
            control.Dock = DockStyle.Fill;
            Height = control.Height;
            Controls.Add(control);
        }
    }
}
