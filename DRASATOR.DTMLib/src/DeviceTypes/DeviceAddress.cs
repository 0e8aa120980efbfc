using System;

namespace DRASATOR.DTMLib.DeviceTypes
{
    /// <summary>
    /// Bus address of a sub device: the HMI of a pump drive is the CAN bus master and is addressed
    /// by its CAN id, every other module by its user id.
    /// </summary>
    [Serializable]
    public class DeviceAddress
    {
        public DeviceAddress(int deviceAddress)
            : this(deviceAddress, false)
        {
        }

        public DeviceAddress(int id, bool isHmiOfPumpDrive)
        {
            IsHmiOfPumpDrive = isHmiOfPumpDrive;
            if (isHmiOfPumpDrive)
            {
                CanId = id;
            }
            else
            {
                UserId = id;
            }
        }

        public bool IsHmiOfPumpDrive { get; }

        public int CanId { get; set; }

        public int UserId { get; set; }

        /// <summary>The id the device answers to on the bus.</summary>
        public int BusId => IsHmiOfPumpDrive ? CanId : UserId;

        public override bool Equals(object obj)
        {
            return obj is DeviceAddress other && other.IsHmiOfPumpDrive == IsHmiOfPumpDrive && other.CanId == CanId && other.UserId == UserId;
        }

        public override int GetHashCode() => BusId;

        public override string ToString() => BusId.ToString();
    }
}
