/*
 * Exposes the single OPC device table through the device-list interfaces and answers each query
 * from base-class state. The connection, availability and completion flags come straight from the
 * base fields that DeviceTableManagerOpc sets when it builds the table. The bootmode check always
 * answers false, and the user-ID uniqueness check always answers true.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.OPC.Communication
{
    public class DeviceTableOpc : DeviceTable, IDevices5, IDevices4, IDevices3, IDevices2, IDevices
    {
        public DeviceTableOpc() : base(DeviceProtocolType.Opc)
        {
           
        }

        /// <summary>
        /// Declared with new, so a caller holding a base-class reference gets the base member, not
        /// this one.
        /// </summary>
        public new IMotorParameters MotorParameters
        {
            get
            {
                return base.FirmwareMotorParameters;
            }
        }

        /// <summary>
        /// Ignores every argument and reports the table-wide connection flag.
        /// </summary>
        public new bool CheckIsDeviceConnected(ModuleType moduleType, HMIType hmiType,
            FieldbusModuleType fieldbusModuleType, int deviceId, string productId, int busId)
        {
            return base.DeviceConnected;
        }

        public DeviceProtocolType DeviceProtocolType
        {
            get
            {
                return base.ProtocolType;
            }
        }

        public IDevice[] Devices
        {
            get
            {
                return base.GetAllDevices();
            }
        }

        /// <summary>
        /// deviceType does not filter anything; all devices are returned.
        /// </summary>
        public IDevice[] GetDevices(int deviceType)
        {
            return base.GetAllDevices();
        }

        /// <summary>
        /// Ignores busId and returns the first device, so the table must hold at least one entry;
        /// DeviceTableManagerOpc.CreateDeviceTable adds exactly one. An empty array would throw
        /// IndexOutOfRangeException.
        /// </summary>
        public IDevice GetDevice(int busId)
        {
            return base.GetAllDevices()[0];
        }

        public bool CheckUserIdsUnique()
        {
            return true;
        }

        public bool CheckIsDeviceConnected(int deviceType, string productId, int busId)
        {
            return base.DeviceConnected;
        }

        public bool IsDeviceConnected
        {
            get
            {
                return base.DeviceConnected;
            }
        }

        public bool CheckDeviceInBootmode()
        {
            return false;
        }

        public bool InformationCompleted
        {
            get
            {
                return base.IsCompleted;
            }
        }

        public bool IsAvailable
        {
            get
            {
                return base.Available;
            }
        }
    }
}
