/*
 * Moves per-failure message settings, a traffic-light value and a fault-on-hold flag, between a
 * MessageSettings command and a device through the message settings function service. ExecuteCore
 * looks up the address info of the two value registers into fields, sorts a copy of the configs by
 * Id, and passes each config to UploadMessageSettings or DownloadMessageSettings. An upload is one
 * function call that reads both values back into the config. A download first selects the failure
 * id, then writes both values in a new transaction. UpdateFailures matches returned parameters
 * against the fields set in ExecuteCore, so those fields must be filled before any upload.
 * Failures are logged and added to the command's Errors instead of being thrown, and EndProgress
 * runs in a finally block.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.ProtocolContract;
using Convert = System.Convert;
using Environment = System.Environment;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
	/// <summary>
	/// Executer to handle HighLevel Command - MessageSettings
	/// </summary>
	public class MessageSettingsExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
	{
		/// <summary>
		/// Set again on each ExecuteCore run; UpdateFailures compares each returned parameter's
		/// InternalId with this and with the traffic-light field to decide which config property to
		/// fill.
		/// </summary>
		private ParameterAddressInfo mFaultOnHoldParameterAdressInformation;
		private ParameterAddressInfo mTrafficLightParameterAdressInformation;
	
		/// <summary>
		/// C'tor of <see cref="MessageSettingsExecuterDrasatorModbus"/>
		/// </summary>
		/// <param name="lowLevelIOWrapper"></param>
		/// <param name="kernel"></param>
		public MessageSettingsExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper, Kernel kernel)
			: base(lowLevelIOWrapper, kernel)
		{

		}

		/// <summary>
		/// Executes the Messagesettings function
		/// </summary>
		/// <param name="highLevelCommand"></param>
		/// <param name="protocolSettings"></param>
		protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
		{
			if (highLevelCommand is MessageSettings messageSettingsCommand)
			{
				try
				{
					// A download where no config has Modified set sends nothing; the finally block
					// with EndProgress still runs on this return.
					if (messageSettingsCommand.Direction == IORequest.ToDevice && !IsAtLeastOneFailureConfigModified(messageSettingsCommand))
					{
						// no need to download anything as nothing was modified
						return;
					}

					// Looked up before the loop because UpdateFailures needs both InternalIds; if
					// a lookup throws, the outer catch records one error for the whole command.
					mFaultOnHoldParameterAdressInformation = DeviceConfigLoader.GetParameterAdressInformation(
						StandardRegisters.MessageSettingsFaultOnHold, ParameterDataType.Int32, 1);
					mTrafficLightParameterAdressInformation = DeviceConfigLoader.GetParameterAdressInformation(
						StandardRegisters.MessageSettingsTrafficLight, ParameterDataType.Int32, 1);

					// Sorting a copy leaves the command's own list unchanged, and the device is
					// addressed in ascending Id order: Ids 7, 2, 5 are handled as 2, 5, 7.
					List<FailureConfig> failureConfigs = CreateSortedCopyOfConfigsCollection(messageSettingsCommand.Configs);

					int progress = 0;
					TransferAction direction = (messageSettingsCommand.Direction == IORequest.ToDevice)
						? TransferAction.Download
						: TransferAction.Upload;
                    
				    // The total is the full Configs count, even though a download skips unmodified
				    // configs: with 4 configs and 1 modified, progress ends at 1 of 4.
				    StartProgress(messageSettingsCommand, messageSettingsCommand.Configs.Count, direction);

				    short failurID = 0;
					foreach (FailureConfig failure in failureConfigs)
					{
						// The per-config try lets one failing config add its error while the loop
						// goes on with the next.
						try
						{
							if (!FailureIsToBeHandled(failure, messageSettingsCommand))
							{
								continue;
							}

							// This narrowed id is both the selection value sent to the device and
							// the id shown in progress and error text.
							failurID = (short)failure.Id;
							if (messageSettingsCommand.Direction == IORequest.FromDevice)
							{
								UploadMessageSettings(highLevelCommand, messageSettingsCommand, failure, failurID, protocolSettings);
							}
							else
							{
								DownloadMessageSettings(failurID, highLevelCommand, messageSettingsCommand, failure, protocolSettings);
							}

							// Advanced only for handled configs, after their transfer returns,
							// whether or not that transfer added errors.
							UpdateProgress(messageSettingsCommand, ++progress, messageSettingsCommand.Configs.Count,
								$"Failure Config Id = {failurID}");

						}
						catch (Exception ex)
						{
							string message = $"Exception while executing MessageSettings command for failureID: {failurID}. {ex.Message}";
							mKernel.ErrorLogger.Error(message);
							Error errorDrasatorModbus = new Error
							{
								ErrorMessage = message
							};

							highLevelCommand.Errors.Add(errorDrasatorModbus);
						}
					}
				}
				catch (Exception ex)
				{
					string message = $"Exception while executing MessageSettings command. {ex.Message}";
					mKernel.ErrorLogger.Error(message);
					Error errorDrasatorModbus = new Error
					{
						ErrorMessage = message
					};

					highLevelCommand.Errors.Add(errorDrasatorModbus);
				}
				finally
				{
					EndProgress(messageSettingsCommand);
				}
			}
			else
			{
				string message = "Error in MessageSettingsExecuterDrasatorModbus on casting the given high level command as MessageSettings command!";
				mKernel.ErrorLogger.Error(message);

				Error errorDrasatorModbus = new Error
				{
					ErrorMessage = message
				};

				highLevelCommand.Errors.Add(errorDrasatorModbus);
			}
		}

		/// <summary>
		/// Copies and sorts by Id; List.Sort is not stable, so configs sharing an Id may end up in
		/// any order relative to each other.
		/// </summary>
		private List<FailureConfig> CreateSortedCopyOfConfigsCollection(List<FailureConfig> configs)
		{
			List<FailureConfig> sortedFailureConfigs = new List<FailureConfig>(configs.Count);
			foreach (FailureConfig failureConfig in configs)
			{
				sortedFailureConfigs.Add(failureConfig);
			}
			sortedFailureConfigs.Sort((failureConfig1, failureConfig2) => failureConfig1.Id.CompareTo(failureConfig2.Id));

			return sortedFailureConfigs;
		}

		/// <summary>
		/// Stops at the first modified config; an empty Configs list yields false.
		/// </summary>
		private bool IsAtLeastOneFailureConfigModified(MessageSettings messageSettingsCommand)
		{
			bool anyModified = false;

			foreach (FailureConfig failureConfig in messageSettingsCommand.Configs)
			{
				if (failureConfig.Modified)
				{
					anyModified = true;
					break;
				}
			}

			return anyModified;
		}

		private void UploadMessageSettings(Command highLevelCommand, MessageSettings messageSettingsCommand, FailureConfig failure, short failureId, ProtocolSettings protocolSettings)
		{
			int currentStage = 0;
			int totalStages = 1;
			bool createNewTransaction = false;

			string functionName = $"Upload message settings for failure id {failureId}";
			Function messageSettingsFunction = CreateFunction(functionName, messageSettingsCommand.DeviceAddress,
				StandardRegisters.MessageSettingsFunction, true, currentStage, totalStages,
				false, false, createNewTransaction);

			messageSettingsFunction.InParameters.Add(CreateParameter(messageSettingsCommand.DeviceAddress,
				StandardRegisters.MessageSettings, failureId.ToString()));

			if (messageSettingsCommand.Direction == IORequest.FromDevice)
			{
				messageSettingsFunction.OutParameters.Add(CreateParameter(messageSettingsCommand.DeviceAddress,
					StandardRegisters.MessageSettingsTrafficLight));
				messageSettingsFunction.OutParameters.Add(CreateParameter(messageSettingsCommand.DeviceAddress,
					StandardRegisters.MessageSettingsFaultOnHold));
			}

			FunctionExecuterDrasatorModbus functionExecuter = new FunctionExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel, DeviceConfigLoader);
			functionExecuter.Execute(messageSettingsFunction, protocolSettings);
				
			// On errors the config is left unchanged and a single summary error is added; the
			// function's own errors are not copied to the command.
			if (messageSettingsFunction.Errors.Count > 0)
			{
				string message = $"Error occurred while executing message settings upload (stage 1/1) for failureID: {failure.Id}";
				highLevelCommand.Errors.Add(CreateError(message));
			}
			else
			{
				// update required failure config informations
				UpdateFailures(failure, messageSettingsFunction);
			}
		}

		/// <summary>
		/// Stage 1/2 writes the failure id as the selection; stage 2/2 runs only if stage 1 had no
		/// errors and writes the light and fault-on-hold values. Modified is cleared only after
		/// both succeed, so a config that fails stays modified and is sent again on the next
		/// download.
		/// </summary>
		private void DownloadMessageSettings(short failureId, Command highLevelCommand, MessageSettings messageSettingsCommand, 
			FailureConfig failure, ProtocolSettings protocolSettings)
		{
			int currentStage = 0;
			int totalStages = 2;
			bool createNewTransaction = false;
            
			string functionName = $"Download message settings for failure id {failureId}";
			Function messageSettingsFunction = CreateFunction(functionName, messageSettingsCommand.DeviceAddress, 
				StandardRegisters.MessageSettingsFunction, true, currentStage, totalStages, 
				false, false, createNewTransaction);

			messageSettingsFunction.InParameters.Add(CreateParameter(messageSettingsCommand.DeviceAddress, 
				StandardRegisters.MessageSettings, failureId.ToString()));

			FunctionExecuterDrasatorModbus functionExecuter = new FunctionExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel, DeviceConfigLoader);
			functionExecuter.Execute(messageSettingsFunction, protocolSettings);

			if (messageSettingsFunction.Errors.Count > 0)
			{
				string message = $"Error occurred while executing message settings downlaod (stage 1/2) for failureID: {failure.Id}";
				highLevelCommand.Errors.Add(CreateError(message));
			}
			else
			{
				// The second stage is created with createNewTransaction true, while the first used
				// false.
				createNewTransaction = true;
				currentStage += 1;
				messageSettingsFunction = CreateFunction(functionName, messageSettingsCommand.DeviceAddress,
					StandardRegisters.MessageSettingsFunction, true, currentStage, totalStages,
					false, false, createNewTransaction);

				messageSettingsFunction.InParameters.Add(CreateParameter(messageSettingsCommand.DeviceAddress,
					StandardRegisters.MessageSettingsTrafficLight, ((int)failure.Light).ToString()));
				messageSettingsFunction.InParameters.Add(CreateParameter(messageSettingsCommand.DeviceAddress,
					StandardRegisters.MessageSettingsFaultOnHold,
					Convert.ToUInt16(failure.FaultOnHold).ToString()));
			
				// The same executer instance runs both stages.
				functionExecuter.Execute(messageSettingsFunction, protocolSettings);
			
				if (messageSettingsFunction.Errors.Count > 0)
				{
					string message = $"Error occurred while executing message settings download (stage 2/2) for traffic- and faultonhold parameter of failureID: {failure.Id}";
					highLevelCommand.Errors.Add(CreateError(message));
				}
				else
				{
					// set modified flag to false, so that this one is not downloaded again
					failure.Modified = false;
				}
			}
		}
		
		/// <summary>
		/// Fills only the properties whose parameters came back. Enum.Parse accepts an enum name or
		/// a numeric string and throws on null or unknown text; FaultOnHold becomes true only for
		/// exactly "1". An exception here reaches the per-config catch in ExecuteCore.
		/// </summary>
		private void UpdateFailures(FailureConfig failure, Function messageSettingsFunction)
		{
			foreach (Parameter outParameter in messageSettingsFunction.OutParameters)
			{
				if (outParameter.InternalId == mTrafficLightParameterAdressInformation.InternalId)
				{
					failure.Light = (FailureConfig.TrafficLight)Enum.Parse(typeof(FailureConfig.TrafficLight), outParameter.Value);
				}

				if (outParameter.InternalId == mFaultOnHoldParameterAdressInformation.InternalId)
				{
					failure.FaultOnHold = outParameter.Value.Equals("1");
				}
			}
		}

		/// <summary>
		/// Uploads handle every config; downloads only those marked Modified.
		/// </summary>
		private static bool FailureIsToBeHandled(FailureConfig failure, MessageSettings messageSettingsCommand)
		{
			return (messageSettingsCommand.Direction == IORequest.FromDevice) || failure.Modified;
		}
	}
}
