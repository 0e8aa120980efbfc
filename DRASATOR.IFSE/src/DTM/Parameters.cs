using System;
using System.Linq;
using System.Text;
using Ixmetia.DTMKit;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.LevelControlLib.Parameter;
//
// IMPORTANT NOTE: This code has been generated during the DTM Generation process 
// and only contain the calling structure to the corresponding OCX controls. 
//
namespace DRASATOR.IFSE.DTM
{
  public class Parameters : ParametersNew
  {
    #region Constructor

    public Parameters(DTMBObase bo)
        : base(bo)
    {
    }

    #endregion Constructor

    #region Overrides

    /// <summary>
    /// Returns an FDT DtmVariables XML fragment for the first directly connected device, or an
    /// empty string when none is connected.
    /// </summary>
    public override string OnExportedVariables()
    {
        var device = ParameterManager.DeviceInstances.FirstOrDefault(di => di.IsDirectlyConnected);
        if (device != null)
        {
            var builder = new StringBuilder();
            // Everything is joined as a plain string; the values are XML-escaped per variable.
            builder.Append(@"<fdt:DtmVariables name=""ParaRoot"" descriptor=""root of parameters"">");

            var dataSet = ParameterManager.GetParametersWithValuesFromGlobalInstanceDataSet(device);
            foreach (var paraValue in dataSet)
            {
                builder.Append(FdtXmlVariable(paraValue.Key, paraValue.Value));
            }

            builder.Append(@"</fdt:DtmVariables>");
            return builder.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// One variable per parameter: its name is the trimmed menu number, and the value is shown in
    /// its Convert.ToString form.
    /// </summary>
    private static string FdtXmlVariable(ParameterDescriptor parameterDescriptor, object value)
    {
        return
                  $@"<fdt:DtmVariable name=""{parameterDescriptor.MenuNumber.Trim()}"">"
                + $@"<fdt:Value>"
                + $@"<fdt:Display string=""{System.Security.SecurityElement.Escape(Convert.ToString(value))}""/>"
                + $@"</fdt:Value>"
                + $@"</fdt:DtmVariable>";
    }

    #endregion Overrides
  }
}
