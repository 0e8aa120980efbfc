/*
 * Adjusts the function list when the device type is set: after the base class has done its setup,
 * each registered function is checked by id. Several are switched off, and BatchDosing becomes a
 * standard function while both output table views lose that status. Ids not named in the switch
 * keep whatever the base set.
 */
using System.Collections;

using DRASATOR.PumpDriveLib.DTMHandler;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.PumpDrive.PumpDriveDTM2
{
	/// <summary>
	/// Summary description for Functions.
	/// </summary>
	public class Functions: DRASATOR.PumpDriveLib.DTMHandler.Functions
	{
		public Functions(DTMBObase bo): base(bo)
		{}

		/// <summary>
		/// Reorganizes the functions depending on the device type.
		/// </summary>
		/// <param name="devicetype">Device type.</param>
		public override bool OnSetDevice(DTMDeviceType devicetype)
		{
			base.OnSetDevice(devicetype);

			// Iterating a copy keeps the loop independent of any change to List made by
			// SetFunctionToStandard.
			ArrayList table = new ArrayList(List.Values);

			foreach(Ixmetia.DTMKit.Engine.Function function in table)
			{
				switch((FunctionID)function.FunctionId)
				{
					case FunctionID.POCObjectControl:
						function.IsValid = false;
						break;
					case FunctionID.POCScnd:
					case FunctionID.POCRSO:
					case FunctionID.LagBased_Correction_Cntrl_OPTION_C1:
						function.IsValid = false;
						break;
					case FunctionID.DisplayStandardView:
					case FunctionID.CSWDisplayView:
						function.IsValid = false;
						break;
					case FunctionID.Filter_Filling_POC:
						function.IsValid = false;
						break;
					case FunctionID.BatchDosing:
						// setting the StandardFunctions for BatchDosing views and navigation
						SetFunctionToStandard((int)FunctionID.TwoOutputTableView, false); 
						SetFunctionToStandard((int)FunctionID.OneOutputTableView, false); 
						function.IsStandard = true;
						break;
					case FunctionID.ASInputTable:
						function.IsValid = false;
						break;
					case FunctionID.ASOutputTable:
						function.IsValid = false;
						break;
					case FunctionID.TerminalFunction:
						break;
				}
			}

			// Returns true whatever the base call returned.
			return true;
		}
	}
}
