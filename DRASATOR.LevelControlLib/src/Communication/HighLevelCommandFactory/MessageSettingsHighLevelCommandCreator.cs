/*
 * Builds the MessageSettings command for one device address from the parameter manager held in the
 * kernel's configuration. It wraps the MessageSettings register as a high-level parameter and
 * picks a read or write label from the request direction. It also turns every
 * failure-configuration entry of subdevice 0 into a FailureConfig. For each entry,
 * CreateFailureConfigEntry looks up the message id through the failures manager and maps the lamp
 * setting through GetLightState.
 */
using System;
using System.Collections.Generic;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;
using Manager = DRASATOR.DTMLib.Parameter.Manager;

namespace DRASATOR.LevelControlLib.Communication.HighLevelCommandFactory
{
    using HighLevelCommandFactory = DRASATOR.DTMLib.Communication.HighLevelCommandFactory.HighLevelCommandFactory;

    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(MessageSettings))]
    public class MessageSettingsHighLevelCommandCreator : HighLevelCommandCreatorBase<MessageSettings>
    {
        /// <summary>
        /// Subdevice index used for both the entry lookup and the message-id lookup, so every id is
        /// resolved against the same subdevice its entry came from.
        /// </summary>
        private const int SUBDEVICE_INDEX = 0;

        public override MessageSettings CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, Kernel kernel)
        {
            // These commands are built from the old parameter stack, which the kernel holds.
            var manager = (kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters)?.Manager as Manager;
            // Only IORequest.FromDevice gets the read label; any other direction value gets the
            // write label.
            var command = new MessageSettings
            {
                ShowProgress = true,
                MessageSettingsParameter = HighLevelCommandFactory.CreateHighLevelParameter(kernel, manager, deviceAddress, (int)Registers.MessageSettings),
                Name = direction == IORequest.FromDevice
                    ? Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "LBL_COMMAND_MESSAGE_SETTINGS_READ")
                    : Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "LBL_COMMAND_MESSAGE_SETTINGS_WRITE"),
                Configs = CreateFailureConfigs(manager)
            };
            return command;
        }

        /// <summary>
        /// Returns one FailureConfig per entry, in the order the failures manager yields them; with
        /// no entries the command carries an empty list.
        /// </summary>
        private List<FailureConfig> CreateFailureConfigs(Manager manager)
        {
            var failureConfigList = new List<FailureConfig>();
            var configEntriesDeviceDescription = manager.FailuresManager.GetFailureConfigEntries(SUBDEVICE_INDEX);

            foreach (var failureConfigEntryDeviceDescription in configEntriesDeviceDescription)
                failureConfigList.Add(CreateFailureConfigEntry(manager, failureConfigEntryDeviceDescription));

            return failureConfigList;
        }

        private FailureConfig CreateFailureConfigEntry(Manager manager, FailureConfigEntry failureConfigEntryDeviceDescription)
        {
            // GetMessageID takes the failure id as a string, so the numeric entry id is converted
            // first.
            var failureId = Convert.ToString(failureConfigEntryDeviceDescription.Id);
            // The message id found here, not the raw entry id, becomes the config's Id.
            var messageId = manager.FailuresManager.GetMessageID(SUBDEVICE_INDEX, failureId);
            var failureConfig = new FailureConfig
            {
                Id = messageId,
                FaultOnHold = failureConfigEntryDeviceDescription.FailureHold,
                Light = GetLightState(failureConfigEntryDeviceDescription.TrafficLight),
                Priority = failureConfigEntryDeviceDescription.Priority,
                PumpsOn = failureConfigEntryDeviceDescription.PumpsOn,
                PumpsOff = failureConfigEntryDeviceDescription.PumpsOff
            };
            return failureConfig;
        }

        /// <summary>
        /// Any lamp value other than green, orange or red maps to None.
        /// </summary>
        private FailureConfig.TrafficLight GetLightState(TrafficLightSettingsEnum trafficLight)
        {
            switch (trafficLight)
            {
                case TrafficLightSettingsEnum.TLE_GREEN:
                    return FailureConfig.TrafficLight.Green;
                case TrafficLightSettingsEnum.TLE_ORANGE:
                    return FailureConfig.TrafficLight.Orange;
                case TrafficLightSettingsEnum.TLE_RED:
                    return FailureConfig.TrafficLight.Red;
                default:
                    return FailureConfig.TrafficLight.None;
            }
        }
    }
}
