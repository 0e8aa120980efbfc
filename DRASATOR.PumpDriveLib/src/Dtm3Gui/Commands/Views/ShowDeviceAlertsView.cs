using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.PumpDriveLib.OCX.DeviceAlertsControls;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.PumpDriveLib.Dtm3Gui.Commands.Views
{
	/// <summary>
	/// This class represents the <see cref="IDtm2Component"/> to use when the device alerts
	/// command is issued.
	/// </summary>
	[DtmFunctionIdentificationAttribute(DtmFunctionName = "DeviceAlerts")]
	public class ShowDeviceAlertsView : ShowView
	{
		public ShowDeviceAlertsView(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription)
		{
		}

		/// <summary>
		/// A new control is created each time the command shows the view.
		/// </summary>
		protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
		{
			return new DeviceAlertsControl()
			{
				ControlName = GetViewName()
			};
		}
	}
}
