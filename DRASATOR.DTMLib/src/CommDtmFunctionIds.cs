/*
 * Numeric function identifiers from 1002 to 1006, with MaxId set to 1010 above them.
 */
namespace DRASATOR.DTMLib
{
    public enum CommDtmFunctionIds
    {
        FirmwareUpdate = 1002,
        FirmwareUpdateServiceM = 1003,
        FirmwareDialogSelection = 1004,
        ShowMappingTable = 1005,
        DeviceFileUpdater = 1006,
        MaxId = 1010
    }
}
