using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using Ixmetia.DTMKit.ErrorHandling;
using Ixmetia.IDTMKit;
using Ixmetia.ProtocolContract;

namespace Ixmetia.DTMKit
{
    /// <summary>
    /// Defines the basic functionalities of a COM-DTM.
    /// </summary>
    [ComVisible(true)]
    public abstract class DTMBO : DTMBObase, IDtmOnlineParameter, IDtmDocumentation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DTMBO" /> class.
        /// </summary>
        public DTMBO()
        {
        }

        #endregion Constructors

        #region IDtmDocumentation Members

        /// <summary>
        /// This function provides a DTM with any documentation which it initially holds. Additionally this function offers more documentation which was created during runtime for example diagnosis documentation
        /// </summary>
        /// <param name="function" type="string">
        /// Name of the requested documentation:
        ///  LICENSE: Text read from license file;
        ///  DOCUMENTATION: Text read from the enclose documentation file;
        ///  DIAG_DOCUMENTATION: Text with documentation about diagnostic (see also function IDtmDiag:SupportDiagDocu() and IDtmDiag:GetDiagDocu());
        /// </param>
        /// <returns type="string">
        /// Text with the data out of the files.
        /// </returns>
        string IDtmDocumentation.GetDocumentation(string function)
        {
            // A null name is logged under a placeholder text, so the log line can be built whether
            // or not the frame passed a value.
            if (function != null)
            {
                mFdtLogger.Info( string.Format("IDtmDocumentation.GetDocumentation({0})", function));
            }
            else
            {
                mFdtLogger.Info(string.Format("IDtmDocumentation.GetDocumentation({0})", "null reference"));
            }
            string ret;
            try
            {
                // The name is passed on as given, including null; any check on it is left to
                // Kernel.Documentation.
                ret = Kernel.Documentation.GetDocumentation(function);

                // The whole returned text goes into the log, so a large documentation file yields
                // an equally large log entry.
                mFdtLogger.Info(string.Format("IDtmDocumentation.GetDocumentation() returned {0}", ret));
            }
            catch (Exception ex)
            {
                // Each failure is reported twice, once to the error log and once through Handler,
                // before it is turned into a COMException for the COM caller.
                Kernel.ErrorLogger.Error("IDtmDocumentation.GetDocumentation()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetDocumentation failed", ex);
                // Only the message is carried over; the inner exception and its stack trace stay
                // on this side, in the two reports above.
                throw new COMException(ex.Message);
            }


            return ret;
        }

        #endregion IDtmDocumentation Members

        #region IDtmOnlineParameter Members




        /// <summary>
        /// This function provides a function to cancel an action identified by an invokeId.
        /// Thus supports a possibility to cancel a previously initiated asynchronous action.
        /// The related events 
        /// - IDtmEventsHandler.OnActionCanceled and 
        /// - IDtmEventsHandler.OnActionCompleted are to be signalled also.
        /// The action is identified by an invokeId, which has been provided 
        /// as an argument of the asynchronous function and which has been given back to the client
        /// in the related event IDtmEventsHandler.OnActionStarted.
        /// </summary>
        /// <param name="invokeId" type="string">
        ///  Identifies the action which is to be canceled.
        ///  It corresponds to invokeId which has been returned in the related 
        ///  function IDtmEventsHandler.OnActionStarted.
        /// </param>
        /// <returns type="bool">
        /// 	    true: The cancel request was executed.
        /// 	    false: The cancel request was not executed.
        /// </returns>
        bool IDtmOnlineParameter.CancelAction(string invokeId)
        {
            // The same null placeholder is used here, so every entry line appears in the log even
            // when invokeId is null.
            if (invokeId != null)
            {
                mFdtLogger.Info(string.Format("IDtmOnlineParameter.CancelAction({0})", invokeId));
            }
            else
            {
                mFdtLogger.Info(string.Format("IDtmOnlineParameter.CancelAction({0})", "null reference"));
            }
            bool ret;
            try
            {
                // The invokeId is handed on unchanged; matching it to a running action is left to
                // Kernel.Parameters.
                ret = Kernel.Parameters.CancelAction(invokeId); 

                mFdtLogger.Info(string.Format("IDtmOnlineParameter.CancelAction() returned {0}", ret.ToString()));
            }
            catch (Exception ex)
            {
                Kernel.ErrorLogger.Error("IDtmOnlineParameter.CancelAction()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "CancelAction failed", ex);
                // Unlike GetDocumentation, this COMException has no message, so the COM caller
                // only learns that the call failed; the detail is only in the error log and in
                // Handler.
                throw new COMException();
            }

            return ret;
        }

        /// <summary>
        /// This function provides a function to start an asynchronous download of parameters.
        /// The DTM performs the initiation of data flow to the IO-Device. 
        /// All parameters defined by the parameterPath are to be transferred to the IO-Device.
        /// In advance the whole current status of parameters is to be stored internally
        /// (for restoring the device parameters in case of an unsuccessful download).
        /// At least one event is to be signalled out of the range
        /// "IDtmEvents.OnActionStarted(), apply for DownloadRequest"
        /// Finally the related event - IDtmEventsHandler.OnDownloadCompleted shall be signalled.
        /// </summary>
        /// <param name="invokeId" type="string">
        ///     invokeId returns an unique number as a handle for this action so that the underlying functionality of
        ///     action performs can be determined via IDtmEventsHandler.OnActionStarted() 
        ///     or via IDtmEventsHandler.OnBatchActionCompleted().
        /// </param>
        /// <param name="parameterPath" type="string">
        ///     The parameter path parameter begins with a backslash.
        ///	    In detail: &lt;parameterName;connection.instance).&lt;subParameterName>					
        /// 	The root element is a null string "".
        /// 	Parameter properties stand separated with a backslash in the path. 
        /// 	If the root element is not empty every parameter property must begin with the backslash as a separator.
        ///       Examples:
        ///         "\Dev;IO-Link-1.12\Tank;IO-Link-1.35\Temperature\Set point" 
        ///     This notation is taken from the semantics in IDtmPar
        ///	    An empty string argument means that all parameters which are known within this DTM are to be transferred.
        /// </param>
        /// <returns type="bool">
        /// 	    true: The requested asynchronous action was tried to start.
        /// 	    false: The requested action could not be started.
        /// </returns>
        bool IDtmOnlineParameter.DownloadRequest(string invokeId, string parameterPath)
        {
            // Both arguments get the placeholder separately, so one null does not hide the other
            // in the log line.
            string invokLog = invokeId != null ? invokeId : "null reference";
            string paramLog = parameterPath != null ? parameterPath : "null reference";
            mFdtLogger.Info(string.Format("IDtmOnlineParameter.DownloadRequest({0},{1})", invokLog, paramLog));
            bool ret;
            try
            {
					// A true result only means the asynchronous download was started; the outcome
					// is signalled later through the events named in the summary.
					ret = Kernel.Parameters.DownloadRequest(invokeId, parameterPath);				
                mFdtLogger.Info(string.Format("IDtmOnlineParameter.DownloadRequest() returned {0}", ret.ToString()));
            }
            catch (Exception ex)
            {
                Kernel.ErrorLogger.Error("IDtmOnlineParameter.DownloadRequest()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "DownloadRequest failed", ex);
                // As in CancelAction, the COMException has no message and the cause is only in the
                // two reports above.
                throw new COMException();
            }
            return ret;
        }

        /// <summary>
        /// This function provides a function to start an asynchronous upload request of parameters.
        /// The DTM performs the initiation of data flow to the IO-Device. 
        /// This is a read process. The underlying protocol is to be started.
        /// All parameters defined by the parameterPath are to be transferred from the IO-Device.
        /// At least one event is to be signalled out of the range
        /// "IDtmEvents.OnActionStarted(), apply for UploadRequest"
        /// Finally the related event - IDtmEventsHandler.OnUploadCompleted shall be signalled.
        /// </summary>
        /// <param name="invokeId" type="string">
        ///     invokeId returns an unique identifier as a handle for this action so that the underlying functionality of action performs can be determined 
        ///     via IDtmEventsHandler.OnActionStarted() or via IDtmEventsHandler.OnBatchActionCompleted().
        /// </param>
        /// <param name="parameterPath" type="string">
        ///     The parameter path parameter begins with a backslash.
        ///     In detail: 
        ///     &lt;parameterName;connection.instance).&lt;subParameterName>
        ///     The root element is a null string "".
        ///     Parameter properties stand separated with a backslash in the path. 
        ///     If the root element is not empty every parameter property must begin with the backslash as a separator.
        ///     Examples: 
        ///     "\Dev;IO-Link-1.12\Tank;IO-Link-1.35\Temperature\Set point" 
        ///     This notation is taken from the semantics in IDtmPar.
        ///	    An empty string argument means that all parameters which are known within this DTM are to be transferred.
        /// </param>
        /// <returns type="bool">
        ///     true: The requested asynchronous action was tried to start.
        /// 	    false: The requested action could not be started.
        /// </returns>
        bool IDtmOnlineParameter.UploadRequest(string invokeId, string parameterPath)
        {
            // Same logging pattern as DownloadRequest, so upload and download entries line up in
            // the log.
            string invokLog = invokeId != null ? invokeId : "null reference";
            string paramLog = parameterPath != null ? parameterPath : "null reference";
            mFdtLogger.Info(string.Format("IDtmOnlineParameter.UploadRequest({0},{1})", invokLog, paramLog));
            bool ret;
            try
            {
					// A true result only means the asynchronous upload was started; completion is
					// signalled later through OnUploadCompleted.
					ret = Kernel.Parameters.UploadRequest(invokeId, parameterPath);
							
                mFdtLogger.Info(string.Format("IDtmOnlineParameter.UploadRequest() returned {0}", ret.ToString()));
            }
            catch (Exception ex)
            {
                Kernel.ErrorLogger.Error("IDtmOnlineParameter.UploadRequest()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "UploadRequest failed", ex);
                throw new COMException();
            }
            return ret;
        }

        #endregion
    }
}
