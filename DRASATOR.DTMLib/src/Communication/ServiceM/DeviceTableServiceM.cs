/*
 * Device table for the ServiceM protocol that keeps main devices in insertion order and answers
 * both the base table's queries and the IDevices interface from that list. Boot-mode checks look
 * only at the first device, and the unique-id checks report true without inspecting devices.
 * Lookups by number and the search for the directly connected device scan the list and return null
 * when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.IDTMLib.DeviceInformation;

using DeviceProtocolType = DRASATOR.IDTMLib.DeviceInformation.DeviceProtocolType;

namespace DRASATOR.DTMLib.Communication.ServiceM
{
    public class DeviceTableServiceM : DeviceTableBase, IDevicesMain
    {
        private readonly List<IDeviceMain3> mTable;
        /// <summary>
        /// Exposes the stored list itself rather than a copy.
        /// </summary>
        public IEnumerable<IDeviceMain3> Devices
        {
            get
            {
                return mTable;
            }
        }

        public DeviceTableServiceM(DeviceProtocolType deviceProtocolType)
            : base(deviceProtocolType)
        {
            mTable = new List<IDeviceMain3>();
        }

        public void Add(IDeviceMain3 mainDevice)
        {
            mTable.Add(mainDevice);
        }

        public override bool CheckIsHmiInBootmode()
        {
            // We assume, that all DeviceMain's of one table have the same information.
            return mTable.Count > 0 && mTable[0].IsInBootloadMode;
        }

        public override bool CheckIsDeviceInBootmode()
        {
            // We assume, that all DeviceMain's of one table have the same information.
            if (mTable.Count > 0)
            {
                // Unlike the HMI check, which reads the main device's own flag, this is true when
                // any module of the first device is in boot mode.
                return mTable[0].Modules.Any(module => module.IsInBootloadMode);
            }
            return false;
        }

        public override bool CheckUserIdsSubdevicesUnique()
        {
            return true;  // Not supported für protocoll ServiceM
        }

        public override int GetDeviceId()
        {
            return DeviceId;
        }

        /// <summary>
        /// Returns the first directly connected device in insertion order, or null when there is
        /// none.
        /// </summary>
        public IDeviceMain GetDeviceDirectlyConnected()
        {
            foreach (var mainDevice in mTable)
            {
                if (mainDevice.IsDirectlyConnected) { return mainDevice; }
            }
            return null;
        }

        /// <summary>
        /// First match by DeviceNumber; IDevices.GetDevice passes its busId here, so a bus id is
        /// looked up as a device number.
        /// </summary>
        private IDeviceMain GetDeviceByDeviceNumber(int deviceNumber)
        {
            return mTable.FirstOrDefault(mainDevice => mainDevice.DeviceNumber == deviceNumber);
        }

        public override string GetProductId()
        {
            return "";
        }


        public override int GetNumberOfDevices()
        {
            return mTable.Count;
        }

        #region Explizit implementing IDevices
        /// <summary>
        /// Builds a new array on every read, so changes to the array do not reach the table.
        /// </summary>
        IDevice[] IDevices.Devices
        {
            get
            {
                List<IDevice> devicelst = new List<IDevice>();
                foreach(var d in mTable)
                {
                    devicelst.Add(d);
                }
                return devicelst.ToArray();
            }
        }

        IDevice[] IDevices.GetDevices(int deviceType)
        {
            throw new NotImplementedException();
        }

        IDevice IDevices.GetDevice(int busId)
        {
            return GetDeviceByDeviceNumber(busId);
        }

        bool IDevices.CheckUserIdsUnique()
        {
            return true;
        }

        /// <summary>
        /// The result depends on deviceType alone: with DeviceId 7, a call with device type 7
        /// returns true whatever productId and busId are.
        /// </summary>
        bool IDevices.CheckIsDeviceConnected(int deviceType, string productId, int busId)
        {
            if (deviceType == this.DeviceId)
            { return true; }
            return false;
        }

        bool IDevices.IsDeviceConnected
        {
            get { return DeviceConnected; }
        }

        bool IDevices.CheckDeviceInBootmode()
        {
            return CheckIsDeviceInBootmode();
        }

        bool IDevices.InformationCompleted
        {
            get { return IsCompleted; }
        }

        bool IDevices.HmiExists
        {
            get { return HmiExists; }
        }

        bool IDevices.IsAvailable
        {
            get { return Available; }
        }



        #endregion implementing IDevices


        /// <summary>
        /// Zero until set; GetDeviceId and CheckIsDeviceConnected both read it.
        /// </summary>
        public int DeviceId { get; set; }


        /// <summary>
        /// Reads the protocol type held by the base table, given to it at construction.
        /// </summary>
        public DeviceProtocolType DeviceProtocolType {
            get { return ProtocolType; }
        }
    }
}
