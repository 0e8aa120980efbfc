using System;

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
    /// WriteAccessModeCommand
    /// </summary>
    public class WriteAccessModeCommand : DrasatorServiceMCommand, IFirmwareServiceMCommand
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DrasatorServiceMCommand"/> class.
        /// </summary>
        /// <param name="driver">The IODriver instance used in all Command.</param>
        /// <param name="isLogEncrypted">Should the IRequestValue which is holded by this instance be encrypted for logging? true: show encrypted log strings false: show plan log strings device.</param>
        /// <param name="logMethodDelegate"></param>
        public WriteAccessModeCommand(IDriver driver, bool isLogEncrypted, LogMethodDelegate logMethodDelegate)
            : base(driver, isLogEncrypted)
        {
            AssignLoggingDelegate(logMethodDelegate);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets a value indicating whether has request value to encrypt.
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
        ///     Gets a value indicating whether this instance has fixed response data body length.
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
        ///     Gets the length of the fixed response data body.
        /// </summary>
        /// <value>The length of the fixed response data body.</value>
        protected override byte FixedResponseDataBodyLength
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        ///     Gets the length response headers.
        /// </summary>
        /// <value>The length response headers.</value>
        protected override int LengthResponseHeaders
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        ///     Gets the function code modbus protocol.
        /// </summary>
        /// <value>The function code modbus protocol.</value>
        protected override byte FunctionCodeModbusProtocol
        {
            get
            {
                return 0x48;
            }
        }

        /// <summary>
        ///     Gets the sub code.
        /// </summary>
        /// <value>The sub code.</value>
        protected override byte SubCode
        {
            get
            {
                return (byte)SubFunctionCode.Four;
            }
        }

        #endregion

        #region Public methods

        public void Execute(FirmwareJobServiceM frmJobServiceM, ProtocolSettings protocolSettings)
        {
            try
            {
                var requestData = this.CreateRequestData(frmJobServiceM.FileNumber, frmJobServiceM.Data);
                var requestSettings = new RequestSettings { ExpectResponse = true, CrcCalculationMode = CRCEnum.CRC_None };

                // Sent to address 0; the request body is the file number in two bytes followed by
                // the job data.
                var response = this.Execute(0, requestData, requestSettings, protocolSettings, null);

                // The mapped error code is stored even when the request succeeds.
                frmJobServiceM.NackErrorCode = this.GetMappedErrorCode(response.ModbusExceptionCode);
                frmJobServiceM.Success = !response.IsError;
                frmJobServiceM.Error = frmJobServiceM.Success ? "" : "Error occurred";
            }
            catch (NotAllBytesReceivedException ex)
            {
                frmJobServiceM.Success = false;
                frmJobServiceM.Error = ex.ToString();
            }
            catch (Exception ex)
            {
                frmJobServiceM.Success = false;
                frmJobServiceM.Error = ex.ToString();
            }
        }
        #endregion
        /// <summary>
        /// Creates the request data.
        /// </summary>
        /// <param name="fileNumber">The file number.</param>
        /// <param name="data">The data.</param>
        /// <returns>Request data bytes.</returns>
        private byte[] CreateRequestData(short fileNumber, byte[] data)
        {
            byte[] requestData = new byte[2 + data.Length];

            int pos = 0;
            DRASATOR.DTMLib.Parameter.IOFrame.AddValue(requestData, ref pos, (ushort)fileNumber);
            Buffer.BlockCopy(data, 0, requestData, pos, data.Length);

            return requestData;
        }

    }
}
