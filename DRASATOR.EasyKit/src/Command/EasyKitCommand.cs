/*
 * Base for EasyKit protocol commands. Execute runs each request through one fixed flow.
 * Firmware-version and parameter-set requests get "1" at once. Requests without a MapToVariable
 * are logged as errors and get empty data. All others go to the subclass's OnExecute. Any
 * exception becomes an error reply, and every path ends with one reply frame and one protocol log
 * line.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.EasyKit.Communication;
using DRASATOR.LevelControlLib.Communication;
using System;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;


namespace DRASATOR.EasyKit.Command
{
    public abstract class EasyKitCommand : ProtocolCommand
    {
        #region Classes

        // localization
        private readonly ILocalizationManager mLocalization;
        // easykit driver interface
        protected EasyKitDriver mEasyKitDriver;

        #endregion Classes

        #region Constructor
        
        protected EasyKitCommand(ILocalizationManager localization, EasyKitDriver driver) : base(driver)
        {
            // A null localization manager fails construction at once, because Execute needs it for
            // both of its error texts.
            mLocalization = localization ?? throw new ArgumentNullException("localization");
            // The same driver goes to the base class and is also kept here as an EasyKitDriver, so
            // subclasses can call Read and Write without a cast.
            mEasyKitDriver = driver;
        }

        #endregion Constructor
               
        #region Execute

        public override ProtocolResponseFrame Execute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            ProtocolResponseFrame replyFrame = new ProtocolResponseFrame();
            // Both start empty, so a request that takes the missing-MapToVariable branch replies
            // with empty Data and an empty Error.
            string easykitReplyData = string.Empty;
            string errorMessage = string.Empty;
            
            try
            {
                // firmware services request is not supported
                if (ServiceProtocolRequestHelper.IsFWVersionRequest(protocolRequestFrame))
                {
                    easykitReplyData = "1";
                }
                // parameter set services request is not supported
                else if (ServiceProtocolRequestHelper.IsParameterSetRequest(protocolRequestFrame))
                {
                    easykitReplyData = "1";
                }
                // only if we have correct mapToVariable parameter in request handle execution
                else if (requestSettings.MapToVariable == null || requestSettings.MapToVariable.Length == 0)
                {
                    // Null and empty MapToVariable are handled alike, and the localized text is
                    // used as a format string that receives the request's internal id.
                    string frameWithoutMapToVariableMessage = mLocalization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_TEXT_EASYKIT_COMMAND_PARAMETER_WITHOUT_MAPTOVARIABLE");
                    IsNotSupportedRequestFrameExecution(protocolRequestFrame.Data, frameWithoutMapToVariableMessage);
                }
                // execute service request (call specialized implemenation)
                else
                {
                    // The subclasses shown catch their own exceptions and return a fixed error
                    // text, so those failures reach the caller as Data, with Error left empty.
                    easykitReplyData = OnExecute(protocolRequestFrame, requestSettings);
                }
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(mLocalization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_TEXT_EASYKIT_COMMAND_UNEXPECTED_ERROR"), ex);
                // Only this path sets Error, so a non-empty Error marks an exception caught here.
                errorMessage = ex.Message;
                easykitReplyData = "EasyKit response error";
            }
            
            // prepare request frame response
            replyFrame.Data             = easykitReplyData;
            // The function code comes from the inherited mFunctionCodeServiceProtocol field and is
            // not copied from the request frame; the request's own code is only logged.
            replyFrame.FunctionCode     = (int)mFunctionCodeServiceProtocol;
            replyFrame.Error            = errorMessage;

            Log(protocolRequestFrame, requestSettings, easykitReplyData, errorMessage);

            return replyFrame;
        }

        #endregion Execute

        #region abstract methods

        // specialized execution on supported request
        protected abstract string OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings);

        #endregion abstract methods

        #region Logger methods        

        private void Log(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, string responseData, string errorMessage)
        {
            mLogMessage.Remove(0, mLogMessage.Length);

            // The shared buffer is cleared first so the previous line does not prefix this one; it
            // then holds a line such as "[EasyKit Protocol] address=easykit; fc=3; frame=ABC
            // mapToVariable=Level; reply=1".
            mLogMessage.Append("[EasyKit Protocol] ");
            mLogMessage.Append("address=easykit");
            mLogMessage.Append("; ");
            mLogMessage.Append("fc=");
            mLogMessage.Append(protocolRequestFrame.FunctionCode.ToString());
            mLogMessage.Append("; ");
            mLogMessage.Append("frame=");
            mLogMessage.Append(protocolRequestFrame.Data);
            mLogMessage.Append(" ");
            mLogMessage.Append("mapToVariable=");
            mLogMessage.Append(requestSettings.MapToVariable);
            mLogMessage.Append("; ");
            mLogMessage.Append("reply=");
            mLogMessage.Append(responseData);

            if (errorMessage != null && errorMessage.Length > 0)
            {
                mLogMessage.Append("; ");
                mLogMessage.Append("ERROR: ");
                mLogMessage.Append(errorMessage);
            }

            Log(mLogMessage.ToString());
        }

        /// <summary>
        /// print error message when mapToVariable frame is null
        /// </summary>
        /// <param name="frameData"></param>
        private void IsNotSupportedRequestFrameExecution(string frameData, string errorMessage)
        {
            // Only the internal id taken from the frame data is reported, placed into the
            // localized text's format placeholder.
            string idCode = ServiceProtocolRequestHelper.ExtractInternalIdFromRequestData(frameData);
            KitLogger.GetErrorLogger().Error(string.Format(errorMessage, idCode)); 
        }


        #endregion Logger methods
    }
}
