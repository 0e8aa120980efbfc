/*
 * Event data holding the device address and protocol settings of an I/O request, filled by the
 * constructor; both properties have public setters, so a handler can overwrite them.
 */
using DRASATOR.DTMLib.Communication;
using System;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
    internal class BeforeExecutingIORequestEventArgs : EventArgs
    {
        public int DeviceAdressCurrentRequest { get; set; }
        public ProtocolSettings ProtocolSettings { get; set; }

        public BeforeExecutingIORequestEventArgs(int deviceAdressCurrentRequest, ProtocolSettings protocolSettings)
        {
            DeviceAdressCurrentRequest = deviceAdressCurrentRequest;
            ProtocolSettings = protocolSettings;
        }
    }
}
