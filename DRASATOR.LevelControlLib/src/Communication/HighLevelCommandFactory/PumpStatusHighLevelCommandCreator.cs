/*
 * Builds the PumpStatus read command from five parameters for the given device address: load,
 * running hours, digital inputs, number of pumps and number of pump starts. The high-level command
 * factory resolves each one from a register number. Only the number of pumps has a fallback.
 * CreateHighLevelParameterNumberOfPumps tries the total-number register, logs an info message and
 * then tries the plain number register. If both are missing it throws, and no command is built.
 * The other four properties take whatever the factory returns, including null.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.Communication.HighLevelCommandFactory
{
    using HighLevelCommandFactory = DRASATOR.DTMLib.Communication.HighLevelCommandFactory.HighLevelCommandFactory;
    using Parameter = Ixmetia.ProtocolContract.Parameter;
    using Manager = DRASATOR.DTMLib.Parameter.Manager;
    using PumpStatus = Ixmetia.ProtocolContract.PumpStatus;

    /// <summary>
    /// Because of the alias above, PumpStatus here is the protocol contract type, and the factory
    /// registers this creator for that type.
    /// </summary>
    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(PumpStatus))]
    public class PumpStatusHighLevelCommandCreator : HighLevelCommandCreatorBase<PumpStatus>
    {
        /// <summary>
        /// The direction and dataset are ignored; this command is always a read.
        /// </summary>
        public override PumpStatus CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, Kernel kernel)
        {
            // These commands are built from the old parameter stack, which the kernel holds.
            var manager = (kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters)?.Manager as Manager;
            // The object initializer resolves the parameters in the order written, so the
            // number-of-pumps lookup, with its possible log entry or exception, runs after the
            // first three.
            var command = new PumpStatus
            {
                Name = "Read pumpstatus",
                Load = HighLevelCommandFactory.CreateHighLevelParameter(kernel, manager, deviceAddress, (int)Registers.PumpStatusLoad),
                RunningHours = HighLevelCommandFactory.CreateHighLevelParameter(kernel, manager, deviceAddress, (int)Registers.PumpStatusRunningHours),
                DigitalInputs = HighLevelCommandFactory.CreateHighLevelParameter(kernel, manager, deviceAddress, (int)Registers.PumpStatusDigitalInputs),
                NumberOfPumps = CreateHighLevelParameterNumberOfPumps(deviceAddress, manager, kernel),
                Starts = HighLevelCommandFactory.CreateHighLevelParameter(kernel, manager, deviceAddress, (int)Registers.PumpStatusNumberOfPumpStarts)
            };

            return command;
        }

        /// <summary>
        /// Tries 0x1079 first and falls back to 0x1220. If neither resolves, it throws, and the
        /// command is not created.
        /// </summary>
        private Parameter CreateHighLevelParameterNumberOfPumps(int deviceAddress, Manager manager, Kernel kernel)
        {
            var param = HighLevelCommandFactory.CreateHighLevelParameter(kernel, manager, deviceAddress, (int)Registers.TotalNumberOfPumps);
            if (param == null)
            {
                // A first miss is only logged at info level and the lookup continues. Register
                // numbers appear in lowercase hex because of ToString("x").
                kernel.ErrorLogger.Info(string.Format("Parameter '{0}' not found in device description. Using parameter '{1}' instead.",
                    ((int)Registers.TotalNumberOfPumps).ToString("x"), ((int)Registers.NumberOfPumps).ToString("x")));
                param = HighLevelCommandFactory.CreateHighLevelParameter(kernel, manager, deviceAddress, (int)Registers.NumberOfPumps);
                if (param == null)
                    throw new System.Exception("Couldn't find parameter for the number of pumps!");
            }

            // At this point param is never null, because both lookups failing throws above.
            return param;
        }
    }
}
