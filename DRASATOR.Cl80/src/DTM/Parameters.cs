/*
 * Exports the parameter values of the directly connected device as FDT DtmVariables XML. All
 * values sit under a single ParaRoot element, in the order the parameter manager yields them.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DeviceDescription;
using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib.Parameter;
using System.Linq;
using System.Text;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;

namespace DRASATOR.Cl80.DTM
{    
	public class Parameters : ParametersNew
    {
        public Parameters(DTMBObase bo) : base(bo)
        {
        }

        public override string OnExportedVariables()
        {
	        // Only the first directly connected device instance is exported. With none, the result
	        // is an empty string rather than an empty root element.
	        var deviceInstance = ParameterManager.DeviceInstances.FirstOrDefault(di => di.IsDirectlyConnected);

	        if (deviceInstance != null)
	        {
		        StringBuilder stringBuilder = new StringBuilder();
		        stringBuilder.Append("<fdt:DtmVariables name=\"ParaRoot\" descriptor=\"root of parameters\">");

		        var parameterValues = ParameterManager.GetParametersWithValuesFromGlobalInstanceDataSet(deviceInstance);

		        foreach (KeyValuePair<ParameterDescriptor, object> keyValuePair in parameterValues)
		        {
			        stringBuilder.Append(FdtXmlVariable(keyValuePair.Key, keyValuePair.Value));
		        }

		        stringBuilder.Append("</fdt:DtmVariables>");

		        return stringBuilder.ToString();
	        }

	        return string.Empty;
        }

        /// <summary>
        /// The name is the trimmed menu number. Name and value are XML escaped before insertion.
        /// A null value gives an empty display
        /// string.
        /// </summary>
        private static string FdtXmlVariable(ParameterDescriptor parameterDescriptor, object value)
        {
	        // For menu number " 1.2 " and value 1.5, the output is name="1.2" with display string
	        // "1.5". Convert.ToString uses the current culture, so under a comma-decimal culture
	        // the display string becomes "1,5".
	        return string.Format("<fdt:DtmVariable name=\"{0}\">", System.Security.SecurityElement.Escape(parameterDescriptor.MenuNumber.Trim())) +
	               "<fdt:Value>" + string.Format("<fdt:Display string=\"{0}\"/>", System.Security.SecurityElement.Escape(Convert.ToString(value))) + "</fdt:Value></fdt:DtmVariable>";
        }
	}
}
