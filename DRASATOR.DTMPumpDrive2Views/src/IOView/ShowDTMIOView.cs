/*
 * Command that opens the I/O view: each request builds a new DTMIOView whose view model draws on
 * the kernel's parameter and online managers, and release detaches the view type from cyclic
 * updates when flagged running.
 */
using System.Windows.Forms;
using Ixmetia.DTMKit;
using Ixmetia.ProtocolContract;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;
using DRASATOR.DTMLib;

namespace DRASATOR.IOView
{
    public class ShowDTMIOView : ShowView
    {
        /// <summary>
        /// Gates unregistration from the cyclic updater during release.
        /// </summary>
        private bool bRunning;

        public ShowDTMIOView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            // The cast throws InvalidCastException if the parameters are of another type.
            var data = ((ParametersNew)DtmGuiManager.Bo.Kernel.Parameters);

            // A fresh view and view model are created per call, sharing this command's GUI
            // manager.
            return new DTMIOView(new DTMIOViewViewModel(data.ParameterManager, commandInfo)
                                             {
                                                 DtmGuiManager = this.DtmGuiManager,
                                                 OnlineManager = data.OnlineManager
                                             });
        }

        protected override void OnPrepareToRelease()
        {
            if (bRunning)
            {
                // Cleared first so a repeated release skips a second unregister.
                bRunning = false;
                DtmGuiManager.OnlineServices.CyclicUpdater.UnregisterView(GetType());
            }

            base.OnPrepareToRelease();
        }
    }
}
