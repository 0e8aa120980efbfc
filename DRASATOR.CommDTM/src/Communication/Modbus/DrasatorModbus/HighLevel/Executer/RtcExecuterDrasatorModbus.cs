/*
 * Reads or sets a device's real-time clock through Modbus by turning one RTC command into
 * lower-level commands. A write sends the time of day and then the date as two separate device
 * functions. A read uploads four clock registers and rebuilds a DateTime from them. Failures are
 * not thrown to the caller; they are logged and added to the RTC command's error list.
 */
using System;
using System.Windows.Forms;

using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Communication;

using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
	/// <summary>
	/// Runs RTC commands on top of the upload and function executers, which it creates anew for
	/// each call.
	/// </summary>
	public class RtcExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
	{
		#region Constructors

		public RtcExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper, Kernel kernel)
            :base(lowLevelIOWrapper, kernel)
		{
		}

		#endregion Constructors

		#region Protected methods

		/// <summary>
		/// Expects an RTC instance; any other command type is logged as an error and nothing is
		/// sent to the device.
		/// </summary>
		protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
		{
			RTC rtcCommand = highLevelCommand as RTC;

			if (rtcCommand != null)
			{
				try
				{
					// Any direction other than ToDevice reads the clock.
					if (rtcCommand.Direction == IORequest.ToDevice)
					{
						// Time is sent before date. Each put replaces rtcCommand.Errors with its
						// own list on failure, so a failing date write replaces any errors from
						// the time write.
						PutTimeToDevice(rtcCommand, protocolSettings);
						PutDateToDevice(rtcCommand, protocolSettings);
					}
					else
					{
						GetDateTimeFromDevice(rtcCommand, protocolSettings);
					}
				}
				catch (Exception e)
				{
					// Only the exception message is kept. Parse errors from register values, such
					// as Convert failures or an out-of-range year, end up here as a command error.
					string errorMessage = string.Format("Error on execute RTC command. {0}", e.Message);
					mKernel.ErrorLogger.Error(errorMessage);
					Ixmetia.ProtocolContract.Error error = new Ixmetia.ProtocolContract.Error { ErrorMessage = errorMessage };
					highLevelCommand.Errors.Add(error);
				}
			}
			else
			{
				string errorMessage = string.Format("Error on casting the highlevel Command as RTC command. Actual type of command is {0}, expected type is {1}.", highLevelCommand.GetType().FullName, typeof(RTC).FullName);
				mKernel.ErrorLogger.Error(errorMessage);
				Ixmetia.ProtocolContract.Error commandError = new Ixmetia.ProtocolContract.Error { ErrorMessage = errorMessage };
				highLevelCommand.Errors.Add(commandError);
			}
		}

		#endregion Protected methods

		#region Private methods

		/// <summary>
		/// Sets rtcCommand.DateTime from the uploaded registers and copies any upload errors onto
		/// the RTC command.
		/// </summary>
		private void GetDateTimeFromDevice(RTC rtcCommand, ProtocolSettings protocolSettings)
        {
			UploadParameter uploadCommand = CreateRtcUploadCommand(rtcCommand, "Get RTC date and time", protocolSettings);

            var channels = mKernel.Channels as Channels;
            // The upload executer needs the IO settings currently used by the active channel's
            // transport handler.
            IOTransportHandler mIOTransportHandler = channels.ChannelSelectionManager.GetActiveChannel().IOJobManager.mIOTransportHandler;

			UploadExecuterDrasatorModbus uploadExecuter = new UploadExecuterDrasatorModbus(mLowLevelIOWrapper, mIOTransportHandler.CurrentIOSettings, mKernel);
			uploadExecuter.Execute(uploadCommand, protocolSettings);

            // The error list is handed over as a reference, and the method still goes on to build
            // a DateTime from whatever values came back.
            if (uploadCommand.Errors.Count > 0)
            {
                rtcCommand.Errors = uploadCommand.Errors;
            }

            // Starts from DateTime.MinValue (0001-01-01 00:00:00) and adds each register as an
            // offset. For example, year 2024, month 3, day 15 and seconds 3661 become 2024-03-15
            // 01:01:01. A register with an empty value is skipped and leaves that part at its base
            // value.
            rtcCommand.DateTime = new DateTime();
			// The loop follows the list order from CreateRtcUploadCommand, so days are added after
			// months. Adding days first would go wrong: day 31 followed by month 2 would give Jan
			// 31, then Feb 28 after clamping.
			foreach (Parameter parameter in uploadCommand.UploadParameters)
			{
                if (!string.IsNullOrEmpty(parameter.Value))
				{
                    // Parameters are matched by the InternalId that the config loader gives for
                    // each register, looked up as UInt32.
                    if (parameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(StandardRegisters.RtcYear, ParameterDataType.UInt32).InternalId)
                    {
                        rtcCommand.DateTime = rtcCommand.DateTime.AddYears((Convert.ToInt32(parameter.Value) - 1));
                    }

                    if (parameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(StandardRegisters.RtcMonth, ParameterDataType.UInt32).InternalId)
                    {
                        rtcCommand.DateTime = rtcCommand.DateTime.AddMonths((Convert.ToInt32(parameter.Value) - 1));
                    }

                    if (parameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(StandardRegisters.RtcDay, ParameterDataType.UInt32).InternalId)
                    {
                        rtcCommand.DateTime = rtcCommand.DateTime.AddDays((Convert.ToInt32(parameter.Value) - 1));
                    }

                    if (parameter.InternalId == DeviceConfigLoader.GetParameterAdressInformation(StandardRegisters.RtcSecondsOfDay, ParameterDataType.UInt32).InternalId)
                    {
                        rtcCommand.DateTime = rtcCommand.DateTime.AddSeconds(Convert.ToDouble(parameter.Value));
                    }
                }
			}
		}

		/// <summary>
		/// Builds one upload for seconds-of-day, year, month and day, all at the RTC command's
		/// device address. It takes the command's progress flags.
		/// </summary>
		private UploadParameter CreateRtcUploadCommand(RTC rtcCommand, string commandName, ProtocolSettings protocolSettings)
		{
			UploadParameter uploadCommand = new UploadParameter();

			uploadCommand.DeviceAddress = rtcCommand.DeviceAddress;
			uploadCommand.Name = commandName;
			uploadCommand.UploadParameters.Add(CreateParameter(rtcCommand.DeviceAddress, StandardRegisters.RtcSecondsOfDay));
			uploadCommand.UploadParameters.Add(CreateParameter(rtcCommand.DeviceAddress, StandardRegisters.RtcYear));
			uploadCommand.UploadParameters.Add(CreateParameter(rtcCommand.DeviceAddress, StandardRegisters.RtcMonth));
			uploadCommand.UploadParameters.Add(CreateParameter(rtcCommand.DeviceAddress, StandardRegisters.RtcDay));
			uploadCommand.ShowProgressWindow = rtcCommand.ShowProgressWindow;
			uploadCommand.ShowProgress = rtcCommand.ShowProgress;

			return uploadCommand;
		}

		/// <summary>
		/// Sends the time as whole seconds since midnight through the RTC time function.
		/// </summary>
		private void PutTimeToDevice(RTC rtcCommand, ProtocolSettings protocolSettings)
		{
			Function function = CreateFunction("Put RTC time", rtcCommand.DeviceAddress, StandardRegisters.RtcFunctionTime, true, 0, 1, rtcCommand.ShowProgress, rtcCommand.ShowProgressWindow, true);

			// Banker's rounding applies to fractional seconds: 3600.5 becomes 3600, and 3601.5
			// becomes 3602.
			string seconds = Math.Round(rtcCommand.DateTime.TimeOfDay.TotalSeconds, MidpointRounding.ToEven).ToString();
			function.InParameters.Add(CreateParameter(rtcCommand.DeviceAddress, StandardRegisters.RtcSecondsOfDay, seconds));

			FunctionExecuterDrasatorModbus functionExecuter = new FunctionExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel, DeviceConfigLoader);
			functionExecuter.Execute(function, protocolSettings);

			if (function.Errors.Count > 0)
			{
				rtcCommand.Errors = function.Errors;
			}
		}

		/// <summary>
		/// Sends year, month and day as plain decimal strings, for example "2024", "3" and "15",
		/// through the RTC date function.
		/// </summary>
		private void PutDateToDevice(RTC rtcCommand, ProtocolSettings protocolSettings)
		{
			Function function = CreateFunction("Put RTC date", rtcCommand.DeviceAddress, StandardRegisters.RtcFunctionDate, true, 0, 1, rtcCommand.ShowProgress, rtcCommand.ShowProgressWindow, true);

			function.InParameters.Add(CreateParameter(rtcCommand.DeviceAddress, StandardRegisters.RtcYear, rtcCommand.DateTime.Year.ToString()));
			function.InParameters.Add(CreateParameter(rtcCommand.DeviceAddress, StandardRegisters.RtcMonth, rtcCommand.DateTime.Month.ToString()));
			function.InParameters.Add(CreateParameter(rtcCommand.DeviceAddress, StandardRegisters.RtcDay, rtcCommand.DateTime.Day.ToString()));

			FunctionExecuterDrasatorModbus functionExecuter = new FunctionExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel, DeviceConfigLoader);
			functionExecuter.Execute(function, protocolSettings);

			if (function.Errors.Count > 0)
			{
				rtcCommand.Errors = function.Errors;
			}
		}

		#endregion Private methods
	}
}
