/*
 * Builds the PumpStatus2 read command, which the high-level command factory selects through the
 * class attribute. CreateCommand takes the parameter manager from the kernel's configuration.
 * CreateUploadParametersForPressures then asks the factory for a protocol parameter for each of
 * six fixed standard registers at the given device address. The finished command carries only a
 * fixed name and that upload list. Its content therefore depends on the device address and the
 * device description's parameters, not on the requested direction or the data set.
 */
using System.Collections.Generic;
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

    /// <summary>
    /// The attribute registers this creator for PumpStatus2 commands.
    /// </summary>
    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(PumpStatus2))]
    public class PumpStatus2HighLevelCommandCreator : HighLevelCommandCreatorBase<PumpStatus2>
    {
        /// <summary>
        /// Each call builds a new command object with a new upload list, so nothing is shared
        /// between commands.
        /// </summary>
        public override PumpStatus2 CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, Kernel kernel)
        {
            // These commands are built from the old parameter stack, which the kernel holds.
            var manager = (kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters)?.Manager as Manager;
            // The name is a fixed English string, not a text looked up through the localisation
            // manager.
            var command = new PumpStatus2
            {
                Name = "Read pumpstatus",
                UploadParameters = CreateUploadParametersForPressures(deviceAddress, manager)
            };

            return command;
        }

        /// <summary>
        /// These registers are uploaded in this order.
        /// </summary>
        private List<Parameter> CreateUploadParametersForPressures(int deviceAddress, Manager manager)
        {
            // The list starts empty and is filled in the order of the calls below, so list order
            // equals upload order.
            var uploadParameters = new List<Parameter>();

            AddParameterToUploadList(uploadParameters, manager, deviceAddress, StandardRegisters.MOTOR1_POWER_ACTUAL);
            AddParameterToUploadList(uploadParameters, manager, deviceAddress, StandardRegisters.MOTOR1_CURRENT_ACTUAL);
            AddParameterToUploadList(uploadParameters, manager, deviceAddress, StandardRegisters.MOTOR1_SPEED_ACTUAL);
            AddParameterToUploadList(uploadParameters, manager, deviceAddress, StandardRegisters.MOTOR1_FREQUENCY_ACTUAL);
            AddParameterToUploadList(uploadParameters, manager, deviceAddress, StandardRegisters.MOTOR12_POWER_ACTUAL);
            AddParameterToUploadList(uploadParameters, manager, deviceAddress, StandardRegisters.INT_MOTOR_TEMPERATURE);

            return uploadParameters;
        }

        /// <summary>
        /// Registers that the factory cannot resolve, returning null, are silently left out, so the
        /// list can be shorter than six or empty.
        /// </summary>
        private void AddParameterToUploadList(List<Parameter> uploadList, Manager manager, int deviceAddress, StandardRegisters register)
        {
            // This overload takes the register enum and the manager, without the kernel, unlike
            // the register-number overload used by the other creators here.
            var highLevelParam = HighLevelCommandFactory.CreateHighLevelParameter(deviceAddress, register, manager);
            if (highLevelParam != null)
                uploadList.Add(highLevelParam);
        }
    }
}
