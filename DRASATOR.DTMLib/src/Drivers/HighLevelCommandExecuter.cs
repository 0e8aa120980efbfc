/*
 * Runs one high-level command against a device through a derived class, and supplies shared
 * helpers for per-parameter transfer, error building and progress reporting. Execute hands the
 * command to ExecuteInternal. Derived classes then typically call UploadParameters or
 * DownloadParameters, which sort the list by device address, call the per-parameter virtual for
 * each entry, report progress and pass each response code to the IOResponseManager. An
 * IOResponseException raised in that loop ends it and becomes a localized error on the command.
 * Progress goes to a progress bar taken from the kernel's channel 0 and, when the command asks for
 * it, to a plug-in progress window whose opening is awaited through an AutoResetEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.IDTMLib.DTMExtension;
using DRASATOR.IDTMLib.ProgressBar;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Drivers
{
    using Parameter = Ixmetia.ProtocolContract.Parameter;
    public abstract class HighLevelCommandExecuter
    {
        /// <summary>
        /// Set by OnProgressWindowShownEvent and waited on in OpenProgressWindow. Because it
        /// auto-resets, each Set releases one wait, and a Set that comes before the wait leaves it
        /// signalled so the wait returns at once.
        /// </summary>
        private readonly AutoResetEvent mAutoResetEvent = new AutoResetEvent(false);

        protected Engine.Kernel mKernel;
        protected IOResponseManager mIOResponseManager;
        /// <summary>
        /// Stays null when channel 0 is not an IProgressBar, and PerformProgressBarValue then does
        /// nothing.
        /// </summary>
        IProgressBar mProgressBar;
        /// <summary>
        /// A null callback disables every progress-window call. A non-null object that does not
        /// implement IExtensionPlugInCallback3 makes the direct cast in the constructor throw
        /// InvalidCastException.
        /// </summary>
        IExtensionPlugInCallback3 mPlugInCallback;

        protected abstract void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings);

        protected HighLevelCommandExecuter(Engine.Kernel kernel)
        {
            // mKernel must be assigned first because both initializers below read it.
            this.mKernel = kernel;
            this.mIOResponseManager = new IOResponseManager();
            if (mProgressBar == null)
            {
                mProgressBar = InitProgressBar();
            }
            if (mPlugInCallback == null)
            {
                mPlugInCallback = (IExtensionPlugInCallback3)mKernel.ExtensionPlugInCallback;
            }
        }

        public void Execute(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            ExecuteInternal(highLevelCommand, protocolSettings);
        }

        /// <summary>
        /// Formats "BusId '&lt;address&gt;', &lt;name&gt; (&lt;id in lowercase hex&gt;):
        /// &lt;error&gt;". For example, address 3, name Speed, id 255 and error Timeout give "BusId
        /// '3', Speed (ff): Timeout".
        /// </summary>
        protected Error CreateErrorParameter(string responseFrameError, Parameter highLevelParameter)
        {
            Error lowLevelError = new Error();
            var sb = new System.Text.StringBuilder();
            sb.AppendFormat("BusId '{0}', ", highLevelParameter.DeviceAddress);

            sb.Append(highLevelParameter.Name);
            sb.Append(" (" + highLevelParameter.InternalId.ToString("x") + "): ");
            sb.Append(responseFrameError);
            lowLevelError.ErrorMessage = sb.ToString();
            return lowLevelError;
        }

        protected Error CreateError(string errorMessage)
        {
            return new Error { ErrorMessage = errorMessage };
        }


        IProgressBar InitProgressBar()
        {
            return mKernel.Channels.Get(0) as IProgressBar;
        }

        /// <summary>
        /// value and max are passed through unscaled. Without a progress bar the call is silently
        /// skipped.
        /// </summary>
        protected void PerformProgressBarValue(int value, int max, string description)
        {
            if (mProgressBar != null)
            {
                mProgressBar.RaisePerformProgressValueEvent(new ProgressBarEventArgs(value, max, description));
            }
        }

        /// <summary>
        /// When progressAction is given, the caller handles progress from the request count, and no
        /// bar or window is opened or closed here.
        /// </summary>
        protected void UploadParameters(Command highLevelCommand, List<Parameter> parameters, ProtocolSettings protocolSettings, Action<int> progressAction = null)
        {
            TransferParameters(highLevelCommand, parameters, protocolSettings, TransferAction.Upload, progressAction);
        }

        protected void DownloadParameters(Command highLevelCommand, List<Parameter> parameters, ProtocolSettings protocolSettings, Action<int> progressAction = null)
        {
            TransferParameters(highLevelCommand, parameters, protocolSettings, TransferAction.Download, progressAction);
            // Runs even when the transfer stopped early through an IOResponseException, because
            // that exception is caught inside TransferParameters. Any other exception skips this
            // hook.
            OnAfterDownloadParameters(highLevelCommand, protocolSettings);
        }

        protected virtual void OnAfterDownloadParameters(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
        }

        void TransferParameters(Command highLevelCommand, List<Parameter> parameters, ProtocolSettings protocolSettings, TransferAction transferAction, Action<int> progressAction = null)
        {
            // Sorts the caller's list in place, so the caller sees the new order afterwards.
            // List.Sort is unstable, so parameters with equal addresses may swap order.
            SortParameters(parameters);
            int progressMax = 0;
            if (progressAction == null)
            {
                // progressMax stays 0 when a callback is supplied, since only the built-in
                // progress uses it.
                progressMax = StartProgress(highLevelCommand, parameters.Count, transferAction);
            }


            try
            {
                // One-based count of parameters handled so far; the third parameter reports 3.
                int requestCounter = 0;
                foreach (var highLevelParameter in parameters)
                {
                    ++requestCounter;

                    // Reset for each parameter so that a code left by the previous one is never
                    // reused. The per-parameter override reports its result through the ref
                    // argument.
                    IOResponseCode responseCode = IOResponseCode.NoError;

                    switch (transferAction)
                    {
                        case TransferAction.Download:
                            DownloadParameter(highLevelCommand, highLevelParameter, protocolSettings, ref responseCode);
                            break;
                        case TransferAction.Upload:
                            UploadParameter(highLevelCommand, highLevelParameter, protocolSettings, ref responseCode);
                            break;
                        default:
                            // This is not an IOResponseException, so it passes out past the catch,
                            // while finally still closes the progress display.
                            throw new ArgumentOutOfRangeException("transferAction");
                    }

                    if (progressAction == null)
                    {
                        UpdateProgress(highLevelCommand, requestCounter, progressMax, highLevelParameter);
                    }
                    else
                    {
                        progressAction(requestCounter);
                    }

                    // Runs after the progress update, so the display already counts this parameter
                    // even if its response ends the loop by exception.
                    mIOResponseManager.HandleResponse(responseCode);
                }
            }
            catch (IOResponseException e)
            {
                // Stops the remaining parameters and records the failure on the command instead of
                // rethrowing.
                HandleNoResponseException(highLevelCommand, e);
            }
            finally
            {
                if (progressAction == null)
                {
                    EndProgress(highLevelCommand);
                }
            }
        }

        protected virtual void DownloadParameter(Command highLevelCommand, Parameter highLevelParameter, ProtocolSettings protocolSettings, ref IOResponseCode responseCode)
        {
            // The loop does not catch this, so a derived class that calls DownloadParameters must
            // override this method; the same holds for UploadParameter.
            throw new NotImplementedException("Download parameter not implemented in derived class.");
        }

        protected virtual void UploadParameter(Command highLevelCommand, Parameter highLevelParameter, ProtocolSettings protocolSettings, ref IOResponseCode responseCode)
        {
            throw new NotImplementedException("Upload parameter not implemented in derived class.");
        }

        static void SortParameters(List<Parameter> parameters)
        {
            parameters.Sort(ParmeterSortDelegate);
        }

        /// <summary>
        /// Orders ascending by DeviceAddress, so addresses 5, 2, 5 become 2, 5, 5.
        /// </summary>
        static int ParmeterSortDelegate(Parameter x, Parameter y)
        {
            if (x.DeviceAddress == y.DeviceAddress)
            {
                return 0;
            }
            return x.DeviceAddress > y.DeviceAddress ? 1 : -1;
        }

        #region Drivermanager-Dialog - Extension Plug-In Callback interface IExtensionPlugInCallback
        /// <summary>
        /// To ensure that dialog (progress window) is running
        /// </summary>
        protected void OpenProgressWindow(string ioCommand)
        {
            // öffnet das ProgressWindow, falls vorhanden PlugIn-Callback.
            if (mPlugInCallback != null)
            {
                // Subscribes before ShowProgressWindow so that an event raised during that call is
                // not missed. Each call adds one subscription, and CloseProgressWindow removes
                // one.
                mPlugInCallback.ProgressWindowShownEvent += OnProgressWindowShownEvent;
                mPlugInCallback.ShowProgressWindow(ioCommand);
                // Waits at most 3000 ms and ignores the result, so execution continues even if the
                // window never reports that it is shown.
                mAutoResetEvent.WaitOne(3000);
            }
        }

        void OnProgressWindowShownEvent()
        {
            mAutoResetEvent.Set();
        }

        /// <summary>
        /// Perform the IO (progress) in the ProgressWindow, (if the plug-in callback is available)
        /// </summary>
        /// <param name="val"> IO-Count</param>
        /// <param name="progressmax">Maximum IO-Count</param>
        /// <param name="text">Parameter names</param>
        protected void PerformProgressWindow(float val, int progressmax, string text)
        {
            // Converts to a percentage: val 3 with progressmax 12 gives 25. Because this is float
            // division, a progressmax of 0 yields Infinity or NaN rather than an exception.
            var value = (val * 100.0f / progressmax);

            if (mPlugInCallback != null)
            {
                mPlugInCallback.PerformProgressValue(value, text);
            }
        }

        /// <summary>
        /// Close the ProgressWindow dialog (if the plug-in callback is available)
        /// </summary>
        protected void CloseProgressWindow()
        {
            if (mPlugInCallback != null)
            {
                mPlugInCallback.CloseProgressWindow();
                mPlugInCallback.ProgressWindowShownEvent -= OnProgressWindowShownEvent;
            }
        }
        #endregion

        protected void ShowWaitForm(Command command)
        {
            // Acts only when at least one wait is positive. A language id of 0 on the command is
            // replaced by the kernel's language and stored back on the command.
            if (command.WaitAfterReset > 0 || command.WaitingTimeBeforeUpload > 0)
            {
                if (command.CurrentCultureLanguageId == 0)
                    command.CurrentCultureLanguageId = mKernel.LanguageId;
				// The longer wait is used; WaitAfterReset 5 and WaitingTimeBeforeUpload 8 give an
				// 8-second dialog.
				int waitTime = command.WaitingTimeBeforeUpload > command.WaitAfterReset ? command.WaitingTimeBeforeUpload : command.WaitAfterReset; 
                WaitForm.ShowWaitAfterResetDialog(mKernel.Localization, command.CurrentCultureLanguageId, TimeSpan.FromSeconds(waitTime));
            }
        }

        protected void HandleNoResponseException(Command highLevelCommand, IOResponseException ex)
        {
            // The command name fills both format arguments. The message is logged together with
            // the exception and appended to the command's errors.
            var errorMessage = string.Format(mKernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_MAX_NUMBER_OF_NO_RESPONSES_OCCURRED"), highLevelCommand.Name, highLevelCommand.Name);
            mKernel.ErrorLogger.Error(errorMessage, ex);
            highLevelCommand.Errors.Add(new Error { ErrorMessage = errorMessage });
        }

        protected int StartProgress(Command highLevelCommand, int parametersToTransferCount, TransferAction transferAction)
        {
            int progressMax = 0;
            // progressMax stays 0 when neither flag is set; UpdateProgress and EndProgress then do
            // nothing, because they check the same flags.
            if (highLevelCommand.ShowProgress || highLevelCommand.ShowProgressWindow)
            {
                progressMax = CalculateIORequestsForProgressbarMax(highLevelCommand, parametersToTransferCount);

                if (highLevelCommand.ShowProgressWindow)
                {
                    string activity = "Upload";
                    if (transferAction == TransferAction.Download)
                    {
                        activity = "Download";
                    }
                    OpenProgressWindow(activity);
                }
            }
            return progressMax;
        }

        /// <summary>
        /// Int32 becomes Int16 and UInt32 becomes UInt16; every other type is returned unchanged.
        /// </summary>
        protected static ParameterDataType Map32BitIntegerDataTypeToIts16BitEquivalent(ParameterDataType parameterDataType)
        {
            switch (parameterDataType)
            {
                case ParameterDataType.Int32:
                    return ParameterDataType.Int16;
                case ParameterDataType.UInt32:
                    return ParameterDataType.UInt16;
                default:
                    return parameterDataType;
            }
        }

        /// <summary>
        /// The default assumes one request per parameter; an override can return a different total
        /// for the bar's maximum.
        /// </summary>
        protected virtual int CalculateIORequestsForProgressbarMax(Command highLevelCommand, int numberOfParameters)
        {
            return numberOfParameters;
        }

        protected void EndProgress(Command highLevelCommand)
        {
            // Reads the same flags as StartProgress, so they must be unchanged between the two
            // calls for a window that was opened to be closed.
            if (highLevelCommand.ShowProgressWindow)
            {
                CloseProgressWindow();
            }
            if (highLevelCommand.ShowProgress)
            {
                CloseProgressBar();
            }
        }

        void CloseProgressBar()
        {
            // Fills the bar completely (100 of 100) with an empty description.
            PerformProgressBarValue(100, 100, string.Empty);
        }

        protected void UpdateProgress(Command highLevelCommand, int requestCounter, int progressMax, Parameter highLevelParameter)
        {
            if (highLevelCommand.ShowProgress)
            {
                PerformProgressBarValue(requestCounter, progressMax, highLevelParameter.Name);
            }
            if (highLevelCommand.ShowProgressWindow)
            {
                PerformProgressWindow(requestCounter, progressMax, highLevelParameter.Name);
            }
        }

        /// <summary>
        /// Takes free text for callers whose requests do not correspond to a single parameter.
        /// </summary>
        protected void UpdateProgress(Command highLevelCommand, int requestCounter, int progressMax, string requestDisplayText)
        {
            if (highLevelCommand.ShowProgress)
            {
                PerformProgressBarValue(requestCounter, progressMax, requestDisplayText);
            }
            if (highLevelCommand.ShowProgressWindow)
            {
                PerformProgressWindow(requestCounter, progressMax, requestDisplayText);
            }
        }
    }
}
