/*
 * Contract for a channel that queues device jobs, refreshes and returns its device table, and
 * supplies a firmware zip file manager.
 */
using Ixmetia.DTMKit.Engine.Channel;
using DRASATOR.BusinessModel.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;


namespace DRASATOR.DTMLib
{
    public interface IChannel
    {
        void AddDeviceJob(DeviceJob deviceJob);
        bool UpdateDeviceTable();
        IDevices GetDeviceTable();
        IFirmwareZipfileManager GetFirmwareZipfileManager();
    }
}
