/*
 * Builds multi-stage function commands for a device and sends them through the online manager, and
 * uploads the input or output parameters of a single function stage. ExecuteFunction runs stage 1
 * through ExecuteFunctionStage. If the stage's input parameters have write dependencies,
 * ExecuteFunctionStage first has those dependencies uploaded and resumes in a continuation.
 * Otherwise it goes straight to ExecuteFunctionStageInternal, which assembles the Function command
 * and queues its own callback ahead of the caller's callbacks. UploadInParameters and
 * UploadOutParameters follow the same upload-then-continue pattern, driven by visibility
 * dependencies. Static helpers show wait dialogs and start a cyclic upload across all devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.Common.ExtensionMethods;
using Ixmetia.ProtocolContract;
using Function = Ixmetia.ProtocolContract.Function;
using String = System.String;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Localization;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.Engine;


namespace DRASATOR.BusinessModel
{
    /// <summary>
    /// Holds no state besides the four collaborators injected at construction, so every operation
    /// reads its stage layout and device data from the descriptors and data sets passed in.
    /// </summary>
    public class FunctionExecuter : RemotingObject, IFunctionExecuter
    {
        /// <summary>
        /// Stage number that ExecuteFunction passes for functions treated as having a single stage;
        /// stage lookup compares it against FunctionStageDescriptor.StageNumber, so such a function
        /// must declare a stage numbered 1.
        /// </summary>
        public const int StageNumberForFunctionWithOneStage = 1;

        private readonly IOnlineManager mOnlineManager;
        private readonly IHighLevelCommandFactory mHighLevelCommandFactory;
        private readonly IParameterManager mParameterManager;
        private readonly IKernel mKernel;

        /// <summary>
        /// Rejects any null collaborator up front, so later members can dereference the fields
        /// without checks.
        /// </summary>
        public FunctionExecuter(IOnlineManager onlineManager, IHighLevelCommandFactory highLevelCommandFactory, IParameterManager parameterManager, IKernel kernel)
        {
            if (onlineManager == null)
            {
                throw new ArgumentNullException("onlineManager");
            }

            if (highLevelCommandFactory == null)
            {
                throw new ArgumentNullException("highLevelCommandFactory");
            }

            if (parameterManager == null)
            {
                throw new ArgumentNullException("parameterManager");
            }

            if (kernel == null)
            {
                throw new ArgumentNullException("kernel");
            }

            mOnlineManager = onlineManager;
            mHighLevelCommandFactory = highLevelCommandFactory;
            mParameterManager = parameterManager;
            mKernel = kernel;
        }

        /// <summary>
        /// Turns each writable data object into a protocol Parameter addressed by the device
        /// address and the descriptor's InternalId, and fills its Value from
        /// OnlineManager.GetDeviceValueForDownload. Non-writable descriptors are skipped silently,
        /// so the result can be shorter than the input or empty.
        /// </summary>
        private static List<Ixmetia.ProtocolContract.Parameter> CreateHighLevelParameters(IParameterManager parameterManager, IHighLevelCommandFactory highLevelCommandFactory, IEnumerable<DataObjectDescriptor> downloadDataObjects, IParameterDataSet parameterDataSet)
        {
            var highLevelParameters = new List<Ixmetia.ProtocolContract.Parameter>();
            foreach (DataObjectDescriptor downloadDataObject in downloadDataObjects.Where(x => x.Writable))
            {
                Ixmetia.ProtocolContract.Parameter highLevelParameter = highLevelCommandFactory.CreateHighLevelParameter(parameterDataSet.DeviceInstance.DeviceAddress, downloadDataObject.InternalId);
                highLevelParameter.Value = OnlineManager.GetDeviceValueForDownload(parameterManager, parameterDataSet, downloadDataObject);

                highLevelParameters.Add(highLevelParameter);
            }

            return highLevelParameters;
        }

        /// <summary>
        /// Builds one Function command for the given stage and hands it to the online manager,
        /// returning the manager's result. The download descriptors are expected to exclude the
        /// function's own data object, which becomes Func instead.
        /// </summary>
        private bool ExecuteFunctionStageInternal(IEnumerable<DataObjectDescriptor> downloadDataObjectDescriptors, FunctionParameterDescriptor functionParameterDescriptor, int currentStageNumber, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            if (functionParameterDescriptor == null)
            {
                throw new ArgumentNullException("functionParameterDescriptor");
            }

            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            }

            // Flattens nested sub-stages depth-wise into one list, so stage numbers are looked up
            // across all levels and the stage total counts sub-stages too.
            List<FunctionStageDescriptor> functionStageDescriptors = functionParameterDescriptor.FunctionStages.Flatten(x => x.SubFunctionStages).ToList();

            // Only the first stage with a matching number is used; a missing number throws rather
            // than sending a command with no stage.
            FunctionStageDescriptor functionStageDescriptor = functionStageDescriptors.FirstOrDefault(funcStage => funcStage.StageNumber == currentStageNumber);
            if (functionStageDescriptor == null)
            {
                throw new InvalidOperationException(String.Format("Can't find stage with stage number '{0}'.", currentStageNumber));
            }

            // Reuses the caller's sequence when it is already a list and materializes it only
            // otherwise, so a lazy query is enumerated once.
            IList<DataObjectDescriptor> uploadDataObjects = downloadDataObjectDescriptors as IList<DataObjectDescriptor>;
            if (!(downloadDataObjectDescriptors is IList<DataObjectDescriptor>))
            {
                uploadDataObjects = downloadDataObjectDescriptors.ToList();
            }

            Ixmetia.ProtocolContract.Parameter parameter = mHighLevelCommandFactory.CreateHighLevelParameter(parameterDataSet.DeviceInstance.DeviceAddress, functionParameterDescriptor.DataObject.InternalId);
            Function function = mHighLevelCommandFactory.CreateHighLevelCommand<Function>(parameterDataSet.DeviceInstance.DeviceAddress, IORequest.ToDevice);

            // Only up/downloadable descriptors go on from here; the same filtered list feeds the
            // in-parameters and the reload and reset checks below.
            List<DataObjectDescriptor> downloadableDataObjectDescriptors = ParameterManager.GetUpDownloadableDataObjects(uploadDataObjects).ToList();

            function.Func = parameter;
            // In-parameters carry current values from the data set for the writable downloadable
            // objects.
            function.InParameters = CreateHighLevelParameters(mParameterManager, mHighLevelCommandFactory, downloadableDataObjectDescriptors, parameterDataSet);
            // Out-parameters come from the stage's OutParameter descriptors, reduced to
            // up/downloadable ones and mapped to data objects, then passed through the same
            // writable filter and value fill as the in-parameters.
            function.OutParameters = CreateHighLevelParameters(mParameterManager, mHighLevelCommandFactory, mParameterManager.GetDataObjects(ParameterManager.GetUpDownloadableParameters(functionStageDescriptor.OutParameter)), parameterDataSet);
            function.CurrentStage = currentStageNumber;
            // Total counts flattened stages, e.g. two top-level stages where the second has two
            // sub-stages gives 4, not 2.
            function.TotalNumberOfStages = functionStageDescriptors.Count;
            function.IsFunctionStageExecutionEnabled = true;

            var readableParameterDescriptors = mParameterManager.GetParameterDescriptors(downloadableDataObjectDescriptors).ToList();
            // The whole command is marked to reload all parameters when either the stage itself or
            // any parameter behind the downloaded objects requires reloading after a change.
            if (functionStageDescriptor.ReloadAfterChange || readableParameterDescriptors.Any(x => x.ReloadAfterChange))
            {
                mOnlineManager.SetAllParameterDescriptorsAsUploadParameters(function);                
            }

            // A reset wait is requested if the stage, any of those parameters, or any downloaded
            // object needing a reboot asks for it; the wait length comes from the kernel's
            // ParameterSettings.ResetAfterChangeVal.
            if (functionStageDescriptor.ResetAfterChange || readableParameterDescriptors.Any(x => x.ResetAfterChange) || downloadableDataObjectDescriptors.Any(x => x.RebootRequiredAfterChange))
            {
                function.DoWaitAfterReset = true;
                function.WaitAfterReset = mKernel.ParameterSettings.ResetAfterChangeVal;
            }

            // The internal callback is placed first in the list, ahead of the caller's callbacks,
            // which are appended in their given order.
            List<Action<Command, IParameterDataSet>> finishedCallbacksList = new List<Action<Command, IParameterDataSet>>
            {
                ExecuteFunctionStageFinishedCallback
            };

            if (finishedCallbacks != null)
            {
                finishedCallbacksList.AddRange(finishedCallbacks);
            }

            return mOnlineManager.ExecuteHighLevelCommand(function, parameterDataSet, progressDisplay, finishedCallbacksList);
        }

        /// <summary>
        /// After the command finishes, pushes the function's in-parameter values into the parent
        /// global data set. The cast assumes the finished command is the Function built above.
        /// </summary>
        private void ExecuteFunctionStageFinishedCallback(Command command, IParameterDataSet parameterDataSet)
        {
            Function function = (Function)command;
            OnlineManager.UpdateParentDataSet(mKernel, mParameterManager, function, parameterDataSet.GlobalParameterDataSet, function.InParameters);
        }

        /// <summary>
        /// Chooses between two error reports for objects that stayed disabled after dependency
        /// upload.
        /// </summary>
        private void ShowFunctionExecutionNotAllowedErrorMessage(IList<DeviceDataObject> disabledDownloadDeviceDataObjects)
        {
            // When the function's own data object is among them, only the localized
            // function-not-allowed text is raised through the kernel, and the method returns
            // before the generic dependency message.
            if (disabledDownloadDeviceDataObjects.Any(x => x.DataObjectDescriptor is FunctionDataObjectDescriptor)) // Function can only be executed alone (not with other DataObjects), so if it is not alowed the user has to be informed about this
            {
                string text = mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_FUNCTION_EXECUTION_NOT_ALLOWED_ANYMORE");
                mKernel.OnError(text);
                return;
            }

            // Otherwise the online manager reports the download dependencies that blocked the
            // other objects.
            mOnlineManager.ShowDownloadDependenciesErrorMessage(disabledDownloadDeviceDataObjects);
        }

        /// <summary>
        /// Info nodes are removed before mapping parameters to data objects.
        /// </summary>
        private bool UploadParameters(IEnumerable<ParameterDescriptor> parameters, UploadType uploadType, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            List<DataObjectDescriptor> dataObjects = mParameterManager.GetDataObjects(ParameterManager.GetParametersWithoutInfoNodes(parameters)).ToList();
            // The short-circuit means an empty result returns false without calling Upload, so the
            // finished callbacks are not run in that case.
            return dataObjects.Any() && mOnlineManager.Upload(dataObjects, parameterDataSet, progressDisplay, uploadType, finishedCallbacks);
        }

        /// <summary>
        /// Same as UploadParameters but starts from data objects; an empty filtered list likewise
        /// returns false with no upload and no callbacks.
        /// </summary>
        private bool UploadDataObjects(IEnumerable<DataObjectDescriptor> uploadDataObjects, UploadType uploadType, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            List<DataObjectDescriptor> uploadableDataObjects = ParameterManager.GetDataObjectsWithoutInfoNodes(uploadDataObjects).ToList();
            return uploadableDataObjects.Any() && mOnlineManager.Upload(uploadableDataObjects, parameterDataSet, progressDisplay, uploadType, finishedCallbacks);
        }

        /// <summary>
        /// Shows the wait-before-upload dialog for waitBeforeReloadData seconds, then starts a
        /// cyclic upload of all devices with progress shown.
        /// </summary>
        public static bool StartDelayedUpload(IGlobalParameterDataSet globalParameterDataSet, DeviceInstance deviceInstance, IOnlineManager onlineManager, IKernel kernel, int waitBeforeReloadData, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            ShowWaitFormBeforeUpload(kernel.Localization, kernel.LanguageId, waitBeforeReloadData);

            List<Action<Command, IGlobalParameterDataSet>> transformedFinishedCallbacks = null;
            // Callbacks are converted to the global-data-set form only when supplied, using the
            // device's own data set; with none, null is passed on.
            if (finishedCallbacks != null)
            {
                IParameterDataSet parameterDataSet = globalParameterDataSet.GetDeviceDataSet(deviceInstance);
                transformedFinishedCallbacks = OnlineManager.TransformFinishedCallbacks(finishedCallbacks, parameterDataSet).ToList();
            }

            return onlineManager.UploadAllFromAllDevices(globalParameterDataSet, ProgressDisplay.WithProgress, UploadType.Cyclic, transformedFinishedCallbacks, "");
        }

        /// <summary>
        /// Converts whole seconds to a TimeSpan for the dialog, e.g. 5 becomes 00:00:05.
        /// </summary>
        public static void ShowWaitFormBeforeUpload(ILocalizationManager localization, int languageId, int waitingTimeInSeconds)
        {
            WaitForm.ShowWaitBeforeUploadDialog(localization, languageId, TimeSpan.FromSeconds(waitingTimeInSeconds));
        }

        public static void ShowWaitFormAfterReset(ILocalizationManager localization, int languageId, int waitingTimeInSeconds)
        {
            WaitForm.ShowWaitAfterResetDialog(localization, languageId, TimeSpan.FromSeconds(waitingTimeInSeconds));
        }

        /// <summary>
        /// Equivalent to ExecuteFunctionStage with stage 1.
        /// </summary>
        public bool ExecuteFunction(FunctionParameterDescriptor functionParameterDescriptor, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            return ExecuteFunctionStage(functionParameterDescriptor, StageNumberForFunctionWithOneStage, parameterDataSet, progressDisplay, finishedCallbacks);
        }

        /// <summary>
        /// Entry point for running one stage with its write dependencies resolved first. It returns
        /// the upload result when dependencies exist, otherwise the result of sending the command.
        /// </summary>
        public bool ExecuteFunctionStage(FunctionParameterDescriptor functionParameterDescriptor, int currentStageNumber, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            // Looks the stage up before any device traffic, so an unknown stage number throws
            // without uploading anything.
            FunctionStageDescriptor stage = functionParameterDescriptor.FunctionStages.Flatten(x => x.SubFunctionStages).FirstOrDefault(funcStage => funcStage.StageNumber == currentStageNumber);
            if (stage == null)
            {
                throw new InvalidOperationException(String.Format("Can't find stage with stage number '{0}'.", currentStageNumber));
            }

            // The function descriptor is listed with the stage inputs so its data object travels
            // with the download set and can be recognized again in the continuation.
            List<ParameterDescriptor> visibleParameterDescriptors = new List<ParameterDescriptor> {functionParameterDescriptor};
            visibleParameterDescriptors.AddRange(stage.InParameter);

            // Write dependencies of the stage inputs are the objects to read from the device
            // before the function may run.
            List<DataObjectDescriptor> visibleUploadDataObjects = mParameterManager.StateManagerByDeviceInstance[parameterDataSet.DeviceInstance].WriteDependencyManager.GetDataObjectsReferencedByDependencies(stage.InParameter).ToList();
            List<DataObjectDescriptor> visibleDownloadDataObjects = mParameterManager.GetDataObjects(visibleParameterDescriptors).ToList();

            // Materialized because it is tested with Any and then passed on; the download objects
            // stay a lazy sequence.
            List<DeviceDataObject> writableUploadDataObjects = OnlineManager.CreateDeviceDataObjects(visibleUploadDataObjects, parameterDataSet.DeviceInstance).ToList();
            IEnumerable<DeviceDataObject> visibleDownloadDeviceDataObjects = OnlineManager.CreateDeviceDataObjects(visibleDownloadDataObjects, parameterDataSet.DeviceInstance);

            
            // Returns from this branch, so the direct call at the end only runs when no
            // write-dependency objects exist.
            if (writableUploadDataObjects.Any()) // Some Up-Dependencies need to be uploaded before function can be executed
            {
                // Prefers the parent global data set when one exists, falling back to the device's
                // own global set.
                IGlobalParameterDataSet globalDataSet = parameterDataSet.GlobalParameterDataSet.Parent ?? parameterDataSet.GlobalParameterDataSet;
                IEnumerable<Action<Command, IGlobalParameterDataSet>> globalCallbacks = OnlineManager.TransformFinishedCallbacks(finishedCallbacks, parameterDataSet);
                // The continuation receives the download objects still enabled after the
                // dependency upload; objects left disabled are reported through
                // ShowFunctionExecutionNotAllowedErrorMessage.
                return mOnlineManager.UploadDependenciesForDownload(writableUploadDataObjects, visibleDownloadDeviceDataObjects, globalDataSet, progressDisplay, ShowFunctionExecutionNotAllowedErrorMessage, globalCallbacks, delegate(IList<DeviceDataObject> enabledDownloadDeviceDataObjects, Command command, IGlobalParameterDataSet dataSet, ProgressDisplay progDisplay, IEnumerable<Action<Command, IGlobalParameterDataSet>> callbacks)
                                                                                                       {
                                                                                                           // check if function is enabled after uploading Up-Dependencies
                                                                                                           DeviceDataObject functionDataObject = enabledDownloadDeviceDataObjects.FirstOrDefault(x => x.DataObjectDescriptor == functionParameterDescriptor.DataObject);
                                                                                                           // A missing function object means the function is no
                                                                                                           // longer enabled, so no command is sent.
                                                                                                           if (functionDataObject != null)
                                                                                                           {
                                                                                                               // Removed so the function object is not also sent as
                                                                                                               // an in-parameter, mirroring the filter used on the
                                                                                                               // direct path.
                                                                                                               enabledDownloadDeviceDataObjects.Remove(functionDataObject);

                                                                                                               IEnumerable<DataObjectDescriptor> dataObjects = enabledDownloadDeviceDataObjects.Select(x => x.DataObjectDescriptor);
                                                                                                               IEnumerable<Action<Command, IParameterDataSet>> transformedCallbacks = OnlineManager.TransformFinishedCallbacks(callbacks, dataSet);
                                                                                                               // Callbacks are converted back to the per-device
                                                                                                               // form for the internal call. This call runs inside
                                                                                                               // the continuation, so its result does not become
                                                                                                               // this method's return value.
                                                                                                               ExecuteFunctionStageInternal(dataObjects, functionParameterDescriptor, currentStageNumber, parameterDataSet, progDisplay, transformedCallbacks);
                                                                                                           }
                                                                                                           else
                                                                                                           {
                                                                                                               // Even when the function is not run, the caller's
                                                                                                               // callbacks still fire with the dependency upload
                                                                                                               // command.
                                                                                                               OnlineManager.InvokeFinishedCallbacks(callbacks, command, parameterDataSet.GlobalParameterDataSet);
                                                                                                           }
                                                                                                       });
            }

            // No dependencies to fetch: the function's own data object is excluded, and a list is
            // passed so it is not copied again inside.
            return ExecuteFunctionStageInternal(visibleDownloadDataObjects.Where(x => x != functionParameterDescriptor.DataObject).ToList(), functionParameterDescriptor, currentStageNumber, parameterDataSet, progressDisplay, finishedCallbacks);
        }

        /// <summary>
        /// Sends the stage directly with caller-chosen download objects. The function's own data
        /// object is not filtered out here, so the caller must leave it out.
        /// </summary>
        public bool ExecuteFunctionStageWithoutUploadingDependencies(IEnumerable<DataObjectDescriptor> downloadDataObjects, FunctionParameterDescriptor functionParameterDescriptor, int currentStageNumber, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            return ExecuteFunctionStageInternal(downloadDataObjects, functionParameterDescriptor, currentStageNumber, parameterDataSet, progressDisplay, finishedCallbacks);
        }

        /// <summary>
        /// Reads the stage inputs from the device, first resolving their visibility dependencies
        /// when there are any. Returns the online manager's result, or false when nothing is left
        /// to upload.
        /// </summary>
        public bool UploadInParameters(FunctionStageDescriptor functionStage, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            if (functionStage == null)
            {
                throw new ArgumentNullException("functionStage");
            }

            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            }

            // Visibility dependencies, not write dependencies, decide which objects must be
            // fetched first.
            List<DataObjectDescriptor> visibleUploadDataObjects = mParameterManager.StateManagerByDeviceInstance[parameterDataSet.DeviceInstance].VisibilityManager.GetDataObjectsReferencedByDependencies(functionStage.InParameter).ToList();
            if (visibleUploadDataObjects.Any())
            {
                List<DataObjectDescriptor> visibleDownloadDataObjects = mParameterManager.GetDataObjects(ParameterManager.GetParametersWithoutInfoNodes(functionStage.InParameter)).ToList();
                // With both dependencies and input data objects, the dependencies are uploaded and
                // the continuation uploads the objects handed back as InputParameters.
                if (visibleDownloadDataObjects.Any())
                {
                    return mOnlineManager.UploadDependenciesForUpload(visibleUploadDataObjects, visibleDownloadDataObjects, parameterDataSet, progressDisplay, finishedCallbacks,
                                                                      delegate(IEnumerable<DataObjectDescriptor> visibleUploadDataObjectDescriptors, Command command, IParameterDataSet dataSet, ProgressDisplay progDisplay, IEnumerable<Action<Command, IParameterDataSet>> callbacks)
                                                                      {
                                                                          // The parameters have to be uploaded now
                                                                          List<DataObjectDescriptor> writableDataObjectDescriptors = visibleUploadDataObjectDescriptors.ToList();
                                                                          // If the continuation receives no objects, it still
                                                                          // runs the callbacks so the caller's chain
                                                                          // completes.
                                                                          if (writableDataObjectDescriptors.Any())
                                                                          {
                                                                              UploadDataObjects(writableDataObjectDescriptors, UploadType.InputParameters, dataSet, progDisplay, callbacks);
                                                                          }
                                                                          else
                                                                          {
                                                                              OnlineManager.InvokeFinishedCallbacks(callbacks, command, dataSet);
                                                                          }
                                                                      });
                }

                // Dependencies exist but no non-info-node inputs map to data objects, so only the
                // dependency objects are uploaded, marked as Dependencies.
                return mOnlineManager.Upload(visibleUploadDataObjects, parameterDataSet, progressDisplay, UploadType.Dependencies, finishedCallbacks); // It's only enough if visibilities are updated                
            }

            // No visibility dependencies: the inputs are uploaded directly, which returns false
            // without callbacks when all of them are info nodes.
            return UploadParameters(functionStage.InParameter, UploadType.InputParameters, parameterDataSet, progressDisplay, finishedCallbacks);
        }

        /// <summary>
        /// Mirror of UploadInParameters for the stage outputs, using UploadType.OutputParameters
        /// for the final upload.
        /// </summary>
        public bool UploadOutParameters(FunctionStageDescriptor functionStage, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            if (functionStage == null)
            {
                throw new ArgumentNullException("functionStage");
            }

            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            }

            // Visibility dependencies of the outputs are resolved the same way as for the inputs.
            List<DataObjectDescriptor> visibleUploadDataObjects = mParameterManager.StateManagerByDeviceInstance[parameterDataSet.DeviceInstance].VisibilityManager.GetDataObjectsReferencedByDependencies(functionStage.OutParameter).ToList();
            if (visibleUploadDataObjects.Any())
            {
                List<DataObjectDescriptor> visibleDownloadDataObjects = mParameterManager.GetDataObjects(ParameterManager.GetParametersWithoutInfoNodes(functionStage.OutParameter)).ToList();
                if (visibleDownloadDataObjects.Any())
                {
                    return mOnlineManager.UploadDependenciesForUpload(visibleUploadDataObjects, visibleDownloadDataObjects, parameterDataSet, progressDisplay, finishedCallbacks,
                                                                      delegate(IEnumerable<DataObjectDescriptor> visibleUploadDataObjectDescriptors, Command command, IParameterDataSet dataSet, ProgressDisplay progDisplay, IEnumerable<Action<Command, IParameterDataSet>> callbacks)
                                                                      {
                                                                          // The parameters have to be uploaded now
                                                                          List<DataObjectDescriptor> writableDataObjectDescriptors = visibleUploadDataObjectDescriptors.ToList();
                                                                          // An empty list from the dependency step runs the
                                                                          // callbacks instead of starting another upload.
                                                                          if (writableDataObjectDescriptors.Any())
                                                                          {
                                                                              UploadDataObjects(writableDataObjectDescriptors.ToList(), UploadType.OutputParameters, dataSet, progDisplay, callbacks);
                                                                          }
                                                                          else
                                                                          {
                                                                              OnlineManager.InvokeFinishedCallbacks(callbacks, command, dataSet);
                                                                          }
                                                                      });
                }

                // Outputs reduce to no uploadable data objects, so only the dependency objects are
                // fetched.
                return mOnlineManager.Upload(visibleUploadDataObjects, parameterDataSet, progressDisplay, UploadType.Dependencies, finishedCallbacks); // It's only enough if visibilities are updated
            }

            // Without dependencies the outputs are uploaded directly, with the same
            // false-without-callbacks result when none remain.
            return UploadParameters(functionStage.OutParameter, UploadType.OutputParameters, parameterDataSet, progressDisplay, finishedCallbacks);
        }
    }
}
