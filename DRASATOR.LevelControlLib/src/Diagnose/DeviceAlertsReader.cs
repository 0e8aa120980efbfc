/*
 * Sends diagnostic failure commands to a connected device through the online manager and reports
 * each answer to subscribers through events. Each public Execute method attaches a one-shot
 * handler to a prebuilt device-function object, fills in its request frame where needed, and
 * queues the command for the first device address. The handler detaches itself, checks the
 * response for an error, and then either raises the matching finished event or reports the error
 * through the kernel. Failure log and failure state requests first try the full command and fall
 * back to the older one if the device answers NACK, reusing the stored failure number or ID. A
 * NACK to the active-failures command clears a flag, and after that, failure-state errors are only
 * logged.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using DRASATOR;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Engine;

using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.DeviceDescription;
using C1.Win.C1FlexGrid;

namespace DRASATOR.LevelControlLib.Diagnose
{
    using String = System.String;
    /// <summary> 
    /// DeviceAlerts part: Reader class
    /// </summary>
    public class DeviceAlertsReader
    {
        /// <summary>
        /// The listener receives the shared mActiveFailures reference, which is null if no non-zero
        /// count has ever been parsed.
        /// </summary>
        public delegate void OnGetActiveFailuresFinishedHandler(System.Collections.ArrayList failureList);
        public delegate void OnGetNrFailuresFinishedHandler(int number);
        /// <summary>
        /// isNewCommandSupport is true when the answer came from the full command and false when it
        /// came from the older fallback command.
        /// </summary>
        public delegate void OnGetFailureLogFinishedHandler(bool isNewCommandSupport, DRASATOR.LevelControlLib.Parameter.DeviceFunction function);
        public delegate void OnGetFailureStateFinishedHandler(bool isNewCommandSupport, DRASATOR.LevelControlLib.Parameter.DeviceFunction function);
        public delegate void OnAcknowledgeAllFailuresFinishedHandler();	
        public delegate void OnClearHistoryFinishedHandler();
                
        /// <summary>
        /// Also raised when the device answers NACK to the active-failures command, before any data
        /// in that answer is parsed.
        /// </summary>
        public event OnGetActiveFailuresFinishedHandler OnGetActiveFailuresFinishedEvent;
        public event OnGetFailureStateFinishedHandler OnGetFailureStateFinishedEvent;
        public event OnGetNrFailuresFinishedHandler OnGetNrFailuresFinishedEvent;
        public event OnGetFailureLogFinishedHandler OnGetFailureLogFinishedEvent;

        public event OnAcknowledgeAllFailuresFinishedHandler OnAcknowledgeAllFailuresFinishedEvent;
        public event OnClearHistoryFinishedHandler OnClearHistoryFinishedEvent;
        
        /// <summary>
        /// Holds the number from the last ExecuteGetFailureLogFunction call and stays -1 until
        /// then; the NACK fallback reads it when it sends, so a newer call made in between changes
        /// which number the fallback requests.
        /// </summary>
        private int mFailureNumber = -1;
        /// <summary>
        /// Holds the ID from the last ExecuteGetFailureStateFunction call, with the same -1 start
        /// and the same fallback timing as mFailureNumber.
        /// </summary>
        private int mFailureID = -1;

        /// <summary>
        /// Each command object is created once and reused for every request of its kind, so its
        /// frame and event subscription carry over between calls.
        /// </summary>
        private DRASATOR.LevelControlLib.Parameter.DeviceFunction mGET_ACTIVE_FAILURES_DeviceFunction;	//used for Mink since 10/2011
        private DRASATOR.LevelControlLib.Parameter.DeviceFunction mGET_NR_FAILURES_DeviceFunction;
        private DRASATOR.LevelControlLib.Parameter.DeviceFunction mGET_FAILURE_LOG_DeviceFunction;
        private DRASATOR.LevelControlLib.Parameter.DeviceFunction mGET_FAILURE_STATE_DeviceFunction;
        private DRASATOR.LevelControlLib.Parameter.DeviceFunction mACKNOWLEDGE_ALL_FAILURES_DeviceFunction;
        private DRASATOR.LevelControlLib.Parameter.DeviceFunction mFUNCTION_CLEAR_HISTORY_DeviceFunction;
        private DRASATOR.LevelControlLib.Parameter.DeviceFunction mGET_FAILURE_LOG_FULL_DeviceFunction;	//used for Mink since 09/2011
        private DRASATOR.LevelControlLib.Parameter.DeviceFunction mGET_FAILURE_STATE_FULL_DeviceFunction;	//used for Mink since 09/2011
        private DRASATOR.DTMLib.Engine.Kernel mKernel;
        private DRASATOR.LevelControlLib.Parameter.OnlineManager mOnlineManager;
        private DRASATOR.LevelControlLib.Parameter.Manager mManager;
        /// <summary>
        /// Starts true and is set false only by a NACK answer to the active-failures command;
        /// nothing in this class sets it back.
        /// </summary>
        private bool mIsGetActiveFailuresCommandSupported = true;
        /// <summary>
        /// Created on the first non-zero count and then cleared and refilled in place, so a
        /// listener that keeps the reference sees later results replace earlier ones.
        /// </summary>
        private ArrayList mActiveFailures;		//used for Mink since 10/2011	
        
        /// <summary>
        /// mKernel must be set before InitDeviceFunctions runs, because the device functions are
        /// built from its XMLManager; the casts throw if the configuration holds other manager
        /// types.
        /// </summary>
        public DeviceAlertsReader(DRASATOR.LevelControlLib.Engine.Kernel kernel, DTMBO bo)            
        {
            mKernel = kernel;
            mOnlineManager = (DRASATOR.LevelControlLib.Parameter.OnlineManager)(mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).OnlineManager;
            mManager = (DRASATOR.LevelControlLib.Parameter.Manager)(mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).Manager;
            InitDeviceFunctions();
        }

        public bool IsGetActiveFailuresCommandSupported
        {
            get { return mIsGetActiveFailuresCommandSupported;}
        }

        /// <summary>
        /// Reports a localized communication-error text with errorinfo appended after a newline
        /// through the kernel's OnError.
        /// </summary>
        private void ErrorOccured(string errorinfo)
        {
            mKernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_DEVICEALERTS_COMMERROR", "\n", errorinfo));
        }

        /// <summary>
        /// Uses the same text as ErrorOccured but writes it only to the kernel's error logger,
        /// without going through OnError.
        /// </summary>
        private void ErrorOccuredActiveFailuresNotSupported(string errorinfo)
        {
            mKernel.ErrorLogger.Error(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_DEVICEALERTS_COMMERROR", "\n", errorinfo));
        }

        /// <summary>
        /// The clear-history request has no command of its own: it uses the generic
        /// execute-function code with the ClearHistory register value as its frame.
        /// </summary>
        private void InitDeviceFunctions()
        {
            mGET_ACTIVE_FAILURES_DeviceFunction       = new DRASATOR.LevelControlLib.Parameter.DeviceFunction(FunctionCodes.GET_ACTIVE_FAILURES, mKernel.XMLManager); 
            mGET_NR_FAILURES_DeviceFunction           = new DRASATOR.LevelControlLib.Parameter.DeviceFunction(FunctionCodes.GET_NR_FAILURES, mKernel.XMLManager);
            mACKNOWLEDGE_ALL_FAILURES_DeviceFunction  = new DRASATOR.LevelControlLib.Parameter.DeviceFunction(FunctionCodes.ACKNOWLEDGE_ALL_FAILURES, mKernel.XMLManager);
            mGET_FAILURE_STATE_DeviceFunction         = new DRASATOR.LevelControlLib.Parameter.DeviceFunction(FunctionCodes.GET_FAILURE_STATE, mKernel.XMLManager);
            mGET_FAILURE_LOG_DeviceFunction           = new DRASATOR.LevelControlLib.Parameter.DeviceFunction(FunctionCodes.GET_FAILURE_LOG, mKernel.XMLManager);
            mFUNCTION_CLEAR_HISTORY_DeviceFunction    = new DRASATOR.LevelControlLib.Parameter.DeviceFunction(FunctionCodes.EXECUTE_FUNCTION, mKernel.XMLManager);
            mGET_FAILURE_STATE_FULL_DeviceFunction    = new DRASATOR.LevelControlLib.Parameter.DeviceFunction(FunctionCodes.GET_FAILURE_STATE_FULL, mKernel.XMLManager);
            mGET_FAILURE_LOG_FULL_DeviceFunction      = new DRASATOR.LevelControlLib.Parameter.DeviceFunction(FunctionCodes.GET_FAILURE_LOG_FULL, mKernel.XMLManager);

            // These two commands take no arguments, so their frames stay empty; the failure log
            // and state frames are set for each request instead.
            mGET_NR_FAILURES_DeviceFunction.Frame = "";
            mACKNOWLEDGE_ALL_FAILURES_DeviceFunction.Frame = "";
            // The frame is the register's numeric value followed by ';', in the same
            // semicolon-terminated form as the other frames.
            mFUNCTION_CLEAR_HISTORY_DeviceFunction.Frame = ((int)DRASATOR.LevelControlLib.Registers.ClearHistory).ToString() + ";";            
        }

        /// <summary>
        /// Call to execute function GET_ACTIVE_FAILURES. Since Mink (10/2011)
        /// </summary>
        public void ExecuteGetActiveFailuresFunction()
        {
            // Each call adds one subscription and each response handler removes one, so the
            // handler runs once per answered request.
            mGET_ACTIVE_FAILURES_DeviceFunction.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_ACTIVE_FAILURES_OnExecutedEvent);
            // Every command in this class addresses the device at index 0 of the kernel's address
            // list.
            mOnlineManager.Command(mKernel.Addresses[0].UserId, mGET_ACTIVE_FAILURES_DeviceFunction, "Get active Failures from Device");
        }

        /// <summary>
        /// Call to execute function GET_NR_FAILURES. Will trigger an event that is handled 
        /// by OnGetNrFailuresFinished()
        /// </summary>
        public void ExecuteGetNumberOfErrorsFunction()
        {
            mGET_NR_FAILURES_DeviceFunction.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_NR_FAILURES_OnExecutedEvent);
            mOnlineManager.Command(mKernel.Addresses[0].UserId, mGET_NR_FAILURES_DeviceFunction, "Get number of Errors from Device");               
        }

        /// <summary>
        /// Call this to trigger the reader for the failure log
        /// </summary>
        /// <param name="nr"></param>
        public void ExecuteGetFailureLogFunction(int nr)        
        {
            mFailureNumber = nr;
            // The full command is always tried first; the older command is sent only from the full
            // command's NACK handler.
            GetFailureLogNewCommand();
        }

        private void GetFailureLogNewCommand()
        {
            mGET_FAILURE_LOG_FULL_DeviceFunction.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_FAILURE_LOG_FULL_OnExecutedEvent);
            // For nr = 5 the frame is "5;".
            mGET_FAILURE_LOG_FULL_DeviceFunction.Frame = mFailureNumber.ToString() + ';';
            mOnlineManager.Command(mKernel.Addresses[0].UserId, mGET_FAILURE_LOG_FULL_DeviceFunction, "Get Failure Log Full of failure nr: " + mFailureNumber.ToString());
        }

        /// <summary>
        /// Reached only from mGET_FAILURE_LOG_FULL_OnExecutedEvent after a NACK, and it rereads
        /// mFailureNumber at that point.
        /// </summary>
        private void GetFailureLogOldCommand()
        {
            mGET_FAILURE_LOG_DeviceFunction.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_FAILURE_LOG_OnExecutedEvent);
            mGET_FAILURE_LOG_DeviceFunction.Frame = mFailureNumber.ToString() + ';';
            mOnlineManager.Command(mKernel.Addresses[0].UserId, mGET_FAILURE_LOG_DeviceFunction, "Get Failure Log of failure nr: " + mFailureNumber.ToString());
        }

        /// <summary>
        /// Call this to trigger the reader for the failure state
        /// </summary>
        /// <param name="failureID"></param>
        public void ExecuteGetFailureStateFunction(int failureID)
        {
            mFailureID = failureID;
            // As with the failure log, the full command is sent first and the older one only after
            // a NACK.
            GetFailureStateNewCommand();
        }

        private void GetFailureStateNewCommand()
        {
            mGET_FAILURE_STATE_FULL_DeviceFunction.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_FAILURE_STATE_FULL_OnExecutedEvent);
            // For failureID = 12 the frame is "12;".
            mGET_FAILURE_STATE_FULL_DeviceFunction.Frame = mFailureID.ToString() + ';';
            mOnlineManager.Command(mKernel.Addresses[0].UserId, mGET_FAILURE_STATE_FULL_DeviceFunction, "Get Failure State Full of Failure DeviceId: " + mFailureID.ToString());
        }

        /// <summary>
        /// Reached only from mGET_FAILURE_STATE_FULL_OnExecutedEvent after a NACK.
        /// </summary>
        private void GetFailureStateOldCommand()
        {
            mGET_FAILURE_STATE_DeviceFunction.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_FAILURE_STATE_OnExecutedEvent);
            mGET_FAILURE_STATE_DeviceFunction.Frame = mFailureID.ToString() + ';';
            mOnlineManager.Command(mKernel.Addresses[0].UserId, mGET_FAILURE_STATE_DeviceFunction, "Get Failure State of Failure DeviceId: " + mFailureID.ToString());
        }
        

        public void ExecuteAcknowledgeAllFailuresFunction()
        {
            mACKNOWLEDGE_ALL_FAILURES_DeviceFunction.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mACKNOWLEDGE_ALL_FAILURES_OnExecutedEvent);
            mOnlineManager.Command(mKernel.Addresses[0].UserId, mACKNOWLEDGE_ALL_FAILURES_DeviceFunction, "Acknowledge All Failures");
        }

        public void ExecuteClearHistoryFunction()
        {
            mFUNCTION_CLEAR_HISTORY_DeviceFunction.ExecutedEvent += new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mFUNCTION_CLEAR_HISTORY_OnExecutedEvent);
            mOnlineManager.Command(mKernel.Addresses[0].UserId, mFUNCTION_CLEAR_HISTORY_DeviceFunction, "Clear Failure History");	
        }        


        /// <summary>
        /// Response callback method for GET_ACTIVE_FAILURES (Mink since 10/2011)
        /// </summary>
        /// <param name="function"></param>
        private void mGET_ACTIVE_FAILURES_OnExecutedEvent(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            // The handler detaches before parsing; removing a new delegate instance works because
            // delegates compare equal by target and method.
            mGET_ACTIVE_FAILURES_DeviceFunction.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_ACTIVE_FAILURES_OnExecutedEvent);
            DRASATOR.LevelControlLib.Parameter.DeviceFunction func = function as DRASATOR.LevelControlLib.Parameter.DeviceFunction;
            // A NACK marks the command as unsupported and notifies listeners with the list as it
            // stands, which may be null or a previous result; processing then continues to the
            // data check below.
            if (func.XMLResponse.ErrorInfo != null && func.XMLResponse.ErrorInfo.Length > 0 && String.Compare(function.ErrorInfo, "NACK") == 0)
            {
                mIsGetActiveFailuresCommandSupported = false;
                OnGetActiveFailuresFinished();
            }

            // With empty data, nothing is parsed and the finished event is not raised from here.
            if (func.XMLResponse.Data != "")
            {
                try
                {
                    // Field 1 holds the failure count and the failure numbers start at field 2.
                    string[] values = func.XMLResponse.Data.Split(new Char[] { ';' });
                    int errorCount = Convert.ToInt32(values[1]);
                    if (errorCount > 0)
                    {
                        if (mActiveFailures == null)
                            mActiveFailures = new ArrayList();
                        else
                            mActiveFailures.Clear();

                        //For Iris there is a space character (' ') between the error list (e.g. 108 234 235)
                        if (values.Length == 4)
                        {
                            // Four fields means the numbers sit space-separated in field 2. For
                            // example, "x;3;108 234 235;y" gives 108, 234 and 235; a single number
                            // sent in the semicolon form also yields four fields and parses the
                            // same way.
                            string[] errorValues = values[2].Split(' ');
                            for (int i = 0; i < errorCount; i++)
                                mActiveFailures.Add(Convert.ToInt32(errorValues[i]));
                        }
                        //For Mink there is a ';' (semicolon) between the error list (e.g. 108;234;235
                        else
                        {
                            // Otherwise each number has its own field starting at index 2, so a
                            // count of 3 reads values[2] to values[4].
                            for (int i = 0; i < errorCount; i++)
                                mActiveFailures.Add(Convert.ToInt32(values[i + 2]));
                        }
                    }
                    else
                    {
                        // With a zero count, an existing list is emptied; if none was ever
                        // created, listeners receive null.
                        if(mActiveFailures != null)
                            mActiveFailures.Clear();
                    }

                    // The event is raised only after a successful parse, so a parse failure caught
                    // below ends the request without notifying listeners.
                    OnGetActiveFailuresFinished();

                }
                catch (Exception ex)
                {
                    // Covers a non-numeric field and a count larger than the number of fields
                    // received, both of which throw during parsing.
                    mKernel.OnError("OnResponseFunctionActiveFailures - Method error", ex);
                }
            }
        }


        /// <summary>
        /// Raises the event only if at least one listener is attached; the list is passed by
        /// reference, not copied.
        /// </summary>
        private void OnGetActiveFailuresFinished()
        {
            if (OnGetActiveFailuresFinishedEvent != null)
                OnGetActiveFailuresFinishedEvent(mActiveFailures);
        }

        
        private void mGET_NR_FAILURES_OnExecutedEvent(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            // Unlike the active-failures handler, this one checks the function's Error flag rather
            // than its XMLResponse.
            mGET_NR_FAILURES_DeviceFunction.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_NR_FAILURES_OnExecutedEvent);
            try
            {
                if (!function.Error)
                {
                    //function.ResponseRaw ;1;3;OK
                    //function.ResponseValues[0] ";1" 
                    //function.ResponseValues[1] "3"  
                    //function.ResponseValues[2] "OK" 
                    int number = Convert.ToInt32(this.mGET_NR_FAILURES_DeviceFunction.ResponseValues[1]);
                    // The count from ResponseValues[1] goes to listeners unchanged, and a parse
                    // failure is reported as a communication error instead.
                    if (OnGetNrFailuresFinishedEvent != null)
                        OnGetNrFailuresFinishedEvent(number);
                }
                else
                {
                    // Reads ErrorInfo from the stored command object, which is the one this
                    // handler was attached to.
                    this.ErrorOccured(this.mGET_NR_FAILURES_DeviceFunction.ErrorInfo);
                }
            }
            catch (Exception ex)
            {
                this.ErrorOccured(ex.Message);
            }
        }

        /// <summary>
        /// Handles the older failure-log command, which is sent only as the fallback after a NACK
        /// to the full command.
        /// </summary>
        private void mGET_FAILURE_LOG_OnExecutedEvent(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            mGET_FAILURE_LOG_DeviceFunction.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_FAILURE_LOG_OnExecutedEvent);
            try
            {
                if (!function.Error)
                {
                    // Passes false so listeners know the answer came from the older command and
                    // can parse it accordingly.
                    if (OnGetFailureLogFinishedEvent != null)
                        OnGetFailureLogFinishedEvent(false, function as DRASATOR.LevelControlLib.Parameter.DeviceFunction);
                }
                else
                {
                    this.ErrorOccured("GET_FAILURE_LOG errorinfo: " + function.ErrorInfo);
                }     
            }
            catch (Exception ex)
            {
                this.ErrorOccured(ex.Message);
            }     
        }

        /// <summary>
        /// Processes response to GET_FAILURE_LOG_FULL command (new command since 09/2011) 
        /// used by Mink and Iris and Platin160
        /// </summary>
        /// <param name="function"></param>
        private void mGET_FAILURE_LOG_FULL_OnExecutedEvent(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            mGET_FAILURE_LOG_FULL_DeviceFunction.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_FAILURE_LOG_FULL_OnExecutedEvent);
            try
            {
                if (function.Error)
                {
                    //Check if connected device doesn't support the new command. The look for old one. Needed for customers that don't support the new command
                    if (String.Compare(function.ErrorInfo, "NACK") == 0)
                    {
                        // Only an exact, case-sensitive "NACK" triggers the fallback; any other
                        // error text is reported and ends the request.
                        GetFailureLogOldCommand();
                    }
                    else 
                    {
                        this.ErrorOccured("GET_FAILURE_LOG_FULL errorinfo: " + function.ErrorInfo);
                    }
                }
                else
                {
                    // Passes true so listeners parse the answer in the full command's format.
                    if (OnGetFailureLogFinishedEvent != null)
                        OnGetFailureLogFinishedEvent(true, function as DRASATOR.LevelControlLib.Parameter.DeviceFunction);
                }
            }
            catch (Exception ex)
            {
                this.ErrorOccured(ex.Message);
            }
        }

        private void mGET_FAILURE_STATE_OnExecutedEvent(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            mGET_FAILURE_STATE_DeviceFunction.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_FAILURE_STATE_OnExecutedEvent);
            try
            {                
                // A successful answer is passed on with isNewCommandSupport false via
                // OnGetFailureState.
                if (!function.Error)
                {
                    OnGetFailureState(function);                    
                }
                else
                {
                    string errorinfo = "GET_FAILURE_STATE errorinfo: " + function.ErrorInfo;
                    // While the active-failures command is still supported, an error is reported
                    // through OnError and listeners are not notified.
                    if (IsGetActiveFailuresCommandSupported)
                        ErrorOccured(errorinfo);
                    else
                    {
                        // After a NACK to active failures, the error is only logged, and listeners
                        // still receive the failed function so they can carry on.
                        ErrorOccuredActiveFailuresNotSupported(errorinfo);
                        OnGetFailureState(function);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ErrorOccured(ex.Message);
            }
        }

        /// <summary>
        /// Used only for the older state command, so the flag it passes is always false.
        /// </summary>
        private void OnGetFailureState(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            if (OnGetFailureStateFinishedEvent != null)
                OnGetFailureStateFinishedEvent(false, function as DRASATOR.LevelControlLib.Parameter.DeviceFunction);
        }

        /// <summary>
        /// Processes response to GET_FAILURE_STATE_FULL command (new command since 09/2011) 
        /// used by Mink and Iris and Platin160
        /// </summary>
        /// <param name="function"></param>
        private void mGET_FAILURE_STATE_FULL_OnExecutedEvent(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            mGET_FAILURE_STATE_FULL_DeviceFunction.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mGET_FAILURE_STATE_FULL_OnExecutedEvent);
            try
            {
                if (function.Error)
                {
                    //Check if connected device doesn't support the new command. The look for old one. Needed for customers that don't support the new command
                    if (String.Compare(function.ErrorInfo, "NACK") == 0)
                    {
                        // As with the log, only an exact "NACK" switches to the older state
                        // command, which reuses mFailureID.
                        GetFailureStateOldCommand();
                    }
                    else
                    {
                        this.ErrorOccured("GET_FAILURE_STATE_FULL errorinfo: " + function.ErrorInfo);
                    }
                }
                else
                {
                    // Passes true so listeners parse the full state format.
                    if (OnGetFailureStateFinishedEvent != null)
                        OnGetFailureStateFinishedEvent(true, function as DRASATOR.LevelControlLib.Parameter.DeviceFunction);
                }
            }
            catch (Exception ex)
            {
                this.ErrorOccured(ex.Message);
            }
        }

        /// <summary>
        /// This handler has no try/catch, so an exception thrown by a listener propagates to the
        /// caller of ExecutedEvent.
        /// </summary>
        private void mACKNOWLEDGE_ALL_FAILURES_OnExecutedEvent(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            mACKNOWLEDGE_ALL_FAILURES_DeviceFunction.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mACKNOWLEDGE_ALL_FAILURES_OnExecutedEvent);
            if (!function.Error)
            {
                if (OnAcknowledgeAllFailuresFinishedEvent != null)
                    OnAcknowledgeAllFailuresFinishedEvent();
            }
            else
            {
                this.ErrorOccured(this.mACKNOWLEDGE_ALL_FAILURES_DeviceFunction.ErrorInfo);
            }
        }

        /// <summary>
        /// Like the acknowledge handler, this one raises a parameterless event on success and
        /// reports the stored command's ErrorInfo on failure.
        /// </summary>
        private void mFUNCTION_CLEAR_HISTORY_OnExecutedEvent(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            mFUNCTION_CLEAR_HISTORY_DeviceFunction.ExecutedEvent -= new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(mFUNCTION_CLEAR_HISTORY_OnExecutedEvent);
            if (!function.Error)
            {
                if (OnClearHistoryFinishedEvent != null)
                    OnClearHistoryFinishedEvent();
            }
            else
            {
                this.ErrorOccured(this.mFUNCTION_CLEAR_HISTORY_DeviceFunction.ErrorInfo);
            }
        }
                         
    }
}
