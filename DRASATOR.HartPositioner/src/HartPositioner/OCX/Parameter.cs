/*
 * Registers two COM-visible controls under positioner-specific ProgIds and Guids: a navigation
 * control derived from LevelControlLib and a parameter comparer that inherits everything. The
 * navigation control differs only in reading from the DTM kernel whether internal IDs are shown.
 */
using System;
using System.Runtime.InteropServices;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Login;
using DRASATOR.HartLib;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.Parameter;

namespace DRASATOR.HartPositioner.OCX
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ProgId("DRASATOR.HartPositioner-Parameter-OCX")]
	[Guid("01A5AB61-A27A-4d37-BE91-C7D298E7342A")]
	public class NavigationControl : DRASATOR.LevelControlLib.OCX.NavigationControl
	{
		public NavigationControl()
		{
		}

		protected override bool ShowInternalID 
		{
			// The cast expects the kernel to be a DTMLib Kernel; any other kernel type throws
			// InvalidCastException here.
			get { return ((DRASATOR.DTMLib.Engine.Kernel)DTM.Kernel).ShowInternalIdInGui; }			
		}
    }

    [ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ProgId("DRASATOR.HartPositioner-ParameterComparer")]
    [Guid("A7594C87-0554-4d27-AF28-15F9BB4667F9")]
	public class ParameterComparer : LevelControlLib.OCX.ParameterComparer
	{
		public ParameterComparer()
		{
		}
    }
}
