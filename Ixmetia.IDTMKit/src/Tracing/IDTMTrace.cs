/*
 * Declares the trace callback delegate and a trace source that holds it, along with the system
 * tag, device name and address that identify the source.
 */
using System.Diagnostics.CodeAnalysis;

namespace Ixmetia.IDTMKit.Tracing
{

    [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Legacy design")]
    public delegate void TraceEventHandler(ITraceEventArgs args);

    public interface IDTMTrace
    {
        TraceEventHandler TraceEvent { get; set; }

        string SysTag { get; }

        string DeviceName { get; }

        string Address { get; }
    }
}
