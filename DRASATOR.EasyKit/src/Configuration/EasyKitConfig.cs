using System;

namespace DRASATOR.EasyKit.Configuration
{
    /// <summary>
    /// Fixed identity values reported for the device. No identification is read from the hardware.
    /// </summary>
    public abstract class EasyKitConfig
    {
        /// <summary>
        /// Also used as the key for the install path and the DTM settings lookup. Device id
        /// identification reports it as hex, which is "E0001".
        /// </summary>
        public const int EASYKIT_DEVICE_ID = 917505;
        public const string EASYKIT_FIRMWARE_VERSION = "1";
        public const string EASYKIT_VARIANT_CODE = "0";
        public const string EASYKIT_PARAMETER_SET = "1";

        public const string EASYKIT_NAME = "EasyKit";

        //String table: write ok
        public const string EASYKIT_WRITE_OK = "EasyKit write command OK";

        //String table: write error
        public const string EASYKIT_WRITE_ERROR = "EasyKit write command error";

        //String table: read error
        public const string EASYKIT_READ_ERROR = "EasyKit read command error";

        //String table: response error
        public const string EASYKIT_RESPONSE_ERROR = "EasyKit response error";

        //easykit xml file name
        public const string EASYKIT_REPORT_XML_FILE = "report.xml";
    }
}
