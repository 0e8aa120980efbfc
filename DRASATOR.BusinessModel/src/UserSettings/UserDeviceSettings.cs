/*
 * Holds one device's user settings as a data contract and compares them by value over the device
 * id, the upload delay and the nested process value settings.
 */
using System.Runtime.Serialization;

namespace DRASATOR.BusinessModel.UserSettings
{
    [DataContract(Namespace = "")]
    public class UserDeviceSettings
    {
        [DataMember]
        public int? DeviceId { get; set; }

        [DataMember]
        public int CyclicUploadDelayInMs { get; set; }

        [DataMember]
        public ProcessValuesSettings ProcessValuesSettings { get; set; }

        protected bool Equals(UserDeviceSettings other)
        {
            // The static object.Equals call counts two null settings as equal and one null as
            // unequal; otherwise it calls ProcessValuesSettings' own value comparison.
            return DeviceId == other.DeviceId && CyclicUploadDelayInMs == other.CyclicUploadDelayInMs && Equals(ProcessValuesSettings, other.ProcessValuesSettings);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((UserDeviceSettings)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null DeviceId and a DeviceId of 0 both hash to 0, but Equals still tells them
                // apart.
                var hashCode = DeviceId.HasValue ? DeviceId.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ CyclicUploadDelayInMs;
                hashCode = (hashCode * 397) ^ (ProcessValuesSettings != null ? ProcessValuesSettings.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
