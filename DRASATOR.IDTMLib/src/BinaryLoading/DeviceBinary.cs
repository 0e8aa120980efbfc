using System.Runtime.Serialization;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.IDTMLib.BinaryLoading
{
    /// <summary>
    /// Identifies the HMI type.
    /// </summary>
    [DataContract]
    public enum HMIType
    {
        /// <summary>
        /// Not a HMI device.
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// Highend HMI device.
        /// </summary>
        [EnumMember]
        Advanced = 3,
        /// <summary>
        /// Basic HMI device.
        /// </summary>
        [EnumMember]
        Basic = 2,
        /// <summary>
        /// Dpm
        /// </summary>
        [EnumMember]
        Dpm = 9,
        /// <summary>
        /// Standard pump control HMI device.
        /// </summary>
        [EnumMember]
        StandardPumpControlHmi = -1,
        // The comm DTM's further HMI kinds; no device data in the tree gives their codes, these are this project's own.
        /// <summary>HMI of the pump drive on DRASATOR Modbus (thermal exchanger with splash coolers).</summary>
        [EnumMember]
        ThermalExchangerWithSplashcoolersBurkert = 10,
        /// <summary>HMi 1300 touch panel: no help and unit files.</summary>
        [EnumMember]
        HMi1300 = 11,
        /// <summary>Backup/restore single unit: no help file.</summary>
        [EnumMember]
        Backup_Restore_Single = 12,
    }

    /// <summary>
    /// Identifies the fieldbus module type.
    /// </summary>
    [DataContract]
    public enum FieldbusModuleType
    {
        /// <summary>
        /// No fieldbus module.
        /// </summary>
        [EnumMember]
        NoFieldbus = -1,
        /// <summary>
        /// LON module.
        /// </summary>
        [EnumMember]
        LON = 4,
        /// <summary>
        /// Profibus module.
        /// </summary>
        [EnumMember]
        Profibus = 5,
        /// <summary>Ethernet card (DeviceTable.HasSameFieldbusses); no part here names its id, 6 follows Profibus.</summary>
        [EnumMember]
        EtherNet = 6,
        // Further modules named by the comm DTM; no part gives their ids, these follow EtherNet.
        [EnumMember]
        BacnetMsTp = 7,
        [EnumMember]
        Modbus = 8,
        [EnumMember]
        HMiTouch1300_Base11 = 9,
    }

    /// <summary>
    /// This class holds all data objects referring to 
    /// an "ILD" DTM 
    /// </summary>
    public class DeviceBinary
    {
        #region public attributes

        public byte[] ParameterFile;

        public byte[] UnitFile;

        public byte[] HelpFile;

        #endregion

        #region public properties

        public bool IsAvailable
        {
            get
            {
                // Only the parameter file decides availability; the unit and help files may be
                // missing.
                if (ParameterFile == null || ParameterFile.Length == 0)
                    return false;
                return true;
            }
        }

        #endregion

        #region constructor

        public DeviceBinary()
        {
            ParameterFile = UnitFile = HelpFile = null;
        }

        #endregion

        #region public functions

        /// <summary>
        /// Compare a other binary object containing this device's informations.
        /// </summary>
        /// <param name="other">The other(new) informations containing binaries.</param>
        /// <returns>Returns whether the other Binary equals to this information's binary content.</returns>
        public bool Compare(DeviceBinary other)
        {
            // no own binary content?
            if (!IsAvailable)
                return false;

            // Assumes other is not null; a null argument throws.
            return Compare(ParameterFile, other.ParameterFile)
            && Compare(UnitFile, other.UnitFile)
            && Compare(HelpFile, other.HelpFile);
        }

        #endregion

        #region private functions

        private bool Compare(byte[] oldBinary, byte[] newBinary)
        {
            // Null and empty arrays count as the same, both having size 0.
            int oldBinarySize = (oldBinary == null) ? 0 : oldBinary.Length;
            int newBinarySize = (newBinary == null) ? 0 : newBinary.Length;

            if (oldBinarySize == 0 && newBinarySize == 0)
                return true;

            // After this both sizes are equal and greater than zero, so both arrays are non-null
            // in the loop.
            if (oldBinarySize != newBinarySize)
                return false;

            for (int i = 0; i < oldBinary.Length; i++)
                if (oldBinary[i] != newBinary[i])
                    return false;
            return true;
        }

        #endregion
    }

    public class DeviceBinary2 : DeviceBinary
    {
        /// <summary>
        /// Marked as an error, so any call to this constructor fails to compile.
        /// </summary>
        [System.Obsolete("This constructor is not valid any more since CommDTM 2.2 beta17 and DTM Generator 1.3 beta8.", true)]
        public DeviceBinary2()
        {
            //binary file loaded via pp file
            LoadedViaMotorParameters = true;
        }

        /// <summary>
        /// The three version and load-source values are set together so none is left at its
        /// default.
        /// </summary>
        public DeviceBinary2(long binfileVersion, string softwareVersion, bool loadedViaMotorParameters)
        {
            BinfileVersion = binfileVersion;
            SoftwareVersion = softwareVersion;
            LoadedViaMotorParameters = loadedViaMotorParameters;
        }

        /// <summary>
        /// Register Binfile version of loaded Binary. (from selected DTM)
        /// </summary>
        public long BinfileVersion { get; set; }

        /// <summary>
        /// if SoftwareVersion is NULL, HMISoftwareVersion of active DTM should be used through IDevice (PP 7.1.2/ Spont. Version Set&besch/ "Ric.ses.info"
        /// </summary>
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Identify weather the binary file loaded via motor parameters (PP 7.1.2 file name: CTMIllegalParameterInformations)
        /// </summary>
        public bool LoadedViaMotorParameters { get; set; }
    }
}
