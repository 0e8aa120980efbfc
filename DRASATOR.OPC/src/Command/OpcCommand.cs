/*
 * Base class for OPC-backed protocol commands. Execute answers firmware-version and parameter-set
 * requests with "1" directly. Other requests go to the subclass's OnExecute, but only when the
 * request settings name a variable to map to. Any OpcException or other exception is caught,
 * logged and turned into the OPC_ERROR reply, with its message kept as the frame's error. Every
 * path then fills the response frame and writes one log line, built in the base class's reusable
 * mLogMessage buffer.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;
using static DRASATOR.LevelControlLib.Config;

namespace DRASATOR.OPC.Command
{
    public abstract class OpcCommand : ProtocolCommand
    {
        #region Fields

        /// <summary>
        /// Set by casting the constructor's driver with "as", so it is null when the driver is not
        /// an OpcDriver. A subclass using it then throws NullReferenceException, which Execute
        /// catches as an unexpected error.
        /// </summary>
        protected Communication.OpcDriver mOpcDriver;

        /// <summary>
        /// Reply data set by Execute whenever it catches an exception; subclasses also return it
        /// for operations that did not succeed.
        /// </summary>
        protected const string OPC_ERROR = "OPC_ERROR";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of a <see cref="OpcCommand"/> class with the specified DTM driver.
        /// </summary>
        /// <param name="driver">The DTM driver.</param>
        protected OpcCommand(ILocalizationManager localization, IDriver driver) : base(driver)
        {
            this.mOpcDriver = driver as Communication.OpcDriver;
            // Required because every error text is looked up through it, so a null value fails at
            // construction rather than inside error handling.
            this.Localization = localization ?? throw new ArgumentNullException(nameof(localization));
        }

        protected ILocalizationManager Localization { get; }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Executes the protocol command, serving the specified service protocol request.
        /// </summary>
        /// <param name="protocolRequestFrame">The protocol request.</param>
        /// <param name="requestSettings">The device specific request settings.</param>
        /// <param name="protocolSettings">The service protocol specific settings. Example: Use-CRC</param>
        /// <returns>The service protocol response.</returns>
        public override ProtocolResponseFrame Execute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            ProtocolResponseFrame responseFrame = new ProtocolResponseFrame();
            string responseData = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                if (ServiceProtocolRequestHelper.IsFWVersionRequest(protocolRequestFrame))
                {
                    responseData = "1";
                }
                else if (ServiceProtocolRequestHelper.IsParameterSetRequest(protocolRequestFrame))
                {
                    responseData = "1";
                }
                else
                {
                    // MapToVariable names the OPC item to access. When it is null or empty, only
                    // an error is logged, and the reply keeps empty data and an empty error text.
                    if (requestSettings.MapToVariable != null && requestSettings.MapToVariable.Length > 0)
                    {
                        responseData = OnExecute(protocolRequestFrame, requestSettings);
                    }
                    else
                    {
                        // The parameter's internal id is taken from the request data only so that
                        // the logged message can name it.
                        string parameterInternalId = ServiceProtocolRequestHelper.ExtractInternalIdFromRequestData(protocolRequestFrame.Data);
                        ShowNoItemIdSpecifiedMessage(parameterInternalId, requestSettings.MapToVariable);
                    }
                }
            }
            catch (OpcException ex)
            {
                // OPC failures keep the exception's own OPC message, which becomes both the log
                // entry and the frame's Error.
                errorMessage = ex.OpcErrorMessage;
                KitLogger.GetErrorLogger().Error(errorMessage);
                responseData = OPC_ERROR;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged with a localized generic text plus the exception
                // itself, while the frame's Error gets the raw exception message.
                KitLogger.GetErrorLogger().Error(Localization.GetResString(DefaultResource + "ERR_TEXT_OPC_COMMAND_UNEXPECTED_ERROR"), ex);
                errorMessage = ex.Message;
                responseData = OPC_ERROR;
            }
            responseFrame.Data = responseData;
            // The reply's function code comes from the base class's mFunctionCodeServiceProtocol,
            // not from the request frame.
            responseFrame.FunctionCode = (int)mFunctionCodeServiceProtocol;
            responseFrame.Error = errorMessage;
            Log(protocolRequestFrame, requestSettings, responseData, errorMessage);
            return responseFrame;
        }

        /// <summary>
        /// Executes the protocol command, serving the specified service protocol request.
        /// </summary>
        /// <param name="protocolRequestFrame">The protocol request.</param>
        /// <param name="requestSettings">The device specific request settings.</param>
        /// <returns>The service protocol response.</returns>
        protected abstract string OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings);

        private void ShowNoItemIdSpecifiedMessage(string parameterInternalId, string mapToVariable)
        {
            string errorMessage = string.Format(Localization.GetResString(DefaultResource + "ERR_TEXT_OPC_MAP_TO_VARIABLE_NOT_SPECIFIED"), parameterInternalId);
            KitLogger.GetErrorLogger().Error(errorMessage);
        }

        /// <summary>
        /// Writes specified protocol-, request-settings and protocols response data into log.
        /// </summary>
        /// <param name="protocolRequestFrame">Protocol's request frame.</param>
        /// <param name="responseData">Protocol's response frame.</param>
        /// <param name="requestSettings">Driver's request settings.</param>
        /// <param name="errorMessage">Protocol's error response frame.</param>
        private void Log(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, string responseData, string errorMessage)
        {
            // The buffer is reused across calls, so it is emptied first; otherwise each log line
            // would also carry the text of earlier calls.
            mLogMessage.Remove(0, mLogMessage.Length);
            mLogMessage.Append("[OPC Protocol] ");
            mLogMessage.Append("Address=OPC");
            mLogMessage.Append(";");
            mLogMessage.Append(" ");
            mLogMessage.Append("FunctionCode=");
            mLogMessage.Append(protocolRequestFrame.FunctionCode.ToString());
            mLogMessage.Append(";");
            mLogMessage.Append(" ");
            mLogMessage.Append("RequestData=");
            mLogMessage.Append(protocolRequestFrame.Data);
            mLogMessage.Append(" ");
            mLogMessage.Append("MapToVariable=");
            mLogMessage.Append(requestSettings.MapToVariable);
            mLogMessage.Append(";");
            mLogMessage.Append(" ");
            mLogMessage.Append("reply=");
            mLogMessage.Append(responseData);
            // A successful write ends the line with "reply=OPC_WRITE_OK". After a caught exception
            // the line ends with "reply=OPC_ERROR; ERROR: " followed by the message.
            if (errorMessage != null && errorMessage.Length > 0)
            {
                mLogMessage.Append(";");
                mLogMessage.Append(" ");
                mLogMessage.Append("ERROR: ");
                mLogMessage.Append(errorMessage);
            }

            base.Log(mLogMessage.ToString());
        }

        #endregion Methods
    }
}
