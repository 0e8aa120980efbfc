/*
 * Reads or writes the on/off state of a device's root menu entries, one entry at a time, through
 * the root menu function service. ExecuteCore walks the entries, optionally advancing a progress
 * bar, and sends each one to the upload or download method. Both paths first write the menu index
 * as the selection. An upload reads the active flag in that same call, while a download writes it
 * in a second call that starts a new transaction. HandleErrors folds a function's errors into one
 * command error and tells the caller whether to stop, and per-entry exceptions are logged so the
 * remaining entries still run.
 */
using System;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.ProtocolContract;
using Convert = System.Convert;
using Environment = System.Environment;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{

	/// <summary>
	/// Executer to handle HighLevel Command - Rootmenu
	/// </summary>
	[Obsolete("RootMenu should no longer be used. Use Parameter upload / download to change the root menu.")]
	public class RootMenuExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
	{
		/// <summary>
		/// C'tor of <see cref="RootMenuExecuterDrasatorModbus"/>
		/// </summary>
		/// <param name="lowLevelIOWrapper"></param>
		/// <param name="kernel"></param>
        public RootMenuExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper, Kernel kernel)
            : base(lowLevelIOWrapper, kernel)
		{
		}

		/// <summary>
		/// Executes the RootMenu function
		/// </summary>
		/// <param name="highLevelCommand"></param>
		/// <param name="protocolSettings"></param>
		protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
		{
			// A command of any other type is logged and reported in its Errors, and nothing is
			// sent to the device.
			if (highLevelCommand is RootMenu rootMenuCommand)
			{
				int stepsCount = rootMenuCommand.Entries.Count;
				int progress = 0;

				foreach (RootMenu.RootMenuEntry entry in rootMenuCommand.Entries)
				{
					try
					{
						if (rootMenuCommand.ShowProgress)
						{
							string progressTitle = $"{rootMenuCommand.Name}, Index {entry.MenuIndex}";
							// Advanced before the entry is processed, so an entry that later fails
							// still counts; e.g. the third of 5 entries shows 3 of 5 while it
							// runs.
							PerformProgressBarValue(++progress, stepsCount, progressTitle);
						}

						if (rootMenuCommand.Direction == IORequest.FromDevice)
						{
							UploadRootMenuEntry(entry, rootMenuCommand, protocolSettings);
						}
						else
						{
							DownloadRootMenuEntry(entry, rootMenuCommand, protocolSettings);
						}
					}
					catch (Exception ex)
					{
						string message = $"Error on execute RootMenu command for menu with index {entry.MenuIndex}. Error: {ex.Message}";
						mKernel.ErrorLogger.Error(message);

						Error rootMenuCommandError = new Error
						{
							ErrorMessage = message
						};

						highLevelCommand.Errors.Add(rootMenuCommandError);
					}
				}
			}
			else
			{
				string message = $"Error on casting the highlevel Command as RootMenu command. Actual type of command is {highLevelCommand.GetType().FullName}, expected type is {typeof(RootMenu).FullName}.";
				mKernel.ErrorLogger.Error(message);

				Error rootMenuCommandError = new Error
				{
					ErrorMessage = message
				};

				highLevelCommand.Errors.Add(rootMenuCommandError);
			}
		}

		/// <summary>
		/// Stage 2 is skipped when stage 1 reports errors, so the active flag is never written
		/// without its menu index having been selected first.
		/// </summary>
		private void DownloadRootMenuEntry(RootMenu.RootMenuEntry entry, RootMenu rootMenuCommand, ProtocolSettings protocolSettings)
		{
			int currentStage = 0;
			int totalStages = 2;
			
			Function rootMenuFunction = CreateFunction($"Download root menu entry for menu index {entry.MenuIndex} (stage 1/2)", rootMenuCommand.DeviceAddress, 
				StandardRegisters.RootMenuFunctionService, true, currentStage, totalStages, false, false, false);

            // Menu Index to switch on or off
			rootMenuFunction.InParameters.Add(CreateParameter(rootMenuCommand.DeviceAddress,
				StandardRegisters.RootMenuSelection,
				entry.MenuIndex.ToString()));

			FunctionExecuterDrasatorModbus functionExecuter = new FunctionExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel, DeviceConfigLoader);
			functionExecuter.Execute(rootMenuFunction, protocolSettings);

			if (HandleErrors(entry, rootMenuCommand, rootMenuFunction, false, currentStage, totalStages))
				return;

			// Enable or disable the given menu index
			rootMenuFunction = CreateFunction(
				$"Download root menu entry for menu index {entry.MenuIndex} (stage 2/2)", 
				rootMenuCommand.DeviceAddress,
				StandardRegisters.RootMenuFunctionService, 
				true, 
				++currentStage, 
				totalStages, 
				false, 
				false, 
				true);

		    // IsOn is sent as "1" for true or "0" for false.
		    rootMenuFunction.InParameters.Add(CreateParameter(rootMenuCommand.DeviceAddress, 
				StandardRegisters.RootMenuActive,
				Convert.ToInt32(entry.IsOn).ToString()));

		    functionExecuter.Execute(rootMenuFunction, protocolSettings);

		    // Its result is not checked because nothing follows, and a download never changes the
		    // entry's IsOn.
		    HandleErrors(entry, rootMenuCommand, rootMenuFunction, false, currentStage, totalStages);
		}

		private void UploadRootMenuEntry(RootMenu.RootMenuEntry entry, RootMenu rootMenuCommand, ProtocolSettings protocolSettings)
		{
			int currentStage = 0;
			int totalStages = 1;

			Function rootMenuFunction = CreateFunction($"Upload root menu entry for menu index: {entry.MenuIndex}", rootMenuCommand.DeviceAddress,
				StandardRegisters.RootMenuFunctionService, true, 
                currentStage, totalStages, false, false, false);

			// write menu index to disable/enable in parameter 
			rootMenuFunction.InParameters.Add(CreateParameter(rootMenuCommand.DeviceAddress, 
				StandardRegisters.RootMenuSelection,
				entry.MenuIndex.ToString()));

			// parameter to read out activation status of menu index
			Parameter statusParameter = CreateParameter(rootMenuCommand.DeviceAddress, 
				StandardRegisters.RootMenuActive);

			rootMenuFunction.OutParameters.Add(statusParameter);

			FunctionExecuterDrasatorModbus functionExecuter = new FunctionExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel, DeviceConfigLoader);
			functionExecuter.Execute(rootMenuFunction, protocolSettings);

			// IsOn is overwritten only when the call had no errors; a null value or anything other
			// than "1" sets it to false.
			if (!HandleErrors(entry, rootMenuCommand, rootMenuFunction, true, currentStage, totalStages))
			{
                // update IsOn value with read out value
				entry.IsOn = statusParameter.Value != null && statusParameter.Value.Equals("1");
			}
		}

		/// <summary>
		/// currentStage is zero-based and incremented only in this local copy for the message: an
		/// error in the second download call (stage 1) reads "stage 2/2". Each function error is
		/// appended on its own line after "-&gt; ", and the combined error is added to
		/// rootMenuCommand, the same object ExecuteCore received. Returns true when at least one
		/// error was found.
		/// </summary>
		private bool HandleErrors(RootMenu.RootMenuEntry entry, RootMenu rootMenuCommand, Function rootMenuFunctionDownload, bool isUploadMenuEntry, int currentStage, int totalStages)
		{
			bool errorOccurred = false;

			if (rootMenuFunctionDownload.Errors.Count > 0)
			{
				string messagePart = isUploadMenuEntry ? "uploading" : "downloading";
				currentStage++;

				string message = $"Error occurred on {messagePart} root menu entry for menu index {entry.MenuIndex} (stage {currentStage}/{totalStages}). Errors in detail are:";
				foreach (Error rootMenuFunctionDownloadError in rootMenuFunctionDownload.Errors)
				{
					message += Environment.NewLine + "-> " + rootMenuFunctionDownloadError.ErrorMessage;
				}

				rootMenuCommand.Errors.Add(CreateError(message));
				errorOccurred = true;
			}

			return errorOccurred;
		}
	}
}
