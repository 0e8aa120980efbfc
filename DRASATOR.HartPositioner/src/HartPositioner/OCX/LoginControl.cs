/*
 * Publishes the HartLib login control as a COM object with this positioner's ProgId and Guid, and
 * inherits all of its behaviour unchanged.
 */
using System;
using System.Runtime.InteropServices;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DTMLib.Login;

namespace DRASATOR.HartPositioner.OCX
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ProgId("DRASATOR.HartPositioner-Login-OCX")]
	[Guid("F7314741-376B-4f46-A947-598DAE64D468")]
	public class LoginControl : HartLib.OCX.LoginControl
	{
        /// <summary>
        /// Public and parameterless, so COM can create the control.
        /// </summary>
        public LoginControl()
		{
		}
	}
}
