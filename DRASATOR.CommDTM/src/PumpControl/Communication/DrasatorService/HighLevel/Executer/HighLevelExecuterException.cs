/*
 * An exception that can carry the protocol response frame behind a failed high-level command. The
 * frame is set only by the constructor that takes it and stays null for the other two.
 */
using System;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    public class HighLevelExecuterException : Exception
    {
        public HighLevelExecuterException() { }

        public HighLevelExecuterException(string message) : base(message) { }

        public HighLevelExecuterException(ProtocolResponseFrame protocolResponseFrame, string message)
            : base(message)
        {
            ProtocolResponseFrame = protocolResponseFrame;
        }

        public ProtocolResponseFrame ProtocolResponseFrame { get; private set; }
    }
}
