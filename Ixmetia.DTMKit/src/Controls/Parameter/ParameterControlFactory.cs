using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls;
using Ixmetia.DTMKit.Engine;

using System;

namespace Ixmetia.DTMKit.Controls.Parameter
{
    /// <summary>
    ///  Factory class for parameter control objects
    /// </summary>
    public class ParameterControlFactory : IParameterControlFactory
    {
        /// <summary>
        /// Creates a parameter control object of type ParameterFunctionControl
        /// if it is a function parameter.
        /// of type ParameterCombiControl if it is a number enum parameter.
        /// of type ParameterCombiControlCOMM if it is a numberless enum parameter.
        /// of type ParameterTextControl if it is a plain text parameter.
        /// </summary>
        /// <param name="p">parameter descriptor</param>
        /// <param name="editDataSet">reference to DTM edit dataset</param>
        /// <param name="kernel">reference to the DTM kernel</param>
        /// <returns>the new paramter control object</returns>
        public ParameterControl CreateParameterControl(Ixmetia.DTMKit.DeviceDescription.Parameter p, ParameterDataSet editDataSet, Kernel kernel)
        {
            // Checked first, so a function parameter that also has an enum still gets the function
            // control.
            if (p.IsFunction)
            {
                // Function parameters always get the ParameterFunctionControl, which
                // also shows the number box.
                return new ParameterFunctionControl(kernel, editDataSet, p);
            }
            else if (p.Enum != null)
            {
                // If the parameter is a numberless enum, a combi box without number 
                // box has to created 
                if (p is ParameterNumber)
                {
                    return new ParameterCombiControl(kernel, editDataSet, p);
                }
                else
                {
                    // Every enum parameter that is not a ParameterNumber gets the control without
                    // a number box.
                    return new ParameterCombiControlCOMM(kernel, editDataSet, p);
                }
            }

            // Everything that is neither a function nor an enum falls back to the text control,
            // including number parameters without an enum.
            return new ParameterTextControl(kernel, editDataSet, p);
        }
    }
}
