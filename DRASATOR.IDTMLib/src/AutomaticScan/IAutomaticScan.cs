/*
 * IAutomaticScan builds a topology and reports whether a device is connected. IAutomaticScan2 adds
 * an active flag and takes ping data. IAutomaticScan3 adds a COM port setting.
 */
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.IDTMLib.AutomaticScan
{
    public interface IAutomaticScan
    {
        bool BuildTopology();

        bool DeviceConnected { get; }
    }

    public interface IAutomaticScan2 : IAutomaticScan
    {
        bool IsAutomaticScanActive { get; set; }

        void SetPingInformation(PingInformation pingInformation);
    }

    public interface IAutomaticScan3 : IAutomaticScan2, IAutomaticScan
    {
        string COMPort { get; set; }
    }
}
