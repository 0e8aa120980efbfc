/*
 * Abstract creator for DownloadParameter commands. It fills the address, a fixed name, progress
 * display, the kernel's language id and save-parameter support itself. A subclass decides only the
 * wait after reset. Having no attribute of its own, it is found only through a subclass that
 * carries one.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    public abstract class DownloadParameterHighLevelCommandCreatorBase : HighLevelCommandCreatorBase<DownloadParameter>
    {
        /// <summary>
        /// Called once per CreateCommand with that call's kernel; the returned value goes straight
        /// into WaitAfterReset.
        /// </summary>
        protected abstract int GetWaitAfterReset(Kernel kernel);

        public override DownloadParameter CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet globalDataSet, Kernel kernel)
        {
            var command = new DownloadParameter();
            command.Name = "Download";
            command.DeviceAddress = deviceAddress;
            // The general wait is fixed at zero here; the wait after reset comes from
            // GetWaitAfterReset.
            command.WaitAfter = 0;
            command.WaitAfterReset = GetWaitAfterReset(kernel);
            command.ShowProgress = true;
            command.CurrentCultureLanguageId = kernel.LanguageId;
            command.IsSaveParametersCommandSupported = true;
            return command;
        }
    }
}
