/*
 * Runs a numbered DTM function on the root DTM of the topology. OnExecute reads the function id
 * from the command's DtmFunctionCommandDescriptor and fetches the root DTM together with its
 * system tag. It calls ExecuteDtmFunction only if that DTM implements IDtmFunctions2.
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
    public class ExecuteCommDtmFunction : Dtm3GuiCommand
    {
        private readonly IDtmGuiManagerNew mGuiManager;
        private readonly TopologyManager mTopologyManager;

        public ExecuteCommDtmFunction(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription)
        {
            // The gui must be an IDtmGuiManagerNew; any other IGUI throws InvalidCastException
            // here.
            mGuiManager = (IDtmGuiManagerNew)gui;
            mTopologyManager = mGuiManager.Bo.Kernel.TopologyManager;
        }

        protected override bool OnExecute(CommandInfo commandInfo = null)
        {
            // Throws InvalidCastException if the command was built from a descriptor of another
            // type.
            var commandDescription = (DtmFunctionCommandDescriptor) CommandDescription;
            return ExecuteDtmFunction(commandDescription.FunctionId);
        }

        private bool ExecuteDtmFunction(int functionId)
        {
            string systemTag;
            var dtmFunctions2 = mTopologyManager.GetRootDtm(out systemTag) as IDtmFunctions2;
            if (null != dtmFunctions2)
            {
                dtmFunctions2.ExecuteDtmFunction(functionId);
                // After the function has run, the root DTM is released by the system tag that
                // GetRootDtm returned.
                mTopologyManager.ReleaseDtmForSystemTag(systemTag);
                return true;
            }
            // False both when there is no root DTM and when it does not implement IDtmFunctions2.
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
