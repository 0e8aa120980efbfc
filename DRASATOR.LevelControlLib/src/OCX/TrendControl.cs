/*
 * Level-control trend view that reuses the shared DTM library trend control without adding
 * members.
 */
using System.Windows.Forms;

using AxTRENDVIEWERLib;
using C1.Win.C1Chart;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.LevelControlLib.OCX
{
    public class TrendControl : DRASATOR.DTMLib.OCX.TrendControl
    {
        public TrendControl()
        {
            
        }
    }
}
