using DRASATOR.DeviceDescription;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.Parameter;
//
// IMPORTANT NOTE: This code has been generated during the DTM Generation process 
// and only contain the calling structure to the corresponding OCX controls. 
//
namespace DRASATOR.IFSE.DTM
{
  /// <summary>
  /// Binds the generic function set to this device's OCX controls; an empty ProgID means no control
  /// is supplied for that function.
  /// </summary>
  public class Functions : LevelControlLib.Parameter.Functions
  {
    #region Constructor

    public Functions(Ixmetia.DTMKit.DTMBObase bo)
        : base(bo)
    {
    }

    #endregion Constructor

    #region References to function OCXs

    /// <summary>
    /// PumpStatus OCX progid
    /// </summary>
    protected override string OCXProgIDPumpStatus
    {
      // Empty ProgIDs here and below match the functions disabled in OnSetDevice.
      get { return ""; }
    }

    /// <summary>
    /// TrendView OCX progid
    /// </summary>
    protected override string OCXProgIDTrendView
    {
      get { return ""; }
    }

    /// <summary>
    /// HardwareSettingsDateTimeSelector OCX progid
    /// </summary>
    protected override string OCXProgIdDateTimeSelector
    {
      get { return ""; }
    }

    /// <summary>
    /// LoadSpectrum OCX progid
    /// </summary>
    protected override string OCXProgIdLoadSpectrum
    {
      get { return ""; }
    }

    /// <summary>
    /// Messages OCX progid
    /// </summary>
    protected override string OCXProgIdMessages
    {
      get { return ""; }
    }

    /// <summary>
    /// AlertsDialog OCX progid
    /// </summary>
    protected override string OCXProgIdAlertsDialog
    {
      get { return ""; }
    }

    /// <summary>
    /// HMIControl OCX progid
    /// </summary>
    protected override string OCXProgIdHMIControl
    {
      get { return ""; }
    }

    /// <summary>
    /// ParameterComparer OCX progid
    /// </summary>
    protected override string OCXProgIdParameterComparer
    {
      get { return ""; }
    }

    /// <summary>
    /// ParameterDialog OCX progid
    /// </summary>
    protected override string OCXProgIdParameterDialog
    {
      // Must equal the ProgId attribute on ParameterControl.
      get { return "DRASATOR.IFSE-Parameter-OCX"; }
    }

    /// <summary>
    /// AlternativeSetpoint OCX progid
    /// </summary>
    protected override string OCXProgIdAlternativeSetpoint
    {
      get { return ""; }
    }

    /// <summary>
    /// RootmenuSettings OCX progid
    /// </summary>
    protected override string OCXProgIdRootmenuSettings
    {
      get { return ""; }
    }

    /// <summary>
    /// DTM2PrintControl OCX progid
    /// </summary>
    protected override string OCXDTM2PrintControl
    {
      // Must equal the ProgId attribute on DTM2PrintControl.
      get { return "DRASATOR.IFSE-DTM2PrintControl-OCX"; }
    }

    /// <summary>
    /// DTM3GUI OCX progid
    /// </summary>
    protected override string OCXEnhancedDTMGUI
    {
      // Must equal the ProgId attribute on DTM2GUI.
      get { return "DRASATOR.IFSE-DTM2GUI-OCX"; }
    }

    /// <summary>
    /// HMISimulator OCX progid
    /// </summary>
    protected override string OCXProgIDHMISimulator
    {
      get { return ""; }
    }

    /// <summary>
    /// OperationHistoryGUI OCX progid
    /// </summary>
    protected override string OCXProgIDOperationHistory
    {
      get { return ""; }
    }

    /// <summary>
    /// ExportHistograms OCX progid
    /// </summary>
    protected override string OCXProgIDExportHistograms
    {
      get { return ""; }
    }

    #endregion

    #region Predefined functions from the FDT-Interface

    /// <summary>
    /// Checks if a function can be executed or not. 
    /// </summary>
    protected override bool OnCanExecute(Ixmetia.DTMKit.Engine.Function function)
    {
      // Every function follows the one kernel flag, so all of them are enabled or disabled
      // together.
      return BO.Kernel.CanFunctionExecute;
    }

    /// <summary>
	  /// This function can be used to set special functions of the DTM depending on the DTMDeviceType.
	  /// </summary>
	  public override bool OnSetDevice(Ixmetia.DTMKit.FDT.DTMDeviceType devicetype)
	  {
		  // The base runs first; the loop below then overrides what it set.
		  base.OnSetDevice(devicetype);
		  // Iterates over a copy of the values, so SetFunctionToStandard can change function
		  // entries without breaking the enumeration.
		  System.Collections.ArrayList list =
			  new System.Collections.ArrayList(List.Values);
		  // Function IDs without a case, such as LoadDefaults, keep whatever the base set.
		  foreach (Ixmetia.DTMKit.Engine.Function f in list)
		  {
			  switch (f.FunctionId)
			  {
				  case /* 1005 */ (int)FunctionIds.fuIdForceIO:
					  {
						  // Disabled because this device has no ForceIO support.
						  f.IsValid = false;
						  break;
					  }
				  case /* 1009 */ (int)FunctionIds.fuIdOpHistory:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 1001 */ (int)FunctionIds.fuIdHmi:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 1003 */ (int)FunctionIds.fuIdLoadSpectrum:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 1002 */ (int)FunctionIds.fuIdMessages:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 15 */ (int)FunctionIds.fuIdAlertDialog:
					  {
						  f.IsValid = false;
						  break;
					  }
				  // The three plot functions are handled together.
				  case /* 16 */ (int)FunctionIds.fuIdShowPlot0:
				  case /* 17 */ (int)FunctionIds.fuIdShowPlot1:
				  case /* 18 */ (int)FunctionIds.fuIdShowPlot2:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 12 */ (int)FunctionIds.fuIdDateTimeSelector:
				  case /* 13 */ (int)FunctionIds.fuIdDateTimeSelectorNew:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 14 */ (int)FunctionIds.fuIdAlternativeSetpoint:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 1004 */ (int)FunctionIds.fuIdParameterComparison:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 1007 */ (int)FunctionIds.fuIdPumpStatus:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 1008 */ (int)FunctionIds.fuIdTrendView:
					  {
						  f.IsValid = false;
						  break;
					  }
				  // Print becomes the standard print entry in place of print preview and print
				  // page.
				  case /* 20 */ (int)FunctionIds.fuIdPrint:
					  {
						  SetFunctionToStandard((int)FunctionIds.fuIdPrintPreview, false);
						  SetFunctionToStandard((int)FunctionIds.fuIdPrintPage, false);
						  f.IsStandard = true;
						  break;
					  }
				  case /* 1006 */ (int)FunctionIds.fuIdHMISimulator:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 1010 */ (int)FunctionIds.fuIdExportVarHisto:
					  {
						  f.IsValid = false;
						  break;
					  }
				  case /* 19 */ (int)FunctionIds.fuIdLoadDefaults:
					  {
						  /* Do not disable fufId19 */
						  break;
					  }
			  }
		  }
		  // Always reports success, whatever the device type.
		  return true;
	  }

    #endregion Predefined functions from the FDT-Interface
  }
}
