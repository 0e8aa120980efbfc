using System;
using Ixmetia.Common.Localization;
using DRASATOR.LevelControlLib.OCX.EnhancedDTMGUI;
using DRASATOR.IFSE.DTM;
using System.Runtime.InteropServices;

// IMPORTANT NOTE: This code has been generated during the DTM Generation process 
// and only contain the calling structure to the corresponding OCX controls. 
//
namespace DRASATOR.IFSE.OCX
{
	/// <summary>
	/// This OCX is created for printing the parameter, variable or some special windows. 
	/// </summary>
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [Guid("1f201b7e-8ca2-42b1-b9c1-6aec307a37ac")]
  [ProgId("DRASATOR.IFSE-DTM2PrintControl-OCX")]
  [ComVisible(true)]
  public class DTM2PrintControl : DRASATOR.LevelControlLib.OCX.EnhancedDTMGUI.DTM2PrintControl
  {
	  #region Constructor

	  /// <summary>
	  /// The print control needs the localization manager to render localized output.
	  /// </summary>
	  public DTM2PrintControl(ILocalizationManager localization)
		  : base(localization)
	  {
	  }

	  #endregion Constructor
  }
}
