/*
 * Executes a Reset command by writing a single coil on the addressed module. The device address
 * selects the module type, the module type selects the reset coil, and the base frame builder and
 * request path send it. After the request a wait form is shown. If WaitAfter is positive, the
 * calling thread then sleeps that many seconds.
 */
using System;
using System.Threading;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using Ixmetia.ProtocolContract;
using FunctionCodes = DRASATOR.PumpDriveLib.Devices.Fieldbus.FunctionCodes;
using Parameter = Ixmetia.ProtocolContract.Parameter;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel.HighLevelExecuter
{
    public class ResetExecuterReel : HighLevelCommandExecuterReel
    {
        public ResetExecuterReel(
            DeviceIOHandlerReel deviceIOHandlerReel,
            DeviceTable deviceTable,
            Kernel kernel,
            SerialDriverSettings ioAndDriverSettings) :
            base(deviceIOHandlerReel, (int)FunctionCodes.WriteSingleCoil, deviceTable, kernel)
        {
        }

        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            var resetCommand = highLevelCommand as Reset;
            // Commands of any other type are silently ignored.
            if (resetCommand != null)
            {
                Parameter p = new Parameter();
                p.DeviceAddress = resetCommand.DeviceAddress;
                // Example: device address 10 maps to Fieldbus and so to coil 0x1F, while address
                // 247 maps to HMI and coil 0x10. Any other address, such as 7 or 8, throws before
                // anything is sent.
                p.InternalId = ResetRegisterOfModule(Type(resetCommand.DeviceAddress));
                p.Name = "System reboot";
                ReelRequestFrame reelRequestFrame = BuildReelRequestFrame(p);

                ExecuteReelRequest(reelRequestFrame, p, resetCommand, protocolSettings);

                // The wait form is shown even when the request added an error to the command.
                ShowWaitForm(resetCommand);

                if (resetCommand.WaitAfter > 0)
                {
                    // Blocks the calling thread for WaitAfter seconds.
                    Thread.Sleep(new TimeSpan(0, 0, resetCommand.WaitAfter));
                }
            }
        }

        private static IDTMLib.DeviceInformation.ModuleType Type(int busId)
        {
            IDTMLib.DeviceInformation.ModuleType moduleType;
            // Drives are accepted at addresses 1 to 6 and fieldbus modules at 9 to 14.
            if (busId >= 1 && busId <= 6)
            {
                moduleType = (IDTMLib.DeviceInformation.ModuleType.Drive);
            }
            else if (busId >= 9 && busId <= 14)
            {
                moduleType = (IDTMLib.DeviceInformation.ModuleType.Fieldbus);
            }
            else if (busId == 247)
            {
                moduleType = (IDTMLib.DeviceInformation.ModuleType.HMI);
            }
            else
            {
                throw new Exception(string.Format("Device address '{0}' is out of the expected range.", busId));
            }

            return moduleType;
        }

        private static uint ResetRegisterOfModule(IDTMLib.DeviceInformation.ModuleType moduleType)
        {
            // Drive and fieldbus modules share the same reset coil; only the HMI uses a different
            // one.
            switch (moduleType)
            {
                case IDTMLib.DeviceInformation.ModuleType.Drive:
                    return 0x1F;

                case IDTMLib.DeviceInformation.ModuleType.Fieldbus:

                    return 0x1F;

                case IDTMLib.DeviceInformation.ModuleType.HMI:
                    return 0x10;

                default:
                    throw new Exception(string.Format("Module type '{0}' is out of the expected range.", (uint)moduleType));
            }
        }
    }
}
