/*
 * Opens a numbered DTM function on the topology's root DTM, the same way ExecuteCommDtmFunction
 * runs one, but through IDtmFunctions.OpenDtmFunction. The id comes from the command's
 * DtmFunctionCommandDescriptor.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.Command;
using DRASATOR.IDTMLib.DtmFunctions;
using Ixmetia.DTMKit.Engine;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions
{
    public class OpenCommDtmFunction : Dtm3GuiCommand
    {
        private IDtmGuiManagerNew mGuiManager;
        private TopologyManager mTopologyManager;
        public OpenCommDtmFunction(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription)
        {
            // The gui must be an IDtmGuiManagerNew; any other IGUI throws InvalidCastException
            // here.
            mGuiManager = (IDtmGuiManagerNew) gui;
            mTopologyManager = mGuiManager.Bo.Kernel.TopologyManager;
        }

        protected override bool OnExecute(CommandInfo commandInfo = null)
        {
            // Throws InvalidCastException if the command was built from a descriptor of another
            // type.
            var commandDescription = (DtmFunctionCommandDescriptor)CommandDescription;
            return OpenDtmFunction(commandDescription.FunctionId);
        }

        private bool OpenDtmFunction(int functionId)
        {
            string systemTag;
            var dtmFunctions = mTopologyManager.GetRootDtm(out systemTag) as IDtmFunctions;
            if (null != dtmFunctions)
            {
                dtmFunctions.OpenDtmFunction(functionId);
                // Once the function is opened, the root DTM is released by the system tag that
                // GetRootDtm returned.
                mTopologyManager.ReleaseDtmForSystemTag(systemTag);
                return true;
            }
            // False both when there is no root DTM and when it does not implement IDtmFunctions.
            return false;
        }

        public override Visibility CheckVisibility()
        {
            return new Visibility(true, true);
        }

        protected override void OnPrepareToRelease()
        {
        }
    }
}
