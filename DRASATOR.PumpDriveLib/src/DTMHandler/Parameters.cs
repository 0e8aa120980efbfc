/*
 * Sets up pump drive parameter handling. The constructor gives the base class a pump drive
 * parameter manager and an online manager, then links the online manager to the manager the base
 * class exposes. The device description manager is chosen from the protocol of the kernel's device
 * type.
 */
using System;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Localisation;

namespace DRASATOR.PumpDriveLib.DTMHandler
{
    public class Parameters : DTMLib.Parameters
    {
        public Parameters(Ixmetia.DTMKit.DTMBObase bo, Ixmetia.Common.Localization.ILocalizationManager localization) : base(bo, new PumpDriveLib.Parameter.Manager(bo, localization), new PumpDriveLib.Parameter.OnlineManager(bo))
        {
            ((PumpDriveLib.Parameter.OnlineManager)base.OnlineManager).SetManager(base.DRASATORManager);
        }

        public override DeviceDescriptionManager CreateDeviceDescriptionManager(DRASATOR.DTMLib.DTMBO bo)
        {
            // XML is the starting loader type, and only the ReelModbus branch changes it.
            var paramRequestType = DTMLib.Parameter.ParameterLoaderType.XML;
            switch (((DRASATOR.DTMLib.Engine.Kernel)bo.Kernel).DRASATORDeviceType.DeviceProtocol)
            {
                // Reel devices read parameters from the binary; the ternary only ever sees XML here,
                // so it always yields Binary.
                case DeviceProtocolType.ReelModbus:
                    // only change unknown state
                    paramRequestType = paramRequestType == DTMLib.Parameter.ParameterLoaderType.XML ? DTMLib.Parameter.ParameterLoaderType.Binary : paramRequestType;
                    return new PumpDriveLib.Parameter.DeviceDescriptionManager(bo, paramRequestType);
                // DRASATOR Modbus keeps the loader type XML.
                case DeviceProtocolType.DrasatorModbus:
                    return new PumpDriveLib.Parameter.DeviceDescriptionManager(bo, paramRequestType);
                // Any other protocol is rejected.
                default:
                    // The message text is formatted with the protocol value that is not supported.
                    throw new ArgumentOutOfRangeException(string.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_PROTOCOL_VALUE_NOT_SUPPORTED_FOR_PD"), ((DRASATOR.DTMLib.Engine.Kernel)bo.Kernel).DRASATORDeviceType.DeviceProtocol));
            }
        }
    }
}
