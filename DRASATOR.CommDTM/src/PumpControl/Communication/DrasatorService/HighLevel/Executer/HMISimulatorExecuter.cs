/*
 * Fills an HMISimulator command with the device's current panel state by sending two protocol
 * requests in order: the active-failure list first, then the display content. ExecuteCore checks
 * the command type and runs both readers inside one try block. An exception in the first reader
 * skips the second. An error response from the first is only recorded, and the second still runs.
 * Each reader sends its function code with an empty parameter string to the command's device
 * address. On success it writes the decoded result straight into the command object; failures go
 * into the command's Errors list.
 */
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using HMISimulator = Ixmetia.ProtocolContract.HMISimulator;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    #region HMISimulatorExecuter
    /// <summary>
    /// DtmComm
    /// </summary>
    public class HMISimulatorExecuter : CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer.HighLevelCommandExecuterDrasatorModbus
    {
        #region Constr

        public HMISimulatorExecuter(CommDTM.Communication.LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
            : base(lowLevelIOWrapper, kernel)
        {
        }

        #endregion Constr

        #region [ExecuteCore]

        /// <summary>
        /// ExecuteCore
        /// </summary>
        /// <param name="highLevelCommand"></param>
        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            HMISimulator hmiSimulatorCommand = highLevelCommand as HMISimulator;

            // A command of any other type is only logged. Nothing is added to its Errors, so the
            // caller sees no failure on the command itself.
            if (hmiSimulatorCommand != null)
            {
                try
                {
                    GetActiveFailures(ref hmiSimulatorCommand, protocolSettings);
                    GetDisplayContent(ref hmiSimulatorCommand, protocolSettings);
                }
                catch (Exception ex)
                {
                    // An exception from either reader, including a failed Enum.Parse or a missing
                    // field, ends up here as a single Error carrying the exception message.
                    string msg = string.Format("Error on execute HMISimulator command.{0}", ex.Message);
                    mKernel.ErrorLogger.Error(msg);
                    Error error = new Error { ErrorMessage = ex.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                string msg = "Error on casting the highlevel Command as HMISimulator command";
                mKernel.ErrorLogger.Error(msg);
            }
        }
        #endregion [ExecuteCore]

        #region [GetActiveFailures]
        /// <summary>
        /// GetActiveFailures
        /// </summary>
        /// <param name="hmiSimulatorCommand"></param>
        /// <param name="protocolSettings"></param>
        private void GetActiveFailures(ref HMISimulator hmiSimulatorCommand, ProtocolSettings protocolSettings)
        {
            string paramString = "";
            FunctionCodes readActiveFailures = FunctionCodes.GET_ACTIVE_FAILURES;
            ProtocolResponseFrame readActiveFailuresResponse = LowLevelIOWrapper.ExecuteCommand(readActiveFailures, paramString, protocolSettings, hmiSimulatorCommand.DeviceAddress);
            // An error response ends this reader without touching ActiveFailures, so whatever
            // value the command already held stays in place.
            if (ErrorOccurred(readActiveFailuresResponse))
            {
                hmiSimulatorCommand.Errors.Add(CreateErrorCommand(hmiSimulatorCommand, readActiveFailuresResponse));
                return;
            }
            hmiSimulatorCommand.ActiveFailures = ActiveFailuresInitializer.InitActiveFailures(readActiveFailuresResponse.Data);
        }
        #endregion [GetActiveFailures]

        #region [GetDisplayContent]
        /// <summary>
        /// GetDisplayContent
        /// </summary>
        /// <param name="hmiSimulatorCommand"></param>
        /// <param name="protocolSettings"></param>
        private void GetDisplayContent(ref HMISimulator hmiSimulatorCommand, ProtocolSettings protocolSettings)
        {
            string paramString = "";
            FunctionCodes readDisplayContent = FunctionCodes.GET_DISPLAY_CONTENT;
            ProtocolResponseFrame displayContentResponse = LowLevelIOWrapper.ExecuteCommand(readDisplayContent, paramString, protocolSettings, hmiSimulatorCommand.DeviceAddress);
            if (ErrorOccurred(displayContentResponse))
            {
                hmiSimulatorCommand.Errors.Add(CreateErrorCommand(hmiSimulatorCommand, displayContentResponse));
                return;
            }
            // The display text is split into six semicolon-separated fields in a fixed order:
            // traffic light, pump 1 LED, pump 1 blink, pump 2 LED, pump 2 blink, critical level.
            // Enum.Parse accepts either the member name or its numeric value, and any fields after
            // the sixth are ignored. With only four fields, the first four properties are set and
            // split[4] throws IndexOutOfRangeException. ExecuteCore turns that into an Error, and
            // the earlier assignments stay in place.
            string[] split = displayContentResponse.Data.Split(';');
            hmiSimulatorCommand.TrafficLightColor = (HMISimulator.TrafficLight)Enum.Parse(typeof (HMISimulator.TrafficLight), split[0]);
            hmiSimulatorCommand.Pump1LEDColor = (HMISimulator.PumpLED)Enum.Parse(typeof (HMISimulator.PumpLED), split[1]);
            hmiSimulatorCommand.Pump1BlinkState = (HMISimulator.State)Enum.Parse(typeof (HMISimulator.State), split[2]);
            hmiSimulatorCommand.Pump2LEDColor = (HMISimulator.PumpLED)Enum.Parse(typeof (HMISimulator.PumpLED), split[3]);
            hmiSimulatorCommand.Pump2BlinkState = (HMISimulator.State)Enum.Parse(typeof(HMISimulator.State), split[4]);
            hmiSimulatorCommand.CriticalLevelState = (HMISimulator.State)Enum.Parse(typeof(HMISimulator.State), split[5]);
        }
        #endregion
    }
    #endregion HMISimulatorExecuter
}
