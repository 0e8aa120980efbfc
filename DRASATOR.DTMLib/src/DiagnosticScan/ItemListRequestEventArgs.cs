using System;

namespace DRASATOR.DTMLib.DiagnosticScan
{
    /// <summary>
    /// The frame's request for the list of diagnostic items.
    /// </summary>
    public class ItemListRequestEventArgs : EventArgs
    {
        public ItemListRequestEventArgs(string invokeId)
        {
            InvokeId = invokeId;
        }

        public string InvokeId { get; }
    }

    /// <summary>
    /// The frame's request to read the selected diagnostic items.
    /// </summary>
    public class ReadRequestEventArgs : ItemListRequestEventArgs
    {
        public ReadRequestEventArgs(string invokeId, string itemSelectionList)
            : base(invokeId)
        {
            ItemSelectionList = itemSelectionList;
        }

        public string ItemSelectionList { get; }
    }
}
