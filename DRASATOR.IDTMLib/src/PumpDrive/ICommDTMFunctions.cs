using DRASATOR.IDTMLib.Kernel;

namespace DRASATOR.IDTMLib.PumpDrive
{
    /// <summary>
    /// [ReplacedBy(TunnelProtocolDtmFunctions)]
    /// Device Interface for a PumpDrive
    /// </summary>
    [System.Obsolete]
    public interface ICommDTMFunctions
    {
        /// <summary>
        /// Compares connected devices to the devices which are defined in the projected CommDevDevice
        /// </summary>
        void CompareConnectedDevicesToProjectedDevices(IKSBSubDevice[] subDevices);
    }
}
