/*
 * Turns parameter uploads, downloads, function executions and register or acknowledge requests
 * into serialized high-level commands, wraps each in a transaction request XML document and queues
 * it as a Job in mRequests. When the base OnlineManager reports a job finished, the transaction
 * response is parsed, device errors are shown, and returned upload values are written into the
 * job's ParameterDataSet by UpdateParameterValues. Outbound values are read from the caller's
 * dataset. Progress comes from events of the communication object, subscribed on registration and
 * removed on disconnect. mIsSaveParametersCommandSupported carries one download reply's result
 * into later commands.
 */
namespace DRASATOR.DTMLib.Parameter
{
	using DRASATOR.DTMLib.Engine;
	using DRASATOR.BusinessModel.Fdt.XML;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using Ixmetia.DTMKit;
	using Ixmetia.DTMKit.DeviceDescription;
	using Ixmetia.DTMKit.Engine;
	using Ixmetia.DTMKit.Localisation;
	using Ixmetia.ProtocolContract;
	using IOnlineManager = DRASATOR.DTMLib.Communication.IOnlineManager;
	using HighLevelCommandFactory = DRASATOR.DTMLib.Communication.HighLevelCommandFactory.HighLevelCommandFactory;
	using Kernel = DRASATOR.DTMLib.Engine.Kernel;
	using DTMBO = DRASATOR.DTMLib.DTMBO;
	using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
	using ResManager = Ixmetia.DTMKit.Localisation.Manager;
	using Function = Ixmetia.ProtocolContract.Function;
	using String = System.String;

	/// <summary>
	/// This is an abstract class for the upload and download of the ~ftop and ~dtop from Devices.
	/// </summary>
	public abstract class HighLevelOnlineManager : OnlineManager, IOnlineManager
	{
		/// <summary>
		/// Starts true and is overwritten from IsSaveParametersCommandSucceeded whenever
		/// OnDownloadFinished handles a reply that deserializes to a DownloadBase. The current
		/// value is copied into each download and function command built afterwards, so one reply
		/// changes what later commands request.
		/// </summary>
		private bool mIsSaveParametersCommandSupported = true;

		protected HighLevelOnlineManager(DTMBObase bo)
			: base(bo)
		{
		}

		/// <summary>
		/// Left empty because progress is reported through OnPerformProgressValueEvent from the
		/// communication object, not through these base hooks.
		/// </summary>
		protected override void Progress(string message)
		{
		}
		protected override void SetProgressMax()
		{
		}

		/// <summary>
		/// Subscribes only when the kernel's IFdtCommunication implements IProgressBar; otherwise
		/// no progress events arrive. The matching unsubscribe happens in OnDisConnected.
		/// </summary>
		protected override void RegisterForProgressBarPerformValueEvent()
		{
			DRASATOR.IDTMLib.ProgressBar.IProgressBar progressBar = mBO.Kernel.IFdtCommunication as DRASATOR.IDTMLib.ProgressBar.IProgressBar;
			if (progressBar != null)
			{
				progressBar.PerformProgressValueEvent += new DRASATOR.IDTMLib.ProgressBar.PerformProgressValueDelegate(OnPerformProgressValueEvent);
			}
		}

		/// <summary>
		/// Maps a progress event onto the kernel progress: the max is refreshed on every event, and
		/// a value equal to the max closes the progress instead of reporting it. With
		/// ProgressbarMax 100, a PercentValue of 40 calls OnProgress(40, description) while 100
		/// calls Done().
		/// </summary>
		private void OnPerformProgressValueEvent(DRASATOR.IDTMLib.ProgressBar.ProgressBarEventArgs eventArgs)
		{
			mBO.Kernel.Progress.Max = eventArgs.ProgressbarMax;
			if (eventArgs.PercentValue == eventArgs.ProgressbarMax)
			{
				mBO.Kernel.Progress.Done();
			}
			else
			{
				mBO.Kernel.Progress.OnProgress(eventArgs.PercentValue, eventArgs.Description);
			}
		}

		/// <summary>
		/// Unsubscribes in finally so the handler is removed even if the base disconnect throws.
		/// Removing through a new delegate instance works because delegates compare by target and
		/// method. Without this, a later registration would add a second handler and each progress
		/// event would be handled twice.
		/// </summary>
		protected override bool OnDisConnected(string xmldoc)
		{
			try
			{
				return base.OnDisConnected(xmldoc);
			}
			finally
			{
				DRASATOR.IDTMLib.ProgressBar.IProgressBar progressBar = mBO.Kernel.IFdtCommunication as DRASATOR.IDTMLib.ProgressBar.IProgressBar;
				if (progressBar != null)
				{
					progressBar.PerformProgressValueEvent -= new DRASATOR.IDTMLib.ProgressBar.PerformProgressValueDelegate(OnPerformProgressValueEvent);
				}
			}
		}

		/// <summary>
		/// An upload always produces one transaction job holding all requested parameters in a
		/// single UploadParameter command.
		/// </summary>
		protected override Job CreateUploadJobs(ArrayList uploadParameters, ParameterDataSet dataSet, bool showProgressBar, bool showProgressWindow, string requestId)
		{
			return CreateHighLevelUploadJob(uploadParameters, showProgressBar, showProgressWindow, dataSet, requestId);
		}

		/// <summary>
		/// Delay copied into download and function commands as WaitAfterReset; each concrete
		/// manager must supply it.
		/// </summary>
		protected abstract int WaitAfterReset { get; }
		/// <summary>
		/// Delay copied into upload and download commands as WaitAfter; zero unless overridden.
		/// </summary>
		protected virtual int WaitAfter { get { return 0; } }

		/// <summary>
		/// Builds the command first, then queues it. The job keeps dataSet so OnUploadFinished can
		/// write the returned values into the same dataset.
		/// </summary>
		protected Job CreateHighLevelUploadJob(ArrayList uploadParameters, bool showProgressBar, bool showProgressWindow, ParameterDataSet dataSet, string requestId)
		{
			UploadParameter highLevelCommand = CreateUploadCommand((DTMBO)mBO, uploadParameters, dataSet, showProgressBar, showProgressWindow, WaitAfter);
			return CreateTransactionJob(true, dataSet, highLevelCommand, showProgressBar, requestId);
		}

		/// <summary>
		/// Static so an upload command can be built from any DTMBO without a manager instance. The
		/// command itself targets device address 0 with FromDevice, and the progress flags and
		/// WaitAfter are set only after all parameters have been added.
		/// </summary>
		public static UploadParameter CreateUploadCommand(DTMBO bo, ArrayList uploadParameters, ParameterDataSet dataSet, bool showProgress, bool showProgressWindow, int waitAfter)
		{
			UploadParameter highLevelCommand = bo.CreateHighLevelCommand<UploadParameter>(0, IORequest.FromDevice, null); // the creators read the global data set; the values come from dataSet below
			CreateUploadHighLevelParameters((Kernel)bo.Kernel, uploadParameters, highLevelCommand, dataSet);
			highLevelCommand.WaitAfter = waitAfter;
			highLevelCommand.ShowProgress = showProgress;
			highLevelCommand.ShowProgressWindow = showProgressWindow;

			return highLevelCommand;
		}

		/// <summary>
		/// Shared queueing step for upload, download and function commands. It serializes the
		/// command, wraps it in a transaction request and adds it to mRequests under the name
		/// Upload or Download. It also attaches dataSet to the job so the finish handlers can read
		/// job.DataSet.
		/// </summary>
		private Job CreateTransactionJob(bool isUpload, ParameterDataSet dataSet, Command highLevelCommand, bool showProgressBar, string requestId)
		{
			string serializedHighLevelData = Serializer.Serialize(highLevelCommand);
			string highLevelUploadCommandDocument = CreateTransactionRequestDocument(serializedHighLevelData);
			string name = isUpload ? "Upload" : "Download";
			Job newJob = mRequests.Add(isUpload, false, highLevelUploadCommandDocument, null, name, showProgressBar, requestId);
			newJob.DataSet = dataSet;
			return newJob;
		}

		/// <summary>
		/// Every input parameter is added to the command in list order, whether or not a value was
		/// found, because SetValueForHighLevelParameter only fills Value when the dataset yields a
		/// non-empty string. The download path differs: it drops parameters without a value.
		/// </summary>
		private static void CreateUploadHighLevelParameters(Kernel kernel, ArrayList uploadParameters, UploadParameter uploadCommand, ParameterDataSet dataSet)
		{
			foreach (Parameter uploadParameter in uploadParameters)
			{
				Ixmetia.ProtocolContract.Parameter highLevelDownloadParameter = HighLevelCommandFactory.CreateHighLevelParameter(kernel.DRASATORDeviceType, uploadParameter);
				SetValueForHighLevelParameter(kernel, uploadParameter, dataSet, highLevelDownloadParameter);
				uploadCommand.UploadParameters.Add(highLevelDownloadParameter);
			}
		}
		
		/// <summary>
		/// A null or empty string leaves the factory-created Value untouched rather than
		/// overwriting it with an empty one.
		/// </summary>
		private static void SetValueForHighLevelParameter(Kernel kernel, Parameter parameter, ParameterDataSet dataSet, Ixmetia.ProtocolContract.Parameter highLevelParameter)
		{
			string value = GetValueAsString(kernel, parameter, dataSet);
			if (value != null && value.Length > 0)
			{
				highLevelParameter.Value = value;
			}
		}

		/// <summary>
		/// The transaction carries this manager's CommunicationReference and the serialized
		/// command. The reply comes back as a HighLevelTransactionResponse that is parsed in
		/// OnUploadOrDownloadFinished.
		/// </summary>
		private string CreateTransactionRequestDocument(string serializedData)
		{
			HighLevelTransaction transactionRequest = new HighLevelTransactionRequest(mBO.Kernel.XMLManager);
			transactionRequest.CommunicationReference = base.CommunicationReference;
			transactionRequest.SerializedData = serializedData;
			return transactionRequest.XML;
		}

		/// <summary>
		/// A functions-only download is limited to a single function; otherwise all parameters go
		/// into one DownloadParameter command. atLeastOneJobCreated is only ever set to true on
		/// these paths, never reset, so the caller's value is kept when no job is made.
		/// </summary>
		protected override Job CreateDownloadJobs(ArrayList downloadParameters, ParameterDataSet dataSet, bool doUploadOfAllParameters, bool isFunctionsOnlyDownload, bool showProgress, bool showProgressWindow, ref bool atLeastOneJobCreated, string requestId)
		{
			if (isFunctionsOnlyDownload)
			{
				return CreateHighLevelFunctionJob(downloadParameters, dataSet, doUploadOfAllParameters, showProgress, ref atLeastOneJobCreated, requestId); 
			}
			return CreateHighLevelDownloadJob(downloadParameters, dataSet, doUploadOfAllParameters, showProgress, showProgressWindow, ref atLeastOneJobCreated, requestId);
		}

		/// <summary>
		/// More than one function is rejected. The user sees a resource error, the log gets each
		/// function ID with its slot address in hex (slot 26 appears as 1a), and null is returned
		/// without touching atLeastOneJobCreated. An empty list reaches downloadParameters[0],
		/// which throws ArgumentOutOfRangeException.
		/// </summary>
		private Job CreateHighLevelFunctionJob(ArrayList downloadParameters, ParameterDataSet dataSet, bool doUploadOfAllParameters, bool showProgress, ref bool atLeastOneJobCreated, string requestId)
		{
			Job newJob = null;
			if (downloadParameters.Count > 1)
			{
				string message = ResManager.GetResString(Config.DefaultResource + "ERR_TEXT_ONLY_ONE_FUNCTION_CAN_BE_EXECUTED");
				mBO.Kernel.OnError(message);
				StringBuilder errorLoggerMessage = new StringBuilder();
				errorLoggerMessage.Append("The following function IDs are affected:");
				foreach (Parameter param in downloadParameters)
				{
					errorLoggerMessage.Append(Environment.NewLine);
					errorLoggerMessage.Append(param.ID + "(" + param.SlotAddress.ToString("x") + ")");
				}
				mBO.Kernel.ErrorLogger.Error(errorLoggerMessage.ToString());
				return newJob;
			}
			Command highLevelFunctionCommand = CreateFunctionCommand(downloadParameters[0] as Parameter, dataSet, doUploadOfAllParameters, showProgress);
			// The job is created with showProgressBar true regardless of showProgress, which only
			// goes into the command's ShowProgress.
			newJob = CreateTransactionJob(false, dataSet, highLevelFunctionCommand, true, requestId);
			if (newJob != null)
			{
				atLeastOneJobCreated = true;
			}
			return newJob;
		}

		/// <summary>
		/// Unlike the function path, any number of parameters goes into one command, again queued
		/// with showProgressBar true.
		/// </summary>
		private Job CreateHighLevelDownloadJob(ArrayList downloadParameters, ParameterDataSet dataSet, bool doUploadOfAllParameters, bool showProgress, bool showProgressWindow, ref bool atLeastOneJobCreated, string requestId)
		{
			Command highLevelDownloadCommand = CreateDownloadCommand(downloadParameters, dataSet, doUploadOfAllParameters, showProgress, showProgressWindow);
			Job newJob = CreateTransactionJob(false, dataSet, highLevelDownloadCommand, true, requestId);
			if (newJob != null)
			{
				atLeastOneJobCreated = true;
			}
			return newJob;
		}

		/// <summary>
		/// Builds a Function command for the stage stored in function.CurrentStageNumberToExecute,
		/// so that value must be set before this call; ExecuteFunction does so. The in and out
		/// parameter lists come from that stage, and the after-execution upload list is only filled
		/// on the last stage.
		/// </summary>
		private Function CreateFunctionCommand(Parameter function, ParameterDataSet dataSet, bool doUploadOfAllParameters, bool showProgress)
		{
			int deviceAddress = Kernel.DRASATORDeviceType.GetSlaveAddressByDeviceAddressIndex(function.DeviceAddressIndex);
			Function functionCommand = ((DTMBO)mBO).CreateHighLevelCommand<Function>(deviceAddress, IORequest.ToDevice, null); // the creators read the global data set; the values come from dataSet below

			functionCommand.Func = HighLevelCommandFactory.CreateHighLevelParameter(Kernel.DRASATORDeviceType, function);
			functionCommand.InParameters = CreateHighLevelFunctionInParameters(function, dataSet);
			functionCommand.OutParameters = CreateHighLevelFunctionOutParameters(function, dataSet);
			functionCommand.CurrentStage = function.CurrentStageNumberToExecute;
			// The last stage is the highest index, or any index when the function has no stages.
			// With three stages, stage 2 is last and stage 1 is not; with no stages, isLastStage
			// is true. The reset below and the follow-up upload list both depend on this flag.
			bool isLastStage = function.CurrentStageNumberToExecute == function.FunctionStages.Count - 1 || function.FunctionStages.Count == 0;
			// A reset is only requested on the last stage, and only if the function asks for reset
			// after execute or after change.
			functionCommand.ResetAfterExecution = isLastStage && (function.ResetAfterExecute || function.ResetAfterChange);
			functionCommand.WaitAfterReset = WaitAfterReset;
			functionCommand.CurrentCultureLanguageId = mBO.Kernel.LanguageId;
			functionCommand.UploadParameters = GetHighLevelUploadParametersForAfterFunctionExecuted(function, doUploadOfAllParameters, isLastStage, dataSet);
            functionCommand.DeviceAddress = Kernel.DRASATORDeviceType.GetSlaveAddressByDeviceAddressIndex(function.DeviceAddressIndex);
			functionCommand.ShowProgress = showProgress;
			functionCommand.IsUploadAllAfterExecuteRequired = IsUploadOfAllParametersRequiredAfterFunctionExcution(function, doUploadOfAllParameters, dataSet);
			functionCommand.IsSaveParametersCommandSupported = mIsSaveParametersCommandSupported;
			// Throws when the stage index has no FunctionStage; see
			// CheckIfFunctionStageExecutionIsEnabled.
			functionCommand.IsFunctionStageExecutionEnabled = CheckIfFunctionStageExecutionIsEnabled(function);
			// This hook is the last step before the command is returned, so an override sees every
			// field already set and can still change any of them.
			HackForFactoryResetErrorInXmlFile(functionCommand);

			return functionCommand;
		}

		List<Ixmetia.ProtocolContract.Parameter> GetHighLevelUploadParametersForAfterFunctionExecuted(Parameter function, bool doUploadOfAllParameters, bool isLastStage, ParameterDataSet dataSet)
		{
			// The upload for the function parameters will be part of the last stage.
			// Otherwise an additional upload has to be executed (de), also if doUploadOfAllParameters is false.	 	
			if (isLastStage)
			{
				// The function is wrapped in a one-item list so the download path's choice between
				// dependent and all parameters is reused for it.
				ArrayList downloadParameters = new ArrayList();
				downloadParameters.Add(function);
				return GetHighLevelUploadParametersForAfterDownload(downloadParameters, doUploadOfAllParameters, dataSet);
			}
			return new List<Ixmetia.ProtocolContract.Parameter>();
		}

		/// <summary>
		/// Empty by default; it is called as the final step of CreateFunctionCommand.
		/// </summary>
		protected virtual void HackForFactoryResetErrorInXmlFile(Function functionCommand)
		{
		}

		/// <summary>
		/// A function without input parameters is reported as not enabled. Otherwise IsEnabled on
		/// the stage at the current index decides. An index beyond the stage list, or an entry that
		/// is not a FunctionStage, throws with the stage number, name and hex slot address, which
		/// aborts building the command.
		/// </summary>
		private bool CheckIfFunctionStageExecutionIsEnabled(Parameter function)
		{
			if (!function.HasFunctionInputParameters)
			{
				return false;
			}
			if (function.FunctionStages.Count > function.CurrentStageNumberToExecute)
			{
				FunctionStage stageToExecute = function.FunctionStages[function.CurrentStageNumberToExecute] as FunctionStage;
				if (stageToExecute != null)
				{
					return stageToExecute.IsEnabled;
				}
			}
			var message = string.Format("The stage number '{0}' doesn´t exist for function \"{1}\" ({2})!", function.CurrentStageNumberToExecute, function.Name, function.SlotAddress.ToString("x"));
			throw new Exception(message);
		}

		private List<Ixmetia.ProtocolContract.Parameter> CreateHighLevelFunctionOutParameters(Parameter function, ParameterDataSet dataSet)
		{
			return CreateHighLevelParametersForStage(function, false, dataSet);
		}

		private List<Ixmetia.ProtocolContract.Parameter> CreateHighLevelFunctionInParameters(Parameter function, ParameterDataSet dataSet)
		{
			return CreateHighLevelParametersForStage(function, true, dataSet);
		}

		/// <summary>
		/// Returns an empty list when there are no stages. Otherwise each input or output parameter
		/// of the current stage becomes a protocol parameter, in stage order, with its dataset
		/// value filled in when non-empty.
		/// </summary>
		private List<Ixmetia.ProtocolContract.Parameter> CreateHighLevelParametersForStage(Parameter function, bool createFunctionInputParameterList, ParameterDataSet dataSet)
		{
			List<Ixmetia.ProtocolContract.Parameter> highLevelParameters = new List<Ixmetia.ProtocolContract.Parameter>();
			//Function input or output parameter
			if (function.FunctionStages != null && function.FunctionStages.Count > 0)
			{
				// An index at or above FunctionStages.Count makes the ArrayList indexer throw
				// before the null check is reached. The null check covers a null entry or an entry
				// of another type.
				FunctionStage stageToExecute = function.FunctionStages[function.CurrentStageNumberToExecute] as FunctionStage;
				if (stageToExecute == null)
				{
					throw new Exception("current stage number '" + function.CurrentStageNumberToExecute.ToString() + "' doesn´t exist in ArrayList 'FunctionStages'");
				}
				ArrayList parameters = null;
				if (createFunctionInputParameterList)
				{
					parameters = stageToExecute.FunctionInputParameters;
				}
				else
				{
					parameters = stageToExecute.FunctionOutputParameters;
				}
				foreach (Parameter param in parameters)
				{
					Ixmetia.ProtocolContract.Parameter highLevelParameter = HighLevelCommandFactory.CreateHighLevelParameter(Kernel.DRASATORDeviceType, param);
					SetValueForHighLevelParameter(Kernel, param, dataSet, highLevelParameter);
					highLevelParameters.Add(highLevelParameter);
				}
			}
			return highLevelParameters;
		}

		/// <summary>
		/// Only the identities of the parameters to read back are listed; their Value is not filled
		/// here. The values arrive with the reply and are written by UpdateParameterValues. The
		/// method is virtual so a subclass can change which parameters follow a download.
		/// </summary>
		protected virtual List<Ixmetia.ProtocolContract.Parameter> GetHighLevelUploadParametersForAfterDownload(ArrayList downloadParameters, bool doUploadOfAllParameters, ParameterDataSet dataSet)
		{
			List<Ixmetia.ProtocolContract.Parameter> highLevelParameters = new List<Ixmetia.ProtocolContract.Parameter>();
			ArrayList uploadParameters = GetUploadParametersForAfterDownload(downloadParameters, dataSet, doUploadOfAllParameters);
			foreach (Parameter param in uploadParameters)
			{
				Ixmetia.ProtocolContract.Parameter highLevelParameter = HighLevelCommandFactory.CreateHighLevelParameter(Kernel.DRASATORDeviceType, param);
				highLevelParameters.Add(highLevelParameter);
			}
			return highLevelParameters;
		}

		/// <summary>
		/// The command is addressed to device 0 with ToDevice. Its upload list follows the same
		/// selection as GetUploadParametersForAfterDownload, and the save flag is the value left by
		/// the most recent download reply.
		/// </summary>
		private DownloadParameter CreateDownloadCommand(ArrayList downloadParameters, ParameterDataSet dataSet, bool doUploadOfAllParameters, bool showProgress, bool showProgressWindow)
		{
			DownloadParameter highLevelCommand = ((DTMBO)mBO).CreateHighLevelCommand<DownloadParameter>(0, IORequest.ToDevice, null); // the creators read the global data set; the values come from dataSet below
			CreateDownloadHighLevelParameters(downloadParameters, highLevelCommand, dataSet);
			// The reset decision comes from the base class and covers the whole parameter list.
			highLevelCommand.ResetAfterExecution = IsResetAfterDownloadRequired(downloadParameters);
			highLevelCommand.WaitAfterReset = WaitAfterReset;
			highLevelCommand.ShowProgress = showProgress;
			highLevelCommand.ShowProgressWindow = showProgressWindow;
			highLevelCommand.CurrentCultureLanguageId = mBO.Kernel.LanguageId;
			highLevelCommand.UploadParameters = GetHighLevelUploadParametersForAfterDownload(downloadParameters, doUploadOfAllParameters, dataSet);
			highLevelCommand.IsUploadAllAfterExecuteRequired = IsUploadOfAllParametersAfterDownloadRequired(downloadParameters, doUploadOfAllParameters, dataSet);
			highLevelCommand.WaitAfter = WaitAfter;
			highLevelCommand.IsSaveParametersCommandSupported = mIsSaveParametersCommandSupported;
			return highLevelCommand;
		}

		/// <summary>
		/// Reads back either the full parameter list of all views, when the caller asks for it or
		/// the downloaded parameters require it, or only the parameters that depend on the
		/// downloaded ones. In both cases the list passes through CreateUploadParameterList with
		/// the kernel's device type.
		/// </summary>
		private ArrayList GetUploadParametersForAfterDownload(ArrayList downloadParameters, ParameterDataSet dataSet, bool doUploadOfAllParameters)
		{
			ArrayList uploadParameters = new ArrayList();

			if (doUploadOfAllParameters || IsUploadOfAllParametersAfterDownloadRequired(downloadParameters, dataSet))
			{
				uploadParameters = CreateUploadParameterList(Kernel.DRASATORDeviceType, mManager.Views.AllParameters);
			}
			else
			{
				//if upload of all parameters after download is not required, only upload the depending parameters 
				//after download if necessary
				ArrayList dependingParameters = GetDependentUploadParameters(downloadParameters, dataSet);
				uploadParameters = CreateUploadParameterList(Kernel.DRASATORDeviceType, dependingParameters);
			}
			return uploadParameters;
		}

		/// <summary>
		/// Creates the Download Command and sets all download parameters.
		/// </summary>
		private void CreateDownloadHighLevelParameters(ArrayList downloadParameters, DownloadParameter downloadCommand, ParameterDataSet dataSet)
		{
			// Parameters whose dataset value is null or empty are left out of the command
			// entirely, unlike the upload path, which keeps them without a value.
			foreach (Parameter downloadParameter in downloadParameters)
			{
				Ixmetia.ProtocolContract.Parameter highLevelDownloadParameter = HighLevelCommandFactory.CreateHighLevelParameter(Kernel.DRASATORDeviceType, downloadParameter);
				string value = GetValueAsString(Kernel, downloadParameter, dataSet);
				if (value != null && value.Length > 0)
				{
					highLevelDownloadParameter.Value = value;
					downloadCommand.DownloadParameters.Add(highLevelDownloadParameter);
				}
			}
		}

		/// <summary>
		/// A missing dataset entry is logged as fatal with its name and hex slot address and yields
		/// null, which every caller treats like an empty value. Otherwise the value becomes text
		/// through Convert.ToString, which gives an empty string for a null Value.
		/// </summary>
		private static string GetValueAsString(DRASATOR.DTMLib.Engine.Kernel kernel, Parameter parameter, ParameterDataSet dataSet)
		{
			ParameterValue paramValue = dataSet.Read(parameter);
			if (paramValue == null)
			{
				string message = string.Format("Fatal Error: ParameterValue for parameter '{0}'({1})", parameter.Name, parameter.SlotAddress.ToString("x"));
				kernel.ErrorLogger.Error(message);
				return null;
			}
			return Convert.ToString(paramValue.Value);
		}

		#region after execute

		/// <summary>
		/// Writes the uploaded values into the dataset stored on the job, then calls the tracking
		/// hook. Both steps are skipped if the response fails to load, carries a communication
		/// error or does not deserialize.
		/// </summary>
		protected override bool OnUploadFinished(string xmldoc, Job job)
		{
			Command highLevelUploadCommand = null;
			if (! OnUploadOrDownloadFinished(xmldoc, ref highLevelUploadCommand, true))
			{
				return false;
			}
			UpdateParameterValues(mManager, highLevelUploadCommand, job.DataSet);
			TrackParameterAfterUpload(mManager, highLevelUploadCommand, job.DataSet);

			return true;
		}

		/// <summary>
		/// Empty by default; it runs after the job's dataset already holds the uploaded values.
		/// </summary>
		protected virtual void TrackParameterAfterUpload(Manager manager, Command highLevelUploadCommand, ParameterDataSet dataSet)
		{
		}

		/// <summary>
		/// The reply type decides which list counts as downloaded: DownloadParameters for a
		/// DownloadParameter, InParameters for a Function, and an empty list for any other command.
		/// </summary>
		protected override bool OnDownloadFinished(string xmldoc, Job job)
		{
			Command highLevelDownloadCommand = null;
			if (!OnUploadOrDownloadFinished(xmldoc, ref highLevelDownloadCommand, false))
			{
				return false;
			}
			
			List<Ixmetia.ProtocolContract.Parameter> downloadedParameters = new List<Ixmetia.ProtocolContract.Parameter>();
			if (highLevelDownloadCommand is DownloadParameter)
			{
				downloadedParameters = (highLevelDownloadCommand as DownloadParameter).DownloadParameters; 
			}
			else if (highLevelDownloadCommand is Function)
			{
				downloadedParameters = (highLevelDownloadCommand as Function).InParameters;
			}

			// Updates the shared save flag from this reply, so download and function commands
			// built after it carry the new value.
			if (highLevelDownloadCommand is DownloadBase)
			{
				mIsSaveParametersCommandSupported = (highLevelDownloadCommand as DownloadBase).IsSaveParametersCommandSucceeded;
			}
			// InstanceParameterChanged event must be fired for each Download parameter 
			// to use this event e.g. in pump adjust.
			FireOnInstanceParameterChangedEventForEeachParameterValue(downloadedParameters, job.DataSet);
			// Read-back values are only applied when the reply lists upload parameters. A download
			// without a follow-up upload leaves the dataset untouched here.
			if (highLevelDownloadCommand.UploadParameters.Count > 0)
			{
				UpdateParameterValues(mManager, highLevelDownloadCommand, job.DataSet);
			}
			return true;
		}

		/// <summary>
		/// Returns false in three cases. If the response XML does not load, nothing is reported. If
		/// it names a communication error, the user is shown a resource text. If the payload does
		/// not deserialize, the raw data is logged. Device errors inside a deserialized command are
		/// shown but still return true, so callers go on to update the dataset with the values that
		/// came back.
		/// </summary>
		private bool OnUploadOrDownloadFinished(string xmldoc, ref Command highLevelUploadCommand, bool isUpload)
		{
			HighLevelTransactionResponse transactionResponse = new HighLevelTransactionResponse(mBO.Kernel.XMLManager);
			if (!transactionResponse.Load(xmldoc))
			{
				return false;
			}
			if (String.IsNullOrEmpty(transactionResponse.CommunicationError))
			{
				highLevelUploadCommand = Serializer.Deserialize(transactionResponse.SerializedData);
				if (highLevelUploadCommand == null)
				{
					string message = string.Format("Unknown error on deserializing high level upload command.\nSerialized data:\n{0}", transactionResponse.SerializedData);
					mBO.Kernel.ErrorLogger.Error(message);
					return false;
				}
				HandleUpDownloadErrorMessages(mBO, highLevelUploadCommand, isUpload);
			}
			else
			{
				mBO.Kernel.OnError(string.Format(ResManager.GetResString(Config.DefaultResource + "ERR_TEXT_UNEXPECTED_COMMDTM_EXCEPTION"), transactionResponse.CommunicationError));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Handles jobs queued as generic high-level commands. Returned upload values are applied
		/// only when the job has a dataset. Without one, a reply carrying upload parameters raises
		/// an error, but the callbacks still run.
		/// </summary>
		protected override bool OnCommandFinished(string xmldoc, Job job)
		{
			Command highLevelCommand = null;
			if (!OnUploadOrDownloadFinished(xmldoc, ref highLevelCommand, false))
			{
				return false;
			}
			
			if (highLevelCommand.UploadParameters.Count > 0)
			{
				if (job.DataSet == null)
				{
					string message = "No dataset specified to update upload parameters!";
					mBO.Kernel.OnError(message);
				}
				else
				{
					UpdateParameterValues(mManager, highLevelCommand, job.DataSet);
				}
			}
			if (job.CommandFinishedCallbacks.Count > 0) 
			{
				// Every registered callback receives the same deserialized reply object.
				foreach (ICommandFinished callback in job.CommandFinishedCallbacks)
				{
					callback.Callback(highLevelCommand);
				}
			}
			// The progress is closed if either the job or the reply asks for progress.
			if (job.ShowProgressBar || highLevelCommand.ShowProgress)
			{
				mBO.Kernel.Progress.Done();
			}

			return true;
		}

		/// <summary>
		/// Public and static so code outside this class can show the device-reported errors of any
		/// command with the same texts. Nothing is shown when the command has no errors.
		/// </summary>
		public static void HandleUpDownloadErrorMessages(DTMBObase bo, Command highLevelUploadCommand, bool isUpload)
		{
			string errorMessages = GetErrorMessages(highLevelUploadCommand);
			if (!String.IsNullOrEmpty(errorMessages))
			{
				ShowUpDownloadErrorMessage(bo, errorMessages, isUpload);
			}
		}

		/// <summary>
		/// Concatenates every error message, each followed by a line break. A command with no
		/// errors gives an empty string.
		/// </summary>
		private static string GetErrorMessages(Command highLevelCommand)
		{
			StringBuilder errorMessages = new StringBuilder();
			foreach (Error error in highLevelCommand.Errors)
			{
				errorMessages.Append(error.ErrorMessage);
				errorMessages.AppendLine();
			}
			return errorMessages.ToString();
		}

		/// <summary>
		/// Each downloaded parameter is looked up by sub-device index and internal id in the
		/// description manager. A match raises OnParamDownloadFinished with its value from the
		/// job's dataset. A miss is logged with the hex id and the loop continues.
		/// </summary>
		private void FireOnInstanceParameterChangedEventForEeachParameterValue(List<Ixmetia.ProtocolContract.Parameter> downloadedParameters, ParameterDataSet dataSet)
		{
			foreach (Ixmetia.ProtocolContract.Parameter param in downloadedParameters)
			{
				Parameter deParam = mManager.GetParameter(param.SubDeviceIndex, param.InternalId);
				if (deParam != null)
				{
					ParameterValue paramValue = dataSet.Read(deParam);
					OnParamDownloadFinished(paramValue);
				}
				else
				{
					string message = string.Format("Error in method FireOnInstanceParameterChangedEventForEeachParameterValue. Parameter '{0}'({1}) not found in dataset.",
						param.Name, param.InternalId.ToString("x"));
					mBO.Kernel.ErrorLogger.Error(message);
				}
			}
		}

		/// <summary>
		/// Static so other code can apply a reply to any dataset. For each returned upload
		/// parameter, it looks up the description parameter and its dataset value, converts the
		/// text value to the parameter's type and sets it. Missing ones raise an error naming the
		/// parameter and hex id (id 4096 shows as 1000). A null command does nothing, and then no
		/// Check runs either.
		/// </summary>
		public static void UpdateParameterValues(Ixmetia.DTMKit.DeviceDescription.Manager manager, Command highLevelCommand, ParameterDataSet dataSet)
		{
			if (highLevelCommand != null)
			{
				foreach (Ixmetia.ProtocolContract.Parameter highLevelUploadParameter in highLevelCommand.UploadParameters)
				{
					bool paramNotFound = false;
					Parameter deParameter = manager.GetParameter(highLevelUploadParameter.SubDeviceIndex, highLevelUploadParameter.InternalId);
					if (deParameter == null)
					{
						paramNotFound = true;
					}
					else
					{
						ParameterValue paramValue = dataSet.Read(deParameter);
						if (paramValue == null)
						{
							paramNotFound = true;
						}
						else
						{
							object highLevelValue = GetValueInSpecificType(deParameter, highLevelUploadParameter.Value);
							paramValue.SetValue(highLevelValue, true, true, false);
						}
					}
					if (paramNotFound)
					{
						string message = ResManager.GetResString(Config.DefaultResource + "ERR_TEXT_PARAMETERS_NOT_FOUND_IN_DATASET");
						message = message + Environment.NewLine + highLevelUploadParameter.Name + " (" + highLevelUploadParameter.InternalId.ToString("x") + ")";
						manager.BO.Kernel.OnError(message);
					}
				}
				// Runs once after all values are set, not once per parameter.
				dataSet.Check();
			}
		}

		/// <summary>
		/// The dataset is already checked at the end of UpdateParameterValues.
		/// </summary>
		protected override void CheckDataSetAfterUpDownloadFinished(ParameterDataSet dataset)
		{
			//Do nothing!
		}

		/// <summary>
		/// Selects the upload or download failure resource text and shows it above the collected
		/// device messages through the kernel error output.
		/// </summary>
		public static void ShowUpDownloadErrorMessage(DTMBObase bo, string errorMessages, bool isUpload)
		{
			string errorText = "";
			if (isUpload)
			{
				errorText = ResManager.GetResString(Config.DefaultResource + "ERR_TEXT_UPLOAD_FAILED_FOR_PARAMETERS");
			}
			else
			{
				errorText = ResManager.GetResString(Config.DefaultResource + "ERR_TEXT_DOWNLOAD_FAILED_FOR_PARAMETERS");				
			}
			ShowUpDownloadError(bo, errorText, errorMessages);
		}

		private static void ShowUpDownloadError(DTMBObase bo, string errorText, string errorMessages)
		{
			string error = errorText + Environment.NewLine + errorMessages;
			bo.Kernel.OnError(error);
		}
		#endregion after execute

		#region Own commands which are not from the device description

		#region Public interface methods for function and commands.
		/// <summary>
		/// Executes a function with or without setting function parameters. Use stage 0 if you want
		/// to call functions without parameters.
		/// </summary>
		/// <param name="invokeId">Use a unique ID to distiguish from other device dtms. Event "IOParameterChanged" will be fired with same id.</param>
		/// <param name="function">function paremeter from device description</param>
		/// <param name="currentStageNumber">shoudl be 0 if you don´t want to set parameters in the function before execution of function;
		/// stage number should be the stage number in the TTF file which you wnat to execute</param>
		/// <param name="dataSet">Set this to device dtms-internal dataset</param>
		public void ExecuteFunction(string invokeId, Parameter function, int currentStageNumber, ParameterDataSet dataSet)
		{
			// Stores the stage on the function object itself, where CreateFunctionCommand reads
			// it, so the value stays on that object for later calls.
			function.CurrentStageNumberToExecute = currentStageNumber;

			//if the current stage number is 0 no function input parameters are needed
			ArrayList parameterList = new ArrayList();
			parameterList.Add(function);
			Download(invokeId, parameterList, dataSet, false/*doUploadOfAllParameters*/, false/*resetAfterDownload*/, true/*cyclicalDownload*/, false/*showProgress*/);
		}


		/// <summary>
		/// Executes the acknowledge all alerts command.
		/// </summary>
		/// <param name="deviceAddress">the device address of the concerned subdevice, e.g 2 for pump</param>
		public void AcknowledgeAllAlerts(Action<AcknowledgeFailure> acknowledgeCommand, int deviceAddress)
		{
			CreateAcknowledgeJob(acknowledgeCommand, deviceAddress, "Acknowledge all failures", null);
		}

		/// <summary>
		/// Executes the acknowledge a list of selected alerts.
		/// </summary>
		/// <param name="deviceAddress">the device address of the concerned subdevice, e.g 2 for pump</param>
		/// <param name="failureIds">a list of failure ids to be acknowledged</param>
		public void AcknowledgeSelectedAlerts(Action<AcknowledgeFailure> acknowledgeCommand, int deviceAddress, ArrayList failureIds)
		{
			CreateAcknowledgeJob(acknowledgeCommand, deviceAddress, "Acknowledge several failures", failureIds);
		}
		
		/// <summary>
		/// Acknowledges all failures unless a non-empty list is given, in which case only those ids
		/// are sent; a null list and an empty list both mean all. No dataset is attached to the
		/// command's job.
		/// </summary>
		private void CreateAcknowledgeJob(Action<AcknowledgeFailure> acknowledgeCommandDelegate, int deviceAddress, string description, ArrayList failures)
		{
			AcknowledgeFailure highLevelCommand = ((IHighLevelCommandFactory)mBO).CreateHighLevelCommand<AcknowledgeFailure>(deviceAddress, IORequest.ToDevice);
			highLevelCommand.AllFailures = true;
			highLevelCommand.Name = description;
			if (failures != null && failures.Count > 0)
			{
				highLevelCommand.AllFailures = false;
				highLevelCommand.Failures = GetFailures(failures);
			}
			// The Action<AcknowledgeFailure> argument binds to the overload taking a single typed
			// delegate, so the callback receives the reply as AcknowledgeFailure.
			ExecuteHighLevelCommand<AcknowledgeFailure>(highLevelCommand, null, description, acknowledgeCommandDelegate);
		}

		/// <summary>
		/// Converts each item with Convert.ToInt32, so boxed numbers and numeric strings both work:
		/// "7" and 7L both give id 7. An item that cannot be converted throws. Each failure is
		/// marked Acknowledged.
		/// </summary>
		private List<Failure> GetFailures(ArrayList list)
		{
			List<Failure> retList = new List<Failure>(list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				Failure failure = new Failure { Id = Convert.ToInt32(list[i]), Status = Failure.State.Acknowledged };
				retList.Add(failure);
			}
			return retList;
		}

		/// <summary>
		/// Reads a register (de register/id) from a device.
		/// </summary>
		public void ReadRegister(Action<UploadParameter> uploadCommandDelegate, int subDeviceSlaveAddress, uint register, string commandDescription)
		{
			CreateReadRegisterJob(uploadCommandDelegate, subDeviceSlaveAddress, register, commandDescription, Guid.NewGuid().ToString());
		}

		/// <summary>
		/// Builds the upload command directly rather than through the factory and reads one
		/// register, by internal id, from the given device address. The job has no dataset and no
		/// progress bar, and the result reaches the caller through uploadCommandDelegate.
		/// </summary>
		private void CreateReadRegisterJob(Action<UploadParameter> uploadCommandDelegate, int deviceAddress, uint register, string commandName, string requestId)
		{
			UploadParameter command = new UploadParameter();
			string description = commandName;
			command.DeviceAddress = deviceAddress;
			command.UploadParameters = GetParameter(deviceAddress, register, "dummyvalue", false, description);
			string serializedHighLevelData = Serializer.Serialize(command);
			string highLevelCommandDocument = CreateTransactionRequestDocument(serializedHighLevelData);
			Job newJob = new Job(Job.JobType.HighLevelCommand, highLevelCommandDocument, null, description, false, requestId);
			if (uploadCommandDelegate != null)
			{
				CommandFinishedInvoker<UploadParameter> invoker = new CommandFinishedInvoker<UploadParameter>(uploadCommandDelegate);
				newJob.AddCommandFinishedCallback(invoker);
			}
			mRequests.Add(newJob);

			StartIO(false, false); //no progressbar or other gui
		}

		/// <summary>
		/// Returns a one-item list describing a single register: the register number becomes
		/// InternalId and the command name becomes the parameter Name.
		/// </summary>
		private List<Ixmetia.ProtocolContract.Parameter> GetParameter(int deviceAddress, uint register, string value, bool isFunction, string commandName)
		{
			List<Ixmetia.ProtocolContract.Parameter> list = new List<Ixmetia.ProtocolContract.Parameter>(1);
			Ixmetia.ProtocolContract.Parameter paramToWrite = new Ixmetia.ProtocolContract.Parameter
			{
				DeviceAddress = deviceAddress,
				InternalId = register,
				Name = commandName,
				Value = value,
				IsFunction = isFunction
			};
			list.Add(paramToWrite);
			return list;
		}

		/// <summary>
		/// Writes a value to a register of a device.
		/// </summary>
		public void WriteRegister(Action<DownloadParameter> downloadCommandDelegate, int subDeviceSlaveAddress, uint register, string value, string commandDescription, bool showProgress)
		{
			CreateWriteRegisterJob(downloadCommandDelegate, subDeviceSlaveAddress, register, value, commandDescription, false, showProgress, Guid.NewGuid().ToString());
		}

		/// <summary>
		/// Same shape as the read job, but it writes value to the register. showProgress is passed
		/// to both the command and the job.
		/// </summary>
		private void CreateWriteRegisterJob(Action<DownloadParameter> downloadCommandDelegate, int deviceAddress, uint register, string value, string commandName, bool isFunction, bool showProgress, string requestId)
		{
			DownloadParameter command = new DownloadParameter();
			string description = commandName;
			command.DeviceAddress = deviceAddress;
			command.ShowProgress = showProgress;
			command.DownloadParameters = GetParameter(deviceAddress, register, value, isFunction, description);
			string serializedHighLevelData = Serializer.Serialize(command);
			string highLevelCommandDocument = CreateTransactionRequestDocument(serializedHighLevelData);

			Job newJob = new Job(Job.JobType.HighLevelCommand, highLevelCommandDocument, null, description, showProgress, requestId);
			if (downloadCommandDelegate != null)
			{
				CommandFinishedInvoker<DownloadParameter> invoker = new CommandFinishedInvoker<DownloadParameter>(downloadCommandDelegate);
				newJob.AddCommandFinishedCallback(invoker);
			}
			mRequests.Add(newJob);

			StartIO(false, false); //don´t show progressbar or other gui
		}

		/// <summary>
		/// Executes a high level command and updates dataset.
		/// Useful for commands for only ONE register AND THE SAME DEVICE (com equivalent)!
		/// </summary>
		public void ExecuteHighLevelCommand<TCommand>(
			TCommand highLevelCommand,
			ParameterDataSet dataSet,
			string description,
			Action<TCommand> commandFinishedDelegate = null)
			where TCommand : Command
		{
			// A null command fails before anything is queued. The single delegate is wrapped in a
			// list even when null, and CreateHighLevelJob skips null entries. The StartIO result
			// is discarded here, unlike the overload that returns bool.
			if (highLevelCommand == null)
			{
				throw new Exception("Command couldn't be executed. HighLevel command musn't be null.");
			}
			Job newJob = CreateHighLevelJob<TCommand>(highLevelCommand, dataSet, description, new List<Action<TCommand>>() {commandFinishedDelegate});
			mRequests.Add(newJob);

			StartIO(false, false);
		}

		/// <summary>
		/// Executes a high level command and updates dataset.
		/// Useful for commands for only ONE register AND THE SAME DEVICE (com equivalent)!
		/// </summary>
		/// <param name="dataSet">No Dataset needs to be set for High Level Commands which are based only on the device description.
		/// Set this if you need dataset intern values e.g. for upload of custom parameters (parameters which aren´t part of device description.</param>
		/// <param name="description">Enter a description for this command for debugging.</param>
		/// <param name="commandFinishedDelegates">
		/// Add a delegate here if you wnat to get implicated about the reply of the device. 
		/// This can be achieved by defining a local method in the class from which you execute the method ExecuteHighLevelCommand().
		/// Then you get the high level reply of the device das param in your local method defining the delegate method 
		/// e.g. see here:
		/// Action<Command> handlerDelegate = delegate(Command highLevelCommand)
		/// {  handling of the param high level command... };
		/// SetRS485Mode(handlerDelegate);</param>
		public bool ExecuteHighLevelCommand<TCommand>(
			TCommand highLevelCommand,
			ParameterDataSet dataSet,
			string description,
			List<Action<Command>> commandFinishedDelegates = null)
			where TCommand : Command
		{
			// Callbacks are typed as Action<Command>, so the job is built for Command. This
			// overload returns the result of StartIO.
			if (highLevelCommand == null)
			{
				throw new Exception("Command couldn't be executed. HighLevel command musn't be null.");
			}
			Job newJob = CreateHighLevelJob<Command>(highLevelCommand, dataSet, description, commandFinishedDelegates);
			mRequests.Add(newJob);

			return StartIO(false, false);
		}

		/// <summary>
		/// Each job gets a fresh Guid as its request id and no progress bar. The dataset may be
		/// null. Null delegates, and a null or empty delegate list, simply add no callbacks.
		/// </summary>
		private Job CreateHighLevelJob<TCommand>(TCommand highLevelCommand,
			ParameterDataSet dataSet,
			string description,
			List<Action<TCommand>> commandFinishedDelegates)
			where TCommand : Command
		{
			string serializedHighLevelData = Serializer.Serialize(highLevelCommand);
			string highLevelCommandDocument = CreateTransactionRequestDocument(serializedHighLevelData);
			Job newJob = new Job(Job.JobType.HighLevelCommand, highLevelCommandDocument, null, description, false, Guid.NewGuid().ToString());
			newJob.DataSet = dataSet;
			if (commandFinishedDelegates != null && commandFinishedDelegates.Count > 0) 
			{
				foreach (Action<TCommand> commandFinishedDelegate in commandFinishedDelegates)
				{
					if (commandFinishedDelegate != null)
					{
						CommandFinishedInvoker<TCommand> invoker = new CommandFinishedInvoker<TCommand>(commandFinishedDelegate);
						newJob.AddCommandFinishedCallback(invoker);
					}
				}
			}
			return newJob;
		}

		/// <summary>
		/// Useful for commands which update MORE THAN ONE register (on the same device) or cross device commands!
		/// Each command needs to have its own deviceaddress!!
		/// Commands don´t need to have the same device address, because each command is handled on its own.
		/// </summary>
		/// <param name="highLevelCommands">note: each command needs to have its own deviceaddress!! 
		/// Commands don´t need to have the same device address, because each command is handled on its own.</param>
		/// <param name="description">Enter a description for these commands for debugging.</param>
		/// <param name="commandFinishedDelegates">
		/// Add a delegate here if you wnat to get implicated about the reply of the device. 
		/// This can be achieved by defining a local method in the class from which you execute the method ExecuteHighLevelCommand().
		/// Then you get the high level reply of the device das param in your local method defining the delegate method 
		/// e.g. see here:
		/// Action<Command> handlerDelegate = delegate(Command highLevelCommand)
		/// {  handling of the param high level command... };
		/// SetRS485Mode(handlerDelegate);</param>
		public void ExecuteHighLevelCommands(List<Command> highLevelCommands,
			ParameterDataSet dataSet,
			string description, 
			List<Action<Command>> commandFinishedDelegates = null)
		{
			// Every command becomes its own job with its own request id. All jobs share the
			// dataset, the description and the same delegate list, so each delegate is registered
			// on every job. IO starts once, after the whole list is queued.
			if (highLevelCommands == null || highLevelCommands.Count == 0)
			{
				throw new Exception("Commands couldn't be executed. List of commands is empty or null.");
			}
			for (int i = 0; i < highLevelCommands.Count; ++i)
			{
				Command highLevelCommand = highLevelCommands[i];
				mRequests.Add(CreateHighLevelJob<Command>(highLevelCommand, dataSet, description, commandFinishedDelegates));
			}

			StartIO(false, false);
		}

		public void ExecuteHighLevelCommands(List<Command> highLevelCommands,
			ParameterDataSet dataSet,
			string description, 
			Action<Command> commandFinishedDelegate = null)
		{
			// Wraps the single delegate in a list; a null delegate yields a list holding only
			// null, which adds no callbacks.
			ExecuteHighLevelCommands(highLevelCommands, dataSet, description, new List<Action<Command>>() { commandFinishedDelegate });
		}
		#endregion //public interface methods

		#endregion commands wich aren´t from the device description

		#region IOnlineManager

		/// <summary>
		/// Reports only whether the base upload produced a job.
		/// </summary>
		bool IOnlineManager.Upload(string invokeId, ArrayList parameterList, ParameterDataSet dataSet, bool showprogress, bool isCyclicalUpload)
		{
			var newJob = base.Upload(invokeId, parameterList, dataSet, showprogress, isCyclicalUpload); 
			return newJob != null;
		}
		/// <summary>
		/// Forwards to the bool-returning generic overload, with Command as the type.
		/// </summary>
		bool IOnlineManager.ExecuteHighLevelCommand(Command highLevelCommand, ParameterDataSet dataSet, string description, List<Action<Command>> commandFinishedDelegates)
		{
			return ExecuteHighLevelCommand<Command>(highLevelCommand, dataSet, description, commandFinishedDelegates);
		}
		/// <summary>
		/// Explicit implementation that forwards subscriptions to the inherited
		/// UpDownloadFinishedEvent, so handlers added through the interface and through the class
		/// end up on the same event.
		/// </summary>
		event UpDownloadFinishedDelegate IOnlineManager.UpDownloadFinishedEvent
		{
			add
			{
				UpDownloadFinishedEvent += value;
			}
			remove
			{
				UpDownloadFinishedEvent -= value;
			}
		}
		#endregion
	}
}
