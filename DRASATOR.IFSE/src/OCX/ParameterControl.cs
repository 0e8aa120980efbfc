using System;
using System.Runtime.InteropServices;
using DRASATOR.LevelControlLib.OCX;
using DRASATOR.IFSE.DTM;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.DeviceDescription;

// IMPORTANT NOTE: This code has been generated during the DTM Generation process 
// and only contain the calling structure to the corresponding OCX controls. 
//
namespace DRASATOR.IFSE.OCX
{
  /// <summary>
  /// Edit all parameters of a device. For this purpose the OCX loads the defined xml-files for the corresponding device generation. 
  /// </summary>
  [Guid("2beb237b-de1a-4091-98e0-75f03d147397")]
  [ProgId("DRASATOR.IFSE-Parameter-OCX")]
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  public class ParameterControl : NavigationControl
  {
  }
}
