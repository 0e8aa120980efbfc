using System;

namespace DRASATOR.CommDTM.Firmware
{
    /// <summary>
    /// Tells whether a workstep transfers firmware or parameters.
    /// </summary>
    public enum FirmwareWorkstepType
    {
        Firmware,

        Parameter
    }

    /// <summary>
    /// Enumeration of possible "Worksteps" - the actual index in the list.
    /// It defines x subordinate "Worksteps contained in one main workstep.
    /// Example: WorkstepId.Drives contains the 2 subordinate worksteps "WorkstepId.DriveFirmware" and "WorkstepId.DriveParameter".
    /// </summary>
    public enum WorkstepId : int
    {
        /// <summary>
        /// The values up to 0xF0 are bit masks, and each group value is the OR of its sub-steps,
        /// for example Drives 0x0C equals 0x08 plus 0x04.
        /// </summary>
        System                  = 0x7fffffff,

        HMI                     = 0x000000F0,

        HMIFirmware             = 0x00000080,
        HMIParameter            = 0x00000040,
        HMIHelp                 = 0x00000020,
        HMIUnit                 = 0x00000010,

        Drives                  = 0x0000000C,

        DriveFirmware           = 0x00000008,
        DriveParameter          = 0x00000004,

        Fieldbusses             = 0x00000003,

        FieldbusFirmware        = 0x00000002,
        FieldbusParameter       = 0x00000001,

        /// <summary>
        /// Values from 0x100 upward are distinct codes in the second byte, not combined bits.
        /// </summary>
        Normal                  = 0x00000100,

        SafeModeAll             = 0x00000200,

        SafeMode                = 0x00000300, // Obsolete for WIN 7        

        BootMode                = 0x00000400,

        Fieldbus                = 0x00000500,

        SetServerGuardTime      = 0x00000600,

        Reset                   = 0x00000700,

        KeepParameterValuesStart = 0x00000800,

        KeepParameterValuesEnd   = 0x00000900,


        DeviceUnits             = 0x7FFF0000
    }
}
