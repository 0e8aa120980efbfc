/*
 * Defines the trace severity levels and the read-only data a trace event carries: its level,
 * message, time, exception, and source identity.
 */
using System;

namespace Ixmetia.IDTMKit.Tracing
{

    /// <summary>
    /// Values rise with severity from DEBUG = 1 to FATAL = 5, so comparing the numbers orders the
    /// levels.
    /// </summary>
    public enum TRACELEVEL_ENUM
    {
        DEBUG = 1,
        INFO = 2,
        WARN = 3,
        ERROR = 4,
        FATAL = 5
    }

    public interface ITraceEventArgs
    {
        TRACELEVEL_ENUM TraceLevel { get; }

        string Message { get; }

        DateTime TimeStamp { get; }

        Exception ExceptionObject { get; }

        string SystemTag { get; }

        string LoggerName { get; }

        string DeviceName { get; }

        string Address { get; }

    }
}
