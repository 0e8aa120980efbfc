/*
 * A drop-down variant that selects the entry whose text equals the parameter value's text, instead
 * of looking up an enum key.
 */
using System;
using System.Windows.Forms;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.CommDTM.OCX.Parameter
{
    public class ParameterCombiControlCOMM : ParameterCombiControl
    {
        public ParameterCombiControlCOMM(Kernel kernel, ParameterDataSet editDataSet, Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
            : base(kernel, editDataSet, parameter)
        {
        }

        protected override void SelectComboBoxEntry(System.Windows.Forms.ComboBox comboBox)
        {
            try
            {
                // The value's ToString must equal an item text exactly; exceptions, such as from a
                // null value, are logged and not passed on.
                comboBox.SelectedItem = mParameterValue.Value.ToString();
            }
            catch (Exception ex)
            {
                Kernel.ErrorLogger.Error("Error during selecting ComboBox value!", ex);
            }
        }
    }
}
