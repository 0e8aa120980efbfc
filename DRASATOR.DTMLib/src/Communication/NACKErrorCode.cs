namespace DRASATOR.DTMLib.Communication
{
    public enum NACKErrorCode
    {
        /// <summary>
        /// -1 marks the absence of a NACK. Device codes run from 0x1 to 0x0a.
        /// </summary>
        NO_NACK = -1,
        UNKNOWN_COMMAND = 0x1,
        PARAM_OUT_OF_RANGE = 0x2,
        BUSY = 0x3,
        NOT_LOGGED_IN = 0x4,
        COMMAND_NOT_YET_IMPLEMENTED = 0x5,
        BIN_MESSAGE_CRC_FAIL = 0x6,
        BIN_WRITE_FAILED = 0x7,
        BIN_READ_FAILED = 0x8,
        INTERNAL_ERROR = 0x9,
        ID_NOT_FOUND = 0x0a,
        // Device is in its configuration level; the code is this project's own, no device data in the tree gives it.
        NACK_DevInCfgLvl = 0x0b,
        // The Modbus-based protocols map their exception codes onto these (also this project's own codes).
        ACCESS_DENIED = 0x0c, // read-only, interlocked or refused while the pump runs
        TIMEOUT = 0x0d,
        UNDEFINED = 0x0e, // an exception code without a mapping
        // The request failed without a NACK (no or bad answer); comm DTM, this project's own code.
        UNKOWN_IO_ERROR = 0x0f
    }
}
