/*
 * Wraps a device instance and gives it a display name that falls back to the instance's serial
 * number until a non-empty name is assigned.
 */
using DRASATOR.BusinessModel;

namespace DRASATOR.DTMPumpDrive2Views
{
    public class DeviceDescription
    {
        private readonly DeviceInstance mDeviceInstance;
        private string mDeviceName = "";
        public DeviceDescription(DeviceInstance deviceInstance)
        {
            mDeviceInstance = deviceInstance;
        }

        public string SerialNumber
        {
            get
            {
                return mDeviceInstance.SerialNumber;
            }
        }

        public string DeviceName
        {
            get
            {
                // The empty initial value means no name was set, and assigning an empty string
                // later brings back the serial-number fallback; null is not equal to "" and is
                // returned as is.
                if (mDeviceName == "")
                {
                    return SerialNumber;
                }
                return mDeviceName;
            }
            set
            {
                mDeviceName = value;
            }
        }

        /// <summary>
        /// Returns the resolved name, including the serial-number fallback.
        /// </summary>
        public override string ToString()
        {
            return this.DeviceName;
        }

    }
}
