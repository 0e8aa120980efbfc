/*
 * Reads or sets a device's real-time clock over the DRASATOR Service M protocol for an RTC
 * command. FromDevice reads the clock as a numeric Unix time value and stores the converted
 * DateTime on the command. Any other direction converts the command's DateTime to a 32-bit value
 * and writes it. Negative acknowledgements and exceptions are recorded as errors on the command
 * and in the IO result logger, not thrown.
 */
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.RTC;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using System;
using Ixmetia.Common.DateTimeHelper;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    /// <summary>
    /// Executer class for running the "RTC" command on the device using the DRASATOR Service M protocol.
    /// </summary>
    public class RTCExecuterDrasatorServiceM : HighLevelExecuter
    {
        private readonly ReadDateAndTimeDrasatorServiceMCommand mReadDateAndTimeDrasatorServiceMCommand;
        private readonly WriteDateAndTimeDrasatorServiceMCommand mWriteDateAndTimeDrasatorServiceMCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="RTCExecuterDrasatorServiceM"/> class.
        /// </summary>
        /// <param name="driver">The driver for the communication.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="ioResultLogger">The io result logger.</param>
        /// <param name="encryptionActivated">if set to <c>true</c> [encryption activated].</param>
        /// <param name="logMethodDelegate">A delegate to log a command direction to the given logger</param>
        public RTCExecuterDrasatorServiceM(IDriver driver, Kernel kernel, KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate)
          : base(driver, kernel, ioResultLogger, encryptionActivated, logMethodDelegate)
        {
            mReadDateAndTimeDrasatorServiceMCommand = new ReadDateAndTimeDrasatorServiceMCommand(driver, false);
            mReadDateAndTimeDrasatorServiceMCommand.AssignLoggingDelegate(logMethodDelegate);
            mWriteDateAndTimeDrasatorServiceMCommand = new WriteDateAndTimeDrasatorServiceMCommand(driver, false);
            mWriteDateAndTimeDrasatorServiceMCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        protected override void OnEncryptionActivated(bool encryptionActivated)
        {
            // Both date-and-time commands are created with encryption off and follow the flag from
            // here once EncryptionActivated is set.
            mReadDateAndTimeDrasatorServiceMCommand.EncryptionActivated = encryptionActivated;
            mWriteDateAndTimeDrasatorServiceMCommand.EncryptionActivated = encryptionActivated;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="highLevelCommand">The high level command.</param>
        /// <param name="protocolSettings">The protocolsettings.</param>
        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            string errorMessage = "";
            var rtcCommand = highLevelCommand as RTC;

            if (rtcCommand != null)
            {
                try
                {
                    int deviceNumber = MapDeviceAddress(rtcCommand.DeviceAddress);
                    // Any direction other than FromDevice is treated as a write.
                    if (rtcCommand.Direction == IORequest.FromDevice)
                    {
                        CommandResultDrasatorServiceM readResult = mReadDateAndTimeDrasatorServiceMCommand.ReadDataAndTime(deviceNumber, protocolSettings);

                        // The returned value goes through Convert.ToUInt32 before the Unix
                        // conversion, so a value that does not fit throws and ends up in the catch
                        // below.
                        if (readResult.Succeeded)
                            rtcCommand.DateTime = DateTimeConverter.ConvertToUnixDateTime(Convert.ToUInt32(readResult.Value));
                        else
                            HandleHighLevelCommandError(rtcCommand, readResult.NACKErrorCode.ToString());
                    }
                    else
                    {
                        // The command's DateTime is turned into a 32-bit Unix time value before it
                        // is sent to the device.
                        uint utcUnixDateTime = DateTimeConverter.ConvertFromUnixDateTime(rtcCommand.DateTime);
                        CommandResultDrasatorServiceM writeResult = mWriteDateAndTimeDrasatorServiceMCommand.WriteDataAndTime(deviceNumber, protocolSettings, utcUnixDateTime);
                        if (!writeResult.Succeeded)
                            HandleHighLevelCommandError(rtcCommand, writeResult.NACKErrorCode.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from either direction, including conversion failures, become an
                    // error on the command.
                    errorMessage = string.Format("Error on execute RTC command.{0}", ex.Message);
                    HandleHighLevelCommandError(rtcCommand, errorMessage);
                }
            }
            else
            {
                // The cast failed, so there is no command to attach the error to and the message
                // is only logged.
                errorMessage = "Error on casting the highlevel Command as RTC command";
                HandleHighLevelCommandError(null, errorMessage);
            }
        }
    }
}
