using System;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Localisation;

namespace DRASATOR.PumpDriveLib.DTMHandler
{
    public class Parameters : DTMLib.Parameters
    {
        /// <summary>
        /// The online manager needs the parameter manager built by the base constructor, so it is
        /// wired up here after the base call.
        /// </summary>
        public Parameters(DTMBObase bo) : base(bo, new PumpDriveLib.Parameter.Manager(bo), new PumpDriveLib.Parameter.OnlineManager(bo))
        {
            ((DRASATOR.DTMLib.Parameter.OnlineManager)((PumpDriveLib.Parameter.OnlineManager)base.OnlineManager)).SetManager(base.DRASATORManager);
        }

        public override DeviceDescriptionManager CreateDeviceDescriptionManager(DRASATOR.DTMLib.DTMBO bo)
        {
            var paramRequestType = DTMLib.Parameter.ParameterLoaderType.UNKNOWN;
            switch (((DRASATOR.DTMLib.Engine.Kernel)bo.Kernel).DRASATORDeviceType.DeviceProtocol)
            {
                // Reel devices read parameters from reel; the ternary only ever sees UNKNOWN here,
                // so it always yields READ_REEL.
                case DeviceProtocolType.REEL:
                    // only change unknown state
                    paramRequestType = paramRequestType == DTMLib.Parameter.ParameterLoaderType.UNKNOWN ? DTMLib.Parameter.ParameterLoaderType.READ_REEL : paramRequestType;
                    return new PumpDriveLib.Parameter.DeviceDescriptionManager(bo, paramRequestType);
                // CAN keeps the loader type UNKNOWN.
                case DeviceProtocolType.CAN:
                    return new PumpDriveLib.Parameter.DeviceDescriptionManager(bo, paramRequestType);
                // Modbus and IO-Link are rejected together with any unknown protocol.
                case DeviceProtocolType.MODBUS:
				case DeviceProtocolType.IO_LINK:
                default:
                    throw new ArgumentOutOfRangeException(String.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_PROTOCOL_VALUE_NOT_SUPPORTED_FOR_PD"), ((DRASATOR.DTMLib.Engine.Kernel)bo.Kernel).DRASATORDeviceType.DeviceProtocol));
            }
        }
    }
}
