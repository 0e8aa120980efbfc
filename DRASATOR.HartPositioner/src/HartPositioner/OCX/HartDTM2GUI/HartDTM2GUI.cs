/*
 * Exposes the HART main GUI to COM clients as a registered, late-bound control; its behaviour
 * comes entirely from HartMainGUI, and this class adds only the COM identity.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using DevExpress.XtraBars;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Login;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.HartPositioner.OCX.HartDTM2GUI
{
	[ProgId("DRASATOR.HartPositioner-DTM2EnhancedGUI-OCX")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[Guid("257E8047-2C60-4097-B578-0C2C3708DBA5")]
	public class HartDTM2GUI : HartMainGUI
	{
		/// <summary>
		/// COM creates the control through its ProgId, so it needs this public parameterless
		/// constructor.
		/// </summary>
		public HartDTM2GUI()
		{}
	}
}
