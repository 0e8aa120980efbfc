/*
 * Hooks the kernel's DTM state-change event to the inherited OnOnlineStateChanged handler in Init
 * and unhooks it on disposal, so Init must run before disposal.
 */
using DRASATOR.DeviceControlsLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.PumpControlDeviceControlsLib
{
    public class PumpControlDataSetManager : DataSetManager
    {
        public PumpControlDataSetManager(DTMLib.DTMBO bo, ViewManager viewManager)
            : base(bo, viewManager)
		{
		}

        public override void Init()
        {
            mKernel.DTMStateChanged += new DTMStateChangedDelegate(OnOnlineStateChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A freshly created delegate still removes the one added in Init, because
                // delegates compare equal by target and method.
                mKernel.DTMStateChanged -= new DTMStateChangedDelegate(OnOnlineStateChanged);
            }
            base.Dispose(disposing);
        }
    }
}
