/*
 * Offers the alternative-setpoint view as a DTM function command. The view is shown only when the
 * base command is enabled and the connected device passes the firmware check against version
 * "1.3.6". Opening it creates a new AlternativeSetpointControl each time.
 */
namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
    using DRASATOR.DTMLib;
    using DRASATOR.LevelControlLib.Parameter;
    using DRASATOR.LevelControlLib.OCX;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.GUILib;
    using Ixmetia.GUILib.Common;
    using Ixmetia.GUILib.GuiDescription.Command;

    [DtmFunctionIdentification(DtmFunctionName = "AlternativeSetpoint")]
    public class ShowAlternativeSettpointView : ShowView
    {
        public ShowAlternativeSettpointView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        public override Visibility CheckVisibility()
        {
            Visibility visibility = base.CheckVisibility();
            // The firmware check runs only when the base visibility is already enabled, because &&
            // short-circuits.
            bool minimumFirmwareVersionAvailable = visibility.Enabled && Functions.CheckIsFirmwareVersionGreaterThan(DtmGuiManager.Bo, "1.3.6");
            // One flag feeds both constructor arguments, so visibility and enabled state always
            // agree.
            return new Visibility(minimumFirmwareVersionAvailable, minimumFirmwareVersionAvailable);
        }

        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            return new AlternativeSetpointControl();
        }
    }
}
