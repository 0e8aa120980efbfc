/*
 * Answers any protocol request with the same negative acknowledgement, reporting that the client
 * is not logged in, and writes one log line with the request's address and the function code.
 */
using System;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.LevelControlLib.Communication.Commands
{
    /// <summary>
    /// Represents NAck Communication command
    /// </summary>
    public class NAckCommand : ProtocolCommand
    {
        #region Constructor

        /// <summary>
        /// Create NAckCommand object and set params for it.
        /// </summary>
        public NAckCommand()
            : base(null)
        {
        }

        #endregion
        #region Override methods

        // Execute request template method
        public override ProtocolResponseFrame Execute(
            ProtocolRequestFrame protocolRequestFrame,
            RequestSettings requestSettings,
            ProtocolSettings protocolSettings)
        {
            // The response never varies between calls: address 1, error text NACK, not
            // acknowledged, and Data set to "2;" followed by the integer value of NOT_LOGGED_IN.
            ProtocolResponseFrame protocolResponseFrame = new ProtocolResponseFrame
            {
                Address = 1,
                FunctionCode = (int)mFunctionCodeServiceProtocol,
                Data = "2;" + ((int)NACKErrorCode.NOT_LOGGED_IN).ToString(),
                Error = "NACK",
                IsAcknowledge = false,
                NackErrorCode = NACKErrorCode.NOT_LOGGED_IN,
            };

            // This reads the request's Address, so a null request frame throws here before any
            // response is returned.
            Log(String.Format("NACK request: address={0} fc={1}", protocolRequestFrame.Address, mFunctionCodeServiceProtocol.ToString()));

            return protocolResponseFrame;
        }

        #endregion
    }

}
