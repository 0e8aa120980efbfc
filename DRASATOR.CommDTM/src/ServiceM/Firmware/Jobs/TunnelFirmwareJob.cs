/*
 * Job for the Modbus-tunnelled update. It adds settable response-handling options to the ServiceM
 * job: a fixed response body length, a Modbus sub-function code that the constructor sets to One,
 * and a delegate that judges whether a response's bytes count as successful.
 */
using System;

namespace DRASATOR.CommDTM.ServiceM.Firmware.Jobs
{
    /// <summary>
    /// Firmware job used for the tunneled PumpDrive protocol through modbus.
    /// </summary>
    public class TunnelFirmwareJob : FirmwareJobServiceM
    {
        public int                                      FixedResponseDataBodyLength     { get; set; }
        public DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.SubFunctionCode SubFunctionCode { get; set; }

        /// <summary>
        /// The constructor does not set this delegate, so it stays null unless it is assigned after
        /// construction.
        /// </summary>
        public Func<byte[], bool>                       IsResponseSuccessfulDelegate    { get; set; }


        public TunnelFirmwareJob(string filename, string description, short fileNumber, byte[] data, DRASATOR.DTMLib.Communication.ProtocolTimings protocolTimings)
            : base(filename, description, fileNumber, data, protocolTimings)
        {
            SubFunctionCode = Communication.Modbus.DrasatorModbus.SubFunctionCode.One;
        }
    }
}
