/*
 * Handler signature for events that carry ItemListRequestEventArgs from the diagnostic scan
 * namespace.
 */
using DRASATOR.DTMLib.DiagnosticScan;

namespace DRASATOR.DTMLib
{
    public delegate void OnItemListRequestHandler(object sender, ItemListRequestEventArgs e);
}
