/*
 * Handler signature for events that carry ReadRequestEventArgs from the diagnostic scan namespace.
 */
using DRASATOR.DTMLib.DiagnosticScan;

namespace DRASATOR.DTMLib
{
    public delegate void OnReadRequestHandler(object sender, ReadRequestEventArgs e);
}
