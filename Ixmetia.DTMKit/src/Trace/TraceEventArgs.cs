/*
 * Carries one trace record for trace-event subscribers: level, message, caller-supplied time
 * stamp, system tag, device, logger name, address and optional exception, all set once in the
 * constructor and exposed read-only.
 */
using System;
using Ixmetia.IDTMKit.Tracing;

namespace Ixmetia.DTMKit.Trace
{
    public class TraceEventArgs : EventArgs, ITraceEventArgs
    {
        private object     mMessage;
        private TRACELEVEL_ENUM      mLevel;
        private Exception  mEx;
        private DateTime   mTimeStamp;
        private string     mSystemTag;
        private string     mLoggerName;
        private string     mDeviceName;
        private string     mAddress;

        public string Message
        {
            // The message is stored as any object and turned into text on every read, so a null
            // message makes this getter throw.
            get { return mMessage.ToString(); }
        }

        public DateTime TimeStamp
        {
            // The time comes from the constructor's caller, not from when this object was made.
            get { return mTimeStamp; }
        }

        public TRACELEVEL_ENUM TraceLevel
        { get { return mLevel; }
        }
    

        /// <summary>
        /// Detail information of an exception.
        /// Should only be set if an <see cref="Exception"/> occurs, otherwise set to <code>null</code>.
        /// </summary>
        public Exception ExceptionObject
        {
            get { return mEx; }
        }

        public string SystemTag
        {
            get { return mSystemTag; }
        }

        public string LoggerName
        {
            get { return mLoggerName; }
        }

        public string DeviceName
        {
            get { return mDeviceName; }
        }

        public string Address
        {
            get { return mAddress; }
        }

        /// <summary>
        /// Device name comes before logger name in this parameter list, so callers passing the two
        /// strings must keep that order.
        /// </summary>
        public TraceEventArgs(TRACELEVEL_ENUM level, Object Message, DateTime timeStamp, string SystemTag, string deviceName, string loggerName, string addr, Exception ex )
        {
            mLevel     = level;
            mMessage   = Message;
            mTimeStamp = timeStamp;
            mSystemTag = SystemTag;
            mDeviceName= deviceName;
            mLoggerName= loggerName;
            mAddress   = addr;
            mEx        = ex;
        }
    }
}
