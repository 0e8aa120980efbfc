/*
 * Immutable event data carrying a scan request's invoke id and XML text, both set once by the
 * constructor.
 */
using System;

namespace DRASATOR.DTMLib.TopologyScan
{
    public class ScanRequestEventArgs : EventArgs
    {
        public ScanRequestEventArgs(string invokeId, string requestXML)
        {
            InvokeId = invokeId;
            RequestXML = requestXML;
        }

        public string InvokeId { get; }

        public string RequestXML { get; }
    }
}
