using DRASATOR.DTMLib;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// This table entry is for the Measurement Unit
    /// </summary>
    public class DeviceTableEntryUnit : DeviceTableEntryHmi
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="busId">Bus ID No. from the device</param>
        public DeviceTableEntryUnit(int busId)
            : base(busId)
        {

        }
    }
}
