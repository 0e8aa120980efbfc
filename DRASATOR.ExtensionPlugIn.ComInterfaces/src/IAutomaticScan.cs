/*
 * COM-visible contract under a fixed interface ID for an automatic scan: a serial port setting,
 * connection and activity state, building the topology, and passing in ping information.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("B6861AF4-EC4F-459E-B555-19CA0B0F3FDE")]
    public interface IAutomaticScan
    {
        string COMPort { get; set; }
        bool DeviceConnected { get; }
        bool IsAutomaticScanActive { get; set; }
        bool BuildTopology();
        void SetPingInformation(string pingInformation);
    }
}
