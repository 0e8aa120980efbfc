/*
 * Holds three static byte arrays exposed at assembly scope through the class itself; instances
 * carry no state and the constructor does nothing.
 */
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.DeviceTypes.PumpMeter
{
    class Settings
    {
        public Settings()
        {
        }

        /// <summary>
        /// Five bytes long, while A and B below each hold six.
        /// </summary>
        internal static readonly byte[] S = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 };

        internal static readonly byte[] A = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        internal static readonly byte[] B = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    }
}
