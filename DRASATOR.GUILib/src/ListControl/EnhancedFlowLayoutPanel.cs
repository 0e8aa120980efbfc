using System.Windows.Forms;

namespace DRASATOR.GUILib.ListControl
{
    /// <summary>The scrolling panel that holds the parameter list's rows.</summary>
    public class EnhancedFlowLayoutPanel : FlowLayoutPanel
    {
    }
}
