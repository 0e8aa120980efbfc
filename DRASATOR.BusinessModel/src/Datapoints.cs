namespace DRASATOR.BusinessModel.Datapoints
{
    // Function ids the DRASATOR Modbus stage functions are mapped by; the values are this project's own assignment.
    public enum Datapoints : uint
    {
        DownloadParameter = 0x5001,
        RelayConfigurationMenu = 0x5002,
        DownloadCommonData = 0x5003,
        EasyAlarmConfigurationMenu = 0x5004,
    }
}
