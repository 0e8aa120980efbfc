using System.Xml.Serialization;

namespace DRASATOR.DTMLib.Configuration
{
    /// <summary>
    /// Everything which is needed for the configuration of the firmware update.
    /// </summary>
    public class FirmwareUpdateSettings
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FirmwareUpdateSettings()
        {
            // Parameter values are kept after a firmware update unless this is set to false.
            EnableKeepParameterValues = true;
        }

        /// <summary>
        /// Flag which decides if parameter values have to be keept after firmware update or not. Default is true.
        /// </summary>
        public bool EnableKeepParameterValues { get; set; }
    }
}
