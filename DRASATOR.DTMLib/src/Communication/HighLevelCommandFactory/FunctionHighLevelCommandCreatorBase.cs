/*
 * Abstract creator for Function commands. It sets address, fixed name, progress, language id and
 * save-parameter support, and leaves only the reset wait to a subclass through GetWaitAfterReset.
 * Because it carries no attribute itself, the factory can reach it only through an attributed
 * subclass.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    public abstract class FunctionHighLevelCommandCreatorBase : HighLevelCommandCreatorBase<Function>
    {
        /// <summary>
        /// Called once per CreateCommand; its result becomes WaitAfterReset unchanged.
        /// </summary>
        protected abstract int GetWaitAfterReset(Kernel kernel);

        public override Function CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet globalDataSet, Kernel kernel)
        {
            var command = new Function();
            command.Name = "Function";
            command.DeviceAddress = deviceAddress;
            // The wait after the command is fixed at zero; the reset wait comes from GetWaitAfterReset.
            command.WaitAfter = 0;
            command.WaitAfterReset = GetWaitAfterReset(kernel);
            command.ShowProgress = true;
            command.CurrentCultureLanguageId = kernel.LanguageId;
            command.IsSaveParametersCommandSupported = true;
            return command;
        }
    }
}
