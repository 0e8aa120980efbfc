/*
 * Holds the object values collected by an extended device-identification read, keyed by one-byte
 * object id. It also carries flags telling whether the read succeeded and whether any object was
 * found. The reader adds each decoded object as it parses a response, and callers then query
 * values by id.
 */
using System.Collections.Generic;

namespace DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands
{
    public class ExtendedDeviceIdentificationReponse
    {
        private Dictionary<byte, string> DevicIdentificationInfo
        {
            get;
            set;
        }

        public bool ObjectsFound
        {
            get;
            set;
        }

        public bool Succeeded
        {
            get;
            set;
        }

        public ExtendedDeviceIdentificationReponse()
        {
            DevicIdentificationInfo = new Dictionary<byte, string>();
        }

        public bool AddDeviceIdentificationInfo(byte objectId, string identificationInfo)
        {
            // The first value stored for an id is kept; a repeated id is ignored and reported by
            // returning false.
            if (!DevicIdentificationInfo.ContainsKey(objectId))
            {
                DevicIdentificationInfo.Add(objectId, identificationInfo);
                return true;
            }
            return false;
        }

        public string GetDeviceIdentificationInfo(byte objectId)
        {
            if (DevicIdentificationInfo.ContainsKey(objectId))
            {
                return DevicIdentificationInfo[objectId];
            }
            // A missing id yields an empty string rather than null, so only ObjectIdExists tells
            // it apart from a stored empty value.
            return "";
        }

        public bool ObjectIdExists(byte objectId)
        {
            return DevicIdentificationInfo.ContainsKey(objectId);
        }

        public List<byte> AvailableObjectIds
        {
            get
            {
                return new List<byte>(DevicIdentificationInfo.Keys);
            }
        } 

    }
}
