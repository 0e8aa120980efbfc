/*
 * Puts a command in front of an IService. On every query, the first Visibility flag follows the
 * service's current IsEnabled. OnExecute returns whatever the service's Execute returns.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices
{
    public abstract class ExecuteService : Dtm3GuiCommand
    {
        /// <summary>
        /// Supplied by the subclass constructor and never replaced.
        /// </summary>
        private readonly IService mService;

        protected ExecuteService(IGUI gui, CommandDescriptor commandDescription, IService service) : base(gui, commandDescription)
        {
	        mService = service;
        }

        public override Visibility CheckVisibility() {
			return new Visibility(mService.IsEnabled, true);
		}

		protected override bool OnExecute(CommandInfo commandInfo = null) {
			return mService.Execute();
		}

        protected override void OnPrepareToRelease() {
        }
    }
}
