using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Identification values read from the device. The SubVersion object stays null unless it is
    /// filled.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class DeviceInformation : Command
    {
        /// <summary>
        /// Serial Number
        /// </summary>
        [DataMember]
        public Int64 SerialNumber;

        /// <summary>
        /// Product ID
        /// </summary>
        [DataMember]
        public Int64 ProductID;

        /// <summary>
        /// Device ID
        /// </summary>
        [DataMember]
        public Int64 DeviceID;

        /// <summary>
        /// Subversion string
        /// </summary>
        [DataMember]
        public SVNInformation SubVersion;

        /// <summary>
        /// Product string
        /// </summary>
        [DataMember]
        public string ProductString;

        /// <summary>
        /// Firmware version
        /// </summary>
        [DataMember]
        public string FirmwareVersion;
    }

    /// <summary>
    /// This class contains information about the used SVN version of the device
    /// </summary>
    [Serializable]
    [DataContract()]
    public class SVNInformation
    {
        /// <summary>
        /// Information of the repositories URL. (See. Tortoise SVN "repro-browser")
        /// </summary>
        [DataMember]
        public string URL;

        /// <summary>
        /// Information about the current build. (See. Tortoise SVN "repro-browser")
        /// </summary>
        [DataMember]
        public string Build;

        /// <summary>
        /// Information about the build data. (See. Tortoise SVN "repro-browser")
        /// </summary>
        [DataMember]
        public DateTime Date;
    }
}
