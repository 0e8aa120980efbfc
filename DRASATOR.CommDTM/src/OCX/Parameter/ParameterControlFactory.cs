/*
 * Chooses the editing control for a parameter. Function parameters get a function control,
 * enumerated numbers get the key-based drop-down, and other enumerated parameters get the
 * text-matching drop-down. Everything else gets a text control.
 */
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using P = Ixmetia.DTMKit.DeviceDescription.Parameter;

namespace DRASATOR.CommDTM.OCX.Parameter
{
    public class ParameterControlFactory : IParameterControlFactory
    {
        public ParameterControl CreateParameterControl(P p, ParameterDataSet editDataSet, Kernel kernel)
        {
            // Checked first, so a function parameter that also has an enum still gets the function
            // control.
            if (p.IsFunction)
	        {
		        return new ParameterFunctionControl(kernel, editDataSet, p);
	        }

            if (p.Enum != null)
            {
                if (p is ParameterNumber)
                {
                    return new ParameterCombiControl(kernel, editDataSet, p);
                }

                return new ParameterCombiControlCOMM(kernel, editDataSet, p);
            }

            return new ParameterTextControl(kernel, editDataSet, p);
        }
    }
}
