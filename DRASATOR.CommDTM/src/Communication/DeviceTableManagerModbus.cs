/*
 * Base class for Modbus device-table managers that keeps the driver's encryption settings current
 * and turns a 32-bit device-presence mask into CAN ids. The constructor sets up encryption without
 * device identity, and the settings are applied again with the id and serial number once these
 * become known.
 */
using System;
using System.Collections;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using DRASATOR.CommDTM.DeviceTypes.PumpMeter;
using Kernel = DRASATOR.DTMLib.Engine.Kernel;

namespace DRASATOR.CommDTM.Communication
{
    public abstract class DeviceTableManagerModbus : DeviceTableManagerCommon
    {
        readonly IDriver mDriver;

        protected DeviceTableManagerModbus(DeviceProtocolType deviceProtocolType, Ixmetia.DTMKit.Trace.KitLogger ioLogger, Kernel kernel, IDriver driver)
            : base(deviceProtocolType, ioLogger, kernel)
        {
            mDriver = driver;
            DrasatorModbusEncryption.SetEncryptionSettings(mDriver, Settings.A, Settings.B, Settings.S, null, null);

        }

        protected override void OnEncryptionInformationAvailable(string serialNumber, int deviceId)
        {
            base.OnEncryptionInformationAvailable(serialNumber, deviceId);
            DrasatorModbusEncryption.SetEncryptionSettings(mDriver, Settings.A, Settings.B, Settings.S, (uint)deviceId, serialNumber);
        }
        
        /// <summary>
        /// Bit n of the mask, counted from the least significant bit as 0, becomes id n; for
        /// example, 5 (binary 101) yields [0, 2]. The binary string is padded to 32 characters and
        /// walked from its last character, so index follows the bit position. A mask of 0 yields an
        /// empty array.
        /// </summary>
        protected override int[] ExtractCanIds(uint foundDevices)
        {
            ArrayList foundCanIds = new ArrayList();

            string foundDevicesAsBinary = Convert.ToString(foundDevices, 2);
            foundDevicesAsBinary = foundDevicesAsBinary.PadLeft(32, '0');

            int index = 0;

            for (int i = foundDevicesAsBinary.Length - 1; i >= 0; i--)
            {
                if (foundDevicesAsBinary.Substring(i, 1).Equals("1"))
                {
                    foundCanIds.Add(index);
                }
                index++;
            }
            foundCanIds.Sort();

            if (foundCanIds.Count == 0) return new int[0];

            return (int[])foundCanIds.ToArray(typeof(int));
        }


    }
}
