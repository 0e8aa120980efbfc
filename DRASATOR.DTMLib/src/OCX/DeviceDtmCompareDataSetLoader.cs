/*
 * Loads a fresh copy of the device's parameter values for comparison and reports the result
 * through the GlobalParameterDataSetLoaded event. LoadDataSet copies the global instance data set,
 * builds an UploadParameter command from the given descriptors, connects the communication DTM and
 * starts the command asynchronously on the active channel. If starting fails, the event is raised
 * at once from LoadDataSet. Otherwise HighLevelCommandFinishedEventhandler writes the uploaded
 * values into the copy and then raises it. After the event, the communication DTM is disconnected
 * again only if it was offline before LoadDataSet connected it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Jigfdt.Fdt100;

using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib.Engine;
using DRASATOR.IDTMLib.DTMExtension;

using Ixmetia.Common.Localization;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.OCX
{
    using Parameter = Ixmetia.ProtocolContract.Parameter;
	/// <summary>
	/// This class offers functionality for loading the current parameter data set from a device dtm.
	/// </summary>
	public class DeviceDtmCompareDataSetLoader
	{
		/// <summary>
		/// Raised once per LoadDataSet call with the copied data set, a success flag and the error
		/// text; the data set is passed along even when loading failed.
		/// </summary>
		public event EventHandler<DataSetLoaderEventArgs> GlobalParameterDataSetLoaded;

		/// <summary>
		/// Taken from the kernel's ParametersNew in the constructor; it supplies the data set that
		/// LoadDataSet copies and is passed to OnlineManager when uploaded values are applied.
		/// </summary>
		private readonly IParameterManager mParameterManager;

		private readonly DTMBO mBo;
		private readonly IExtensionPlugInCallback mExtensionPlugInCallbackCommDtm;

		private readonly IHighLevelCommandFactory mHighLevelCommandFactory;
		private readonly ILocalizationManager mLocalization;

		/// <summary>
		/// Replaced by a new copy on each LoadDataSet call; uploaded values are written into this
		/// copy, and it is what the event hands out.
		/// </summary>
		private IGlobalParameterDataSet mGlobalEditDataSet;
		private UploadParameter mUploadParameterHighLevelCommand;
		/// <summary>
		/// Starts true so that nothing is disconnected until a load has recorded the real state.
		/// </summary>
		private bool mWasCommDtmOnlineBeforeConnect = true;

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="bo">The DTM <see cref="DTMBO"/>.</param>
		public DeviceDtmCompareDataSetLoader(DTMBO bo)
		{
			mBo = bo;
			mParameterManager = ((ParametersNew) mBo.Kernel.Parameters).ParameterManager;
			mHighLevelCommandFactory = bo;
			mLocalization = bo.Kernel.Localization;
			string topologyAddress;
			// The root DTM is only needed to fetch its extension callback; it is released again
			// for the topology address returned with it, while the callback is kept for Connect
			// and Disconnect.
			IDtm rootDtm = mBo.Kernel.TopologyManager.GetRootDtm(out topologyAddress);

			var getExtensionPlugInCallback = ((Kernel) mBo.Kernel).GetExtensionPlugInCallback;
			mExtensionPlugInCallbackCommDtm = getExtensionPlugInCallback.GetExtensionPlugInCallback(rootDtm);
			mBo.Kernel.TopologyManager.ReleaseDtmForSystemTag(topologyAddress);
		}
		

		/// <summary>
		/// This function is used for loading the current parameter data set from a device dtm.
		/// The loading is done asynchronously. 
		/// After finishing the loading of the data set, the <see cref="GlobalParameterDataSetLoaded"/> event is fired.
		/// </summary>
		/// <param name="dataObjectsToUpload">The <see cref="DataObjectDescriptor"/>s to upload of the original parameter data set. </param>
		public void LoadDataSet(IEnumerable<DataObjectDescriptor> dataObjectsToUpload)
		{
			mGlobalEditDataSet = mParameterManager.GlobalInstanceDataSet.GetCopy(false);

			mUploadParameterHighLevelCommand = CreateUploadParameterHighLevelCommand(dataObjectsToUpload);

			// Must be read before Connect; read afterwards it would report the connected state and
			// the later disconnect would be skipped.
			mWasCommDtmOnlineBeforeConnect = IsCommDtmConnected();

			mExtensionPlugInCallbackCommDtm.Connect();
			string error;
			bool succeeded = ExecuteUploadCommand(out error);

			// On success nothing more happens here; the result arrives later through
			// HighLevelCommandFinishedEventhandler.
			if (!succeeded)
			{
				FinishDataSetLoading(succeeded, error);
			}
			
		}

		private UploadParameter CreateUploadParameterHighLevelCommand(IEnumerable<DataObjectDescriptor> dataObjectsToUpload)
		{
			var comparerUploadParameterHighLevelCommand =
				mHighLevelCommandFactory.CreateHighLevelCommand<UploadParameter>(0, default(IORequest));
			comparerUploadParameterHighLevelCommand.ShowProgress = true;
			comparerUploadParameterHighLevelCommand.ShowProgressWindow = true;
			// One upload parameter is created from each descriptor's InternalId; an empty input
			// gives an empty list, which ExecuteUploadCommand rejects.
			List<Parameter> uploadParameters =
				mHighLevelCommandFactory.CreateHighLevelParameters(0,
					dataObjectsToUpload.Select(x => x.InternalId).ToArray());
			comparerUploadParameterHighLevelCommand.UploadParameters.AddRange(uploadParameters);
			return comparerUploadParameterHighLevelCommand;
		}

		private bool IsCommDtmConnected()
		{
			var extensionPlugInCallback6 = mExtensionPlugInCallbackCommDtm as IExtensionPlugInCallback6;

			// A callback without IExtensionPlugInCallback6 cannot report its state and counts as
			// online, so no disconnect follows for it.
			return extensionPlugInCallback6 == null || extensionPlugInCallback6.IsDtmOnline;
		}

		private bool ExecuteUploadCommand(out string error)
		{
			var succeeded = false;
			error = "";
			// Returns false with an error text in three cases: no active channel (localized text),
			// a channel that cannot execute commands (generic text plus log entry), or no
			// parameters to upload.
			var channelOfDevice = ((TopologyManager) mBo.Kernel.TopologyManager).GetActiveChannelOfCommDtm();
			if (channelOfDevice != null)
			{
				var highLevelCommandExecuter = channelOfDevice as IHighLevelCommandExecuter2;
				if (highLevelCommandExecuter != null)
				{
					if (mUploadParameterHighLevelCommand.UploadParameters.Count > 0)
					{
						// Removing before adding keeps exactly one subscription even if an earlier
						// upload never finished; the handler also removes itself when it runs.
						highLevelCommandExecuter.CommandFinished -=
							HighLevelCommandFinishedEventhandler;
						highLevelCommandExecuter.CommandFinished +=
							HighLevelCommandFinishedEventhandler;

						// Only reports whether the command was started; completion comes through
						// CommandFinished.
						succeeded = highLevelCommandExecuter.ExecuteAsynchron(mUploadParameterHighLevelCommand);
					}
					else
					{
						error = "No parameters for comparison found.";
					}
				}
				else
				{
					error = "Unexpected error.";
					mBo.Kernel.ErrorLogger.Error("HighLevelExecuter not available.");
				}
			}
			else
			{
				error = mLocalization.GetResString(
					Config.DefaultResource + "ERR_TEXT_PARAMETER_COMPARISON_NO_UPLOAD_POSSIBLE");
				mBo.Kernel.ErrorLogger.Error("Couldn't identify active channel");
			}
			return succeeded;
		}

		private void HighLevelCommandFinishedEventhandler(object sender, HighLevelCommandExecuterEventArgs e)
		{
			((IHighLevelCommandExecuter2) sender).CommandFinished -=
				HighLevelCommandFinishedEventhandler;

			// Success depends only on e.Error; when it is empty but the result is not an
			// UploadParameter, the copy is handed on without uploaded values.
			var uploadParameter = e.HighLevelCommandResult as UploadParameter;

			if (string.IsNullOrEmpty(e.Error) && uploadParameter != null)
			{
				OnlineManager.HandleUpDownloadErrorMessages(mBo.Kernel, uploadParameter, true);
				OnlineManager.UpdateDataSetWithUploadedParameters(
					mBo.Kernel, mParameterManager, uploadParameter, mGlobalEditDataSet);
			}

			FinishDataSetLoading(string.IsNullOrEmpty(e.Error), e.Error);			
		}

		private void FinishDataSetLoading(bool succeeded, string error)
		{
			OnGlobalParameterDataSetLoaded(mGlobalEditDataSet, succeeded, error);
			if (!mWasCommDtmOnlineBeforeConnect)
			{
				// Queued on the thread pool after the event listeners have run, so the calling
				// thread does not wait for the disconnect.
				ThreadPool.QueueUserWorkItem(DisconnectEventHandler);
			}
		}

		private void DisconnectEventHandler(object state)
		{
			if (mExtensionPlugInCallbackCommDtm != null)
			{
				mExtensionPlugInCallbackCommDtm.Disconnect();
			}
		}

		private void OnGlobalParameterDataSetLoaded(IGlobalParameterDataSet globalParameterDataSet, bool succeeded,
			string error)
		{
			// Without subscribers the result is dropped.
			if (GlobalParameterDataSetLoaded != null)
			{
				GlobalParameterDataSetLoaded(this, new DataSetLoaderEventArgs(globalParameterDataSet, succeeded, error));
			}
		}
	}

	/// <summary>
	///  This class provides the event arguments for the <see cref="DeviceDtmCompareDataSetLoader.GlobalParameterDataSetLoaded"/> event.
	/// </summary>
	public class DataSetLoaderEventArgs : EventArgs
	{
		public IGlobalParameterDataSet GlobalParameterDataSet { get; private set; }
		public bool Succeeded { get; private set; }

		public string Error { get; private set; }

		public DataSetLoaderEventArgs(IGlobalParameterDataSet globalParameterDataSet, bool succeeded, string error)
		{
			GlobalParameterDataSet = globalParameterDataSet;
			Succeeded = succeeded;
			Error = error;
		}
	}
}
