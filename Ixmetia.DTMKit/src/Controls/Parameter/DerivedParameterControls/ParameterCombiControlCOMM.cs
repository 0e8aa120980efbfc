/*
 * Shows a communication-DTM enum parameter in the inherited combo box. It picks the entry by
 * matching the parameter value, taken as a string, against the item texts, not by its position
 * among the available enum keys.
 */
namespace Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls
{
    using Ixmetia.Common;
    using Ixmetia.Common.Localization;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.DTMKit.Localisation;
    using Ixmetia.DTMKit.Trace;
    using Ixmetia.DTMKit.Util;
    using Ixmetia.GUILib;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Control parameter of type COMMDTM enum.
    /// </summary>
    public class ParameterCombiControlCOMM : ParameterCombiControl
    {
      public ParameterCombiControlCOMM(
          Kernel kernel,
          ParameterDataSet editDataSet,
          DeviceDescription.Parameter parameter)
          : base(kernel, editDataSet, parameter)
      {
      }

      protected override void SelectComboBoxEntry(ComboBox comboBox)
      {
        try
        {
          // The "as string" cast gives null for a value that is not a string, and a null item
          // clears the selection.
          comboBox.SelectedItem = this.mParameterValue.Value as string;
        }
        catch (Exception ex)
        {
          KitLogger.GetErrorLogger().Error("Error during selecting ComboBox value!", ex);
        }
      }
    }
}
