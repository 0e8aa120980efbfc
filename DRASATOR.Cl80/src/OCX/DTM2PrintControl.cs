/*
 * Exposes the base print control to COM under the ProgId that Functions returns, and passes the
 * localization manager through unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ixmetia.Common.Localization;

namespace DRASATOR.Cl80.OCX
{
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[Guid("5749be8e-817c-4288-9ef4-f01adffadc49")]
	[ProgId("DRASATOR.Cl80-DTM2PrintControl-OCX")]
	[ComVisible(true)]
	public class DTM2PrintControl : DRASATOR.LevelControlLib.OCX.EnhancedDTMGUI.DTM2PrintControl
	{
		public DTM2PrintControl(ILocalizationManager localization) : base(localization)
		{
		}
	}
}
