/*
 * Function identifiers from 10 to 21 with MaxId at 1000, below the CommDtmFunctionIds values that
 * start at 1002.
 */
namespace DRASATOR.DTMLib
{
    public enum StandardFunctionIds
    {
        Configuration = 10,
        OnlineConfiguration = 11,
        HMIOnline = 12,
        HMI = 13,
        TrendView = 14,
        DeviceAlerts = 15,
        CompareToDefaultValues = 16,
        CompareToDeviceValues = 17,
        CompareDefaultToDeviceValues = 18,
        DTM2PrintControl = 19,
        EnhancedDTMGUI = 20,
        CyclicalParameterUpload = 21,
        MaxId = 1000,
    }
}
