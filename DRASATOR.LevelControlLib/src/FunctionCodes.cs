using System;

namespace DRASATOR.LevelControlLib
{
    /// <summary>
    /// DTM to Device communication Commands, Independent of  service protocol (SPI or Rs232).  
    /// must match the defines in Protocol.h of the device firmware.
    /// </summary>
    public enum FunctionCodes
    {
        ACK = 1, // Positive acknowledgment, no error.
        NACK = 2, // Negative acknowledgment, if an error occurred when executing the command.
        PUT_PARAMETER_USING_ID = 73, // Transfers parameter to the device. Uses the parameter id to address the parameter.
        GET_PARAMETER_USING_ID = 74, // Gets parameter from the device, uses the parameter id to address the parameter.
        GET_RTC = 40, // Gets the device's RTC
        PUT_RTC = 41, // Sets device's RTC
        EXECUTE_FUNCTION = 72, // Executes a function via the function ID
        EXECUTE_FUNCTION_STAGE = 78, // Execute a macro stage (call a macro stage action)
        DOWNLOAD_FIRMWARE = 25, // Sends the firmware chunks in binary format
        GET_SERIAL_NUMBER = 61, // Gets the device's Serial Number
        FASTDOWNLOAD_FIRMWARE = 26, // Firmware download command with less packet overhead
        PUTFIXEDBINFILE = 23, // Upload fixed binary files into the device. For SPI Buffer Loader
        /// <summary>
        /// LOGIN and LOGOUT are above 255, so these codes cannot be carried in a single byte.
        /// </summary>
        LOGIN = 256, // Gain access to service and higher user level parameters
        LOGOUT = 257, // Release user level again
        
        RESET = 14, // Device reset
        GETPRODUCTID = 15, // Gets the device's Product ID
        CMD_GET_DEVICE_ID = 17, // Resturns the device's device ID

        POLL = 10, // Periodic polling (from the serial protocol stack)

        GETMESSAGESETTINGS = 76, // Returns the message parameters, which need to be polled periodically
        GET_VARIANT_CODE = 77, // Returns variant code string description

        /// <summary>
        /// Codes 30 to 35 are the failure-log group; the FULL variants return more detail than 31
        /// and 32.
        /// </summary>
        GET_NR_FAILURES = 30,
        GET_FAILURE_LOG = 31,
        GET_FAILURE_STATE = 32,
        GET_ACTIVE_FAILURES = 33,
        /// <summary>
        /// This service request is used by the Client to get the current failure states of the measuring device.
        /// </summary>
        GET_FAILURE_STATE_FULL = 34,
        /// <summary>
        /// : This service request is used by the Client to get the EPROM failure log element wise. 
        /// The FailureLogs returned in here will only have valid time stamps, if the relative time stamp option is not selected.
        /// </summary>
        GET_FAILURE_LOG_FULL = 35,
        ACKNOWLEDGE_ALL_FAILURES = 75, // This service request is used to acknowledge all failures in the device.
        GET_FIXED_BIN_FILE = 22, // Is used to get a fixed bin file from the device.
        GET_SVN = 16, // Gets the device's SVN
        READ_LIVE_DATA = 53, // This service request is defined to read all the DEBUG variables used in the Device Software.
        /// <summary>
        /// The 300-series codes for histograms, display text, string parameters and root menu
        /// values all exceed one byte.
        /// </summary>
        GET_HISTOGRAM_DIMENSION = 300, // This service is used to get the histogram dimension supported by the device. 
        GET_HISTOGRAM_BOUNDARIES = 301, // This service is used to get the histogram boundaries supported by the device.
        GET_HISTOGRAM_DATA = 302, // This service is used to get the histogram data supported by the device.
        STRING_PARAMETER = 306,

        GET_DISPLAY_CONTENT = 305, // This service is used to get some text data which is displayed in hand held graphical display (in DTM). 
        ACKNOWLEDGE_SINGLE_FAILURE = 79, //  This service acknowledges a particular failure.
        GET_ROOTMENU_VALUE = 307, // This service is used to get the value for AUF_RMEN_VALUE 
        SET_ROOTMENU_VALUE = 308, // This service is used to set the value for AUF_RMEN_VALUE 
        /// <summary>
        /// BAD marks a response whose checksum failed, not a request a device executes.
        /// </summary>
        BAD = 251, // device sent data but checksum was wrong
        /// <summary>
        /// Written in hex, but this is 80 and must stay distinct from every other code here.
        /// </summary>
        SAVE_PARAMETERS = 0x50,
        // The codes below are named by the comm DTM but given no number anywhere in the tree;
        // the values are this project's own assignment (the device stand-in answers them with NACK).
        SLOT_READ = 81,
        SET_DOWNLOAD_MODE = 82,
        START_PROGRAM = 83,
        SETMESSAGESETTINGS = 84,
        GET_PUMP_INFO = 85,
        MAIN_PROCESS_DATA = 86,
        CLEAR_LIVE_DATA_HISTORY = 87,
    }
}
