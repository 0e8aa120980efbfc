/*
 * Exposes the LevelControlLib print control to COM under this positioner's own ProgId and Guid.
 * The subclass adds no behaviour of its own.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

using DRASATOR.DTMLib.Login;

namespace DRASATOR.HartPositioner.OCX
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	
	[ProgId("DRASATOR.HartPositioner-DTM2PrintControl")]
	[Guid("6AD5F999-98E0-4f1f-9698-BFF546E52069")]
	public class DTM2PrintControl : LevelControlLib.OCX.EnhancedDTMGUI.DTM2PrintControl
	{
		/// <summary>
		/// The localization manager is only handed on to the base control.
		/// </summary>
		public DTM2PrintControl(Ixmetia.Common.Localization.ILocalizationManager localization) : base(localization)
		{
		}
	}
}
