/*
 * Names the numeric fieldbus constants used across the library: register offsets, coil on/off
 * values, function codes, file type codes, and the coil addresses for HMI keys and alarm
 * acknowledgement. Each enum fixes its underlying type: ushort for registers and on/off values,
 * byte for function codes, and int for file types and coils. This lets a cast to that type yield
 * the listed number unchanged for framing.
 */
namespace DRASATOR.PumpDriveLib.Devices.Fieldbus
{
    /// <summary>
    /// Provides a list of registers offsets.
    /// </summary>
    public enum Registers : ushort
    {
        // Drive registers
        StartStopDrive = 0x0002,
        BootMode = 0x0800,
        SafeMode = 0x001D,
        /// <summary>
        /// SystemReboot shares 0x0010 with SoftwareVersion and SoftwareVersionDrive. ToString on
        /// that value may therefore return any of these names, and a switch cannot have a case for
        /// more than one of them.
        /// </summary>
        SystemReboot = 0x0010,
        SystemRebootFieldbus = 0x001F,
        NetworkManager = 0x40E0,
        ServerGuardTime = 0x40E2,
        SerialNumber = 0x0000,
        SoftwareVersion = 0x0010,
        DeviceType = 0x0018,
        DeviceTypeCode = 0x0050,
        /// <summary>
        /// BinFileVersion and BinfileVersionDrive are both 0x0052. They are the same value to any
        /// comparison.
        /// </summary>
        BinFileVersion = 0x0052,
        BinFileLength = 0x005A,
        BinFileChksum = 0x0058,
        DetectAdvancedHMI = 0x4030,
        Progr1 = 0x0054,
        Progr2 = 0x0056,
        RotationSpeed = 0x400C,
        CosPi = 0x400E,
        Capacity = 0x403C,
        Current = 0x400A,
        StatusRegister = 0x4440,
        Language = 0x4000,
        AlarmHistory = 0x4432,
        Alarm = 0x4442,
        Warning = 0x4444,
        HMIServerIds = 0x443E,
        UserIDPumpDrive = 0x412A,
        UserIDFieldbus = 0x40EA,
        FluxReduction = 0x410C,
        DelayTimeForFluxReduction = 0x4034,
        DigitalInputs = 0x440E,
        HMIDriveCanID = 0x443A,
        TripReset = 0x4603,
        FactoryResetDrive = 0x4619,
        FactoryResetHMI = 0x460F,
        /// <summary>
        /// FactoryResetHMI and FactoryResetFieldbus are both 0x460F, so code cannot tell them apart
        /// once they are converted to a number.
        /// </summary>
        FactoryResetFieldbus = 0x460F,
        StartLearnProfile = 0x4611,
        NumberOfPumps = 0x1220,
        FirmwareVersion = 0x3960,
        UserIdLON = 0x7010,

        //Device spacific registers
        UserIdProfibus = 0x8012,
        FoundDevices = 0x5070,
        ActiveDevice = 0x5074,

        SerialNumberDrive = 0x0001,
        SerialNumberLON = 0x7100,
        SerialNumberProfibus = 0x8201,

        DeviceTypeCodeDrive = 0x0051,
        DeviceTypeCodeLON = 0x7103,
        DeviceTypeCodeProfibus = 0x8204,

        DeviceTypeCodeHmi = 0x5072,
        SerialNumberHmi = 0x3900,

        ServerGuardTimePDInsourcing = 0x30E2,

        BinfileVersionDrive = 0x0052,
        BinfileVersionLON = 0x7104,
        BinfileVersionProfibus = 0x8205,

        SoftwareVersionDrive = 0x0010,
        SoftwareVersionLON = 0x7101,
        SoftwareVersionProfibus = 0x8202, 
    }

    /// <summary>
    /// Provides a list of registers On/Off values.
    /// </summary>
    public enum RegisterOnOff : ushort
    {
        /// <summary>
        /// In Modbus, write single coil accepts only 0xFF00 for on and 0x0000 for off.
        /// </summary>
        On = 0xFF00,
        Off = 0x0000
    }

    /// <summary>
    /// Provides a list of fieldbus function codes.
    /// </summary>
    public enum FunctionCodes : byte
    {
        /// <summary>
        /// The codes 3, 5 and 16 are the standard Modbus codes for reading holding registers,
        /// writing a single coil and writing multiple registers.
        /// </summary>
        WriteSingleCoil        = 5,
        ReadHoldingRegisters   = 3,
        WriteMultipleRegisters = 16,

        // File transfer
        StartDownloadFile = 66,
        DownloadFile = 67,
        EndDownloadFile = 68,
        UploadFile = 69,

        // Reel weighing requests (comm DTM's DeviceIOHandlerReel); no part gives their codes:
        // this project's own, from Modbus's user-defined range.
        NETWEIGHTREQUEST = 100,
        DEVIATIONTORARED = 101,
        CURRENTWEIGHTREQUEST = 102,
        EXPERTTESTFORLINEARITY = 103,
    }

    /// <summary>
    /// Provides a list of file types.
    /// </summary>
    public enum Filetype
        : int
    {
        DeviceBinary = 1,
        HelpFile = 16,
        DeviceFW1 = 17,
        /// <summary>
        /// DeviceFW2 has no explicit value, so it takes 18, one more than DeviceFW1.
        /// </summary>
        DeviceFW2,
        UnitFile = 21,
    }

    /// <summary>
    /// Provides a list of coil addresses.
    /// </summary>
    public enum CoilAddress : int
    {
        KeyOperational = 0x0040,
        KeyDiagnostic = 0x0041,
        KeySettings = 0x0042,
        KeyInformation = 0x0043,
        KeyUp = 0x0044,
        /// <summary>
        /// The values do not follow the order of declaration. KeyDown is 0x48, while KeyEsc, KeyOk
        /// and KeyHelp take 0x45 to 0x47.
        /// </summary>
        KeyDown = 0x0048,
        KeyOk = 0x0046,
        KeyEsc = 0x0045,
        KeyHelp = 0x0047,
        KeyManual = 0x0049,
        KeyOff = 0x004A,
        KeyAuto = 0x004B,
        KeyFunction = 0x004C,

        // Faults
        AcknowledgeAllAlarms = 0x0007,
        AckFirstAlarm = 0x0020
    }

}
