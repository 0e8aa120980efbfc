/*
 * Pump-drive navigation control with only an empty constructor over DTMLib's NavigationControl.
 */
using System.Windows.Forms;

namespace DRASATOR.PumpDriveLib.OCX {
	public class NavigationControl : DTMLib.OCX.NavigationControl {
        public NavigationControl() {
        }
    }
}
