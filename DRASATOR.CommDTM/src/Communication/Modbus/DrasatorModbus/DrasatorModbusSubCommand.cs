using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using System.Text;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    /// <summary>
    /// Sub command for Drasator Modbus commands
    /// </summary>
    public class DrasatorModbusSubCommand : ModbusSubCommandBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DrasatorModbusSubCommand"/> class
        /// </summary>
        /// <param name="driver">The driver that this sub command will transact command with</param>
        /// <param name="lengthResponseHeaders">Length of the response headers</param>
        /// <param name="logMessage">The log message</param>
        /// <param name="hasFixedResponseDataBodyLength">Indicates if the response data body length is fixed</param>
        /// <param name="fixedResponseDataBodyLength">The fixed response data body length</param>
        public DrasatorModbusSubCommand(IDriverTransaction driver, int lengthResponseHeaders, StringBuilder logMessage, bool hasFixedResponseDataBodyLength, int fixedResponseDataBodyLength)
            : base(driver, logMessage, lengthResponseHeaders, hasFixedResponseDataBodyLength, fixedResponseDataBodyLength)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets unknown error exception code
        /// </summary>
        protected override byte UnknownErrorExceptionCode
        {
            // Code returned when the device's failure cannot be mapped to a known Modbus
            // exception; it is distinct from the busy code, so it is treated as a real exception.
            get { return 255; }
        }

        /// <summary>
        /// Gets busy error exception code
        /// </summary>
        protected override byte BusyErrorExceptionCode
        {
            // Busy code reported by the device; it is the one code that IsModbusExceptionOccurred
            // does not treat as an exception.
            get { return 0x05; }
        }

        /// <summary>
        /// Gets length of sub code in function code
        /// </summary>
        public const int SubCodeLength = 1;

        #endregion

        #region Protected methods

        /// <summary>
        /// Check if a modbus exception has occurred
        /// </summary>
        /// <param name="modbusExceptionCode">The modbus exception code</param>
        /// <returns>True if a modbus exception occured; false otherwise</returns>
        protected override bool IsModbusExceptionOccurred(byte modbusExceptionCode)
        {
            // Every exception code except the busy code counts as a Modbus exception, so a busy
            // reply (0x05) is handled apart from other failures and any other code, including 255,
            // is reported as an error.
            return modbusExceptionCode != BusyErrorExceptionCode;
        }

        /// <summary>
        /// Check if the modbus command is acknowledged
        /// </summary>
        /// <param name="modbusResponseFrame">The modbus response frame</param>
        /// <returns>True if command is acknowledged; false otherwise</returns>
        protected override bool IsAcknowledged(DRASATOR.DTMLib.Communication.Modbus.ModbusResponseFrameBase modbusResponseFrame)
        {
            // A positive acknowlede should contains length > 0
            return modbusResponseFrame.ReponseLength > 0;
        }

        /// <summary>
        /// Returns a new instance of DrasatorModbusResponseFrame
        /// </summary>
        /// <returns>The instance of ModbusResponseFrame</returns>
        protected override DRASATOR.DTMLib.Communication.Modbus.ModbusResponseFrameBase NewModbusResponseFrame()
        {
            // Response frames must be parsed as Drasator frames on the same driver, so the base
            // class reads the sub-command layout rather than plain Modbus.
            return new DrasatorModbusResponseFrame(mDriver);
        }

        /// <summary>
        /// Gets the header's length
        /// </summary>
        /// <returns></returns>
        protected override int GetCommandHeaderLength()
        {
            // Address | Function code 
            return 2;
        }

        /// <summary>
        /// Gets the additional header's length
        /// For Drasator modbus, this is the length of the sub code
        /// </summary>
        /// <returns></returns>
        protected override int GetAddtionalCommandHeaderLength()
        {
            // The sub code byte follows the address and function code, so the full request header
            // is 2 + SubCodeLength = 3 bytes.
            return SubCodeLength; 
        }

        #endregion
    }
}
