namespace DRASATOR.LevelControlLib.Dtm3Gui.Commands.Views
{
    using Ixmetia.DTMKit;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
    using DRASATOR.LevelControlLib.OCX;
    using DRASATOR.DTMLib;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.GUILib;
    using Ixmetia.GUILib.Common;
    using Ixmetia.GUILib.GuiDescription.Command;

    public abstract class ShowMessageSettingsViewBase : ShowView
    {
        public ShowMessageSettingsViewBase(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// When the older parameter model (DTMLib.Parameters) has the message-settings parameter,
        /// the view also requires read rights on it for the current user. Otherwise (no parameter,
        /// or the newer model) the base visibility is returned unchanged.
        /// </summary>
        public override Visibility CheckVisibility()
        {
            Parameter messageLampParameter = (DtmGuiManager.Bo.Kernel.Configuration.Parameters as DRASATOR.DTMLib.Parameters)?.Manager.GetParameter((uint)StandardRegisters.MessageSettings);
            if (messageLampParameter != null)
            {
                Visibility visibility = base.CheckVisibility();
                bool visible = visibility.Enabled && messageLampParameter.ReadRights.Check(DtmGuiManager.Bo.Kernel.UserInformation.Rights);
                return new Visibility(visible, visible);
            }
            else
            {
                // Show Message Settings only available for LevelDevice
                return base.CheckVisibility();
            }
        }
    }
}
