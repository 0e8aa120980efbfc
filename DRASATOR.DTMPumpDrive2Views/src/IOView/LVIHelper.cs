using System.Windows.Forms;

namespace DRASATOR.IOView
{
    /// <summary>One value's row in an IO view's list: its ID, the row (null while hidden) and the row text last shown.</summary>
    internal class LVIHelper
    {
        public uint ID;
        public ListViewItem LIViIt;
        public string Entry = "";
    }
}
