using System.Windows.Forms;

namespace Ixmetia.DTMKit.Controls.BasicControls
{
    /// <summary>The tooltip of the toolkit's controls, shown also on inactive windows.</summary>
    public class OurToolTip : ToolTip
    {
        public OurToolTip()
        {
            ShowAlways = true;
        }
    }
}
