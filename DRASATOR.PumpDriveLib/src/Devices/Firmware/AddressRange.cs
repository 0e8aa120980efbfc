namespace DRASATOR.PumpDriveLib.Devices.Firmware
{
    /// <summary>
    /// Specifies the firmware address range of a sub device.
    /// </summary>
    public class AddressRange
    {
        /// <summary>
        /// Start address. (Always register address.)
        /// </summary>
        public int From;
        /// <summary>
        /// End address. If IsByteAddress is set to true, it surely is a byte address!
        /// </summary>
        public int To;
        /// <summary>
        /// IsByteAddress.
        /// </summary>
        public bool IsByteAddress;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AddressRange()
        {
            // IsByteAddress keeps its default value, false, in both constructors.
            From = 0;
            To = 0;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="from">Start address.</param>
        /// <param name="to">End address.</param>
        public AddressRange(int from, int to)
        {
            // No check is made that from is less than or equal to to.
            From = from;
            To = to;
        }
    }
}
