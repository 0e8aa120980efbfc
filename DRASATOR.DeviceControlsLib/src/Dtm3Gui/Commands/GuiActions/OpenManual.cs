/*
 * Starts the manual file named in GuiConfigurations through Process.Start. A failure is passed to
 * the kernel's OnError, together with the file path, and is not thrown.
 */
using System;
using System.Diagnostics;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions
{
    public class OpenManual : Dtm3GuiCommand
    {
        private readonly IDtmGuiManagerNew mDtmGuiManager;

        public OpenManual(IGUI gui, CommandDescriptor descriptor) : base(gui, descriptor)
        {
            mDtmGuiManager = (IDtmGuiManagerNew)gui;
        }

        protected override bool OnExecute(CommandInfo commandInfo = null) {
            try {
                // The configured path is used as it stands; a null path or a missing file ends in
                // the catch block.
                var startInfo = new ProcessStartInfo(mDtmGuiManager.GuiConfigurations.ManualFile);

                var process = new Process();
                process.StartInfo = startInfo;
                process.Start();
            }
            catch (Exception e) {
                mDtmGuiManager.Bo.Kernel.OnError($"Failure during opening file {mDtmGuiManager.GuiConfigurations.ManualFile}. ",e);
            }

            // True is returned even when starting failed, so callers cannot tell the two outcomes
            // apart.
            return true;
        }

        public override Visibility CheckVisibility() {
            return new Visibility(true, true);
        }

        protected override void OnPrepareToRelease()
        {
        }
    }
}
