/*
 * Holds fixed strings that DeviceTableManagerOpc returns for OPC identification codes.
 */
namespace DRASATOR.OPC
{
    public class HardCodedParameter
    {
        public const string OPC_FIRMWARE_VERSION = "1";
        public const string OPC_VARIANT_CODE = "0";
        public const string OPC_PARAMETER_SET = "1";
    }
}
