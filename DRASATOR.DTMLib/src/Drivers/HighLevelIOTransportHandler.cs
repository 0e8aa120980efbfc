/*
 * Dispatches a deserialized high-level command to the executer registered for it, building the
 * command-to-executer mapping lazily on first use. ExecuteHighLevelCommand builds the mapping from
 * CurrentIOSettings once, sets the flag, runs the completion hook and then calls Execute. Execute
 * looks up the executer in mHighLevelCommandMapper and runs it with ProtocolSettings. If no
 * executer is registered, it records a NotSupported error on the command instead.
 */
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Communication;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.DTMLib.Drivers
{
    public abstract class HighLevelIOTransportHandler : IOTransportHandler
    {
        private bool mIsCommandMappingBuilt;

        protected readonly HighLevelCommandMapper mHighLevelCommandMapper = new HighLevelCommandMapper();

        protected HighLevelIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, Ixmetia.DTMKit.Engine.Kernel kernel,
            DeviceDriverType driverType, string namedPipeName, string uniqueName)
            : base(ioJobManager, true, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
        }

        protected HighLevelIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, Ixmetia.DTMKit.Engine.Kernel kernel,
            string uniqueName)
            : base(ioJobManager, true, ioResultLogger, kernel, null)
        {
            // This constructor passes null to the base, so the unique name is stored here instead.
            mUniqueName = uniqueName;
        }

        protected abstract void BuildHighLevelCommandExecuterMapping(SerialDriverSettings ioAndDriverSettings);
        protected abstract void OnCommandExecuterMappingCompleted();

        public void ExecuteHighLevelCommand(Command command)
        {
            if (!mIsCommandMappingBuilt)
            {
                BuildHighLevelCommandExecuterMapping(CurrentIOSettings);
                // The flag is set only after building succeeds, so a throwing build is retried on
                // the next command. Setting it before the hook keeps a hook that executes commands
                // from rebuilding the mapping.
                mIsCommandMappingBuilt = true;
                OnCommandExecuterMappingCompleted();
            }

            Execute(command);
        }

        protected virtual void Execute(Command command)
        {
            var highLevelCommandExecuter = mHighLevelCommandMapper.GetHighLevelCommandExecuter(command);
            if (highLevelCommandExecuter == null)
            {
                // The error is reported on the command rather than thrown, so the caller learns of
                // it through Errors.
                command.Errors.Add(new Error {
                    ErrorCode = Error.ErrorCodes.NotSupported,
                    ErrorMessage = string.Format("Command not supported by {0} protocol.", ProtocolName)
                });
                return;
            }

            highLevelCommandExecuter.Execute(command, ProtocolSettings);
        }
    }
}
