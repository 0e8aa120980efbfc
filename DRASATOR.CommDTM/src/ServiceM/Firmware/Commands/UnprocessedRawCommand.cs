using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM;
using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;


namespace DRASATOR.CommDTM.ServiceM.Firmware.Commands
{
    /// <summary>
    /// Class UnprocessedRawCommand.
    /// </summary>
    public class UnprocessedRawCommand : DrasatorServiceMCommand, IFirmwareServiceMCommand
    {
        #region Fields

        /// <summary>
        /// The m fixed response data body length
        /// </summary>
        private byte mFixedResponseDataBodyLength;

        /// <summary>
        /// Default sub code; Execute replaces it with the job's sub code before sending.
        /// </summary>
        private SubFunctionCode mSubCommandCode = SubFunctionCode.One;
        #endregion
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnprocessedRawCommand"/> class.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="isLogEncrypted">if set to <c>true</c> [is log encrypted].</param>
        /// <param name="logMethodDelegate">The log method delegate.</param>
        public UnprocessedRawCommand(IDriver driver, bool isLogEncrypted, LogMethodDelegate logMethodDelegate)
            : base(driver, isLogEncrypted)
        {
            this.AssignLoggingDelegate(logMethodDelegate);
            // Accounts for the one extra header byte that tunnelled frames carry.
            ((DrasatorServiceMSubCommand)mModbusSubCommand).AdditionalCommandHeaderLength = 1;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets a value indicating whether has request value to encrypt.
        /// </summary>
        /// <value><c>true</c> if [has request value to encrypt]; otherwise, <c>false</c>.</value>
        protected override bool HasRequestValueToEncrypt
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has fixed response data body length.
        /// </summary>
        /// <value><c>true</c> if this instance has fixed response data body length; otherwise, <c>false</c>.</value>
        protected override bool HasFixedResponseDataBodyLength
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the fixed length of the response data body.
        /// </summary>
        /// <value>The length of the fixed response data body.</value>
        protected override byte FixedResponseDataBodyLength
        {
            get
            {
                return this.mFixedResponseDataBodyLength;
            }
        }

        /// <summary>
        /// Gets the length response headers.
        /// </summary>
        /// <value>The length response headers.</value>
        protected override int LengthResponseHeaders
        {
            get
            {
                // Three header bytes precede the response body.
                return 3;
            }
        }

        /// <summary>
        /// Gets the function code modbus protocol.
        /// </summary>
        /// <value>The function code modbus protocol.</value>
        protected override byte FunctionCodeModbusProtocol
        {
            get
            {
                return 0x6E;
            }
        }

        /// <summary>
        /// Gets the sub code.
        /// </summary>
        /// <value>The sub code.</value>
        protected override byte SubCode
        {
            get
            {
                return (byte)mSubCommandCode;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Executes the specified firmware job.
        /// </summary>
        /// <param name="frmJobServiceM">The Firmware job.</param>
        /// <param name="protocolSettings">The protocol settings.</param>
        public void Execute(FirmwareJobServiceM frmJobServiceM, ProtocolSettings protocolSettings)
        {
            // Only tunnel jobs are handled; any other job type is ignored and its Success and
            // Error values are left unchanged.
            var job = frmJobServiceM as TunnelFirmwareJob;
            if (job != null)
            {
                // WORKAROUND see issue, dtm concentrates on the first byte after return code, because of fixed length return
                this.mFixedResponseDataBodyLength = (byte)job.FixedResponseDataBodyLength;
                mModbusSubCommand.FixedResponseDataBodyLength = mFixedResponseDataBodyLength;
                mModbusSubCommand.HasFixedResponseDataBodyLength = HasFixedResponseDataBodyLength;

                mSubCommandCode = job.SubFunctionCode;

                // No CRC is added here, because the tunnel frame already ends with the CRC
                // computed when the job was created.
                var requestSettings = new RequestSettings { ExpectResponse = true, CrcCalculationMode = CRCEnum.CRC_None };

                var response = this.Execute(null, job.Data, requestSettings, protocolSettings, null);
                job.Success = job.IsResponseSuccessfulDelegate(response.ResponseDataBody);

                job.Error = job.Success ? "" : "Error executing unprocessed raw command.";
            }
        }
        #endregion
    }
}
