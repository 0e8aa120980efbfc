/*
 * Abstract base for a received Modbus response. It holds the address, function code, header, body,
 * CRC and exception code as public fields, and derived classes supply CommandHeader,
 * AdditionalCommandHeader and Response. IsError folds four failure signals into one flag.
 * ReponseLength uses that flag to choose between a fixed error-frame size and the sum of the parts
 * that are present. HasBytesReceived, AreNotAllBytesReceived and NoResponseReceived track receive
 * state, and IsLogEncrypted only stores a flag for callers.
 */
namespace DRASATOR.DTMLib.Communication.Modbus
{
    public abstract class ModbusResponseFrameBase
    {
        #region Fields

        /// <summary>
        /// Defaults to true, so a frame counts as encrypted for logging unless a caller clears it
        /// through IsLogEncrypted.
        /// </summary>
        private bool mIsLogEncrypted = true;
        public bool AreNotAllBytesReceived;
        public bool HasBytesReceived;

        #endregion

        #region Properties

        /// <summary>
        /// Device address
        /// </summary>
        public byte DeviceAddress;

        /// <summary>
        /// Function code
        /// </summary>
        public byte FunctionCode;

        /// <summary>
        /// Data header
        /// </summary>
        public byte[] DataHeader;

        /// <summary>
        /// Response data body
        /// </summary>
        public byte[] ResponseDataBody;

        /// <summary>
        /// CRC
        /// </summary>
        public byte[] CRC;

        /// <summary>
        /// Modbus exception code
        /// </summary>
        public byte ModbusExceptionCode;

        /// <summary>
        /// Is response acknowldge
        /// </summary>
        public bool IsAcknowledge;

        /// <summary>
        /// Command header
        /// </summary>
        public abstract byte[] CommandHeader { get; set; }

        /// <summary>
        /// Additional command header
        /// </summary>
        public abstract byte[] AdditionalCommandHeader { get; set; }

        /// <summary>
        /// Response
        /// </summary>
        public abstract byte[] Response { get; }

        #region Protected constructors

        /// <summary>
        /// Constructors
        /// </summary>
        protected ModbusResponseFrameBase()
        {            
        }

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="deviceAddress"></param>
        /// <param name="functionCode"></param>
        protected ModbusResponseFrameBase(byte deviceAddress, byte functionCode)
        {
            DeviceAddress = deviceAddress;
            FunctionCode = functionCode;

            // Clears all parse results so a new frame reads as not received and not an error;
            // CRCFailed and AreNotAllBytesReceived are left at their default false.
            DataHeader = null;
            ResponseDataBody = null;
            CRC = null;

            ModbusExceptionCode = 0;
            IsAcknowledge = false;
            HasBytesReceived = false;
            
            NoResponseReceived = false;
        }

        #endregion

        #endregion

        #region Public properties

        public bool IsError
        {
            // Function codes from 129 (0x80) upward have the high bit set, which Modbus uses to
            // mark an exception reply; e.g. 0x83 answers a failed function 3.
            get { return (FunctionCode >= 129 || ModbusExceptionCode != 0
                    || CRCFailed || NoResponseReceived); }
        }

        public bool NoResponseReceived { get; set; }

        public bool CRCFailed { get; set; }

        public int ReponseLength
        {
            get
            {
                int responsLength = 0;


                if (IsError)
                {
                    // check function code
                    int sizeOfFunctionCode = 1;

                    // An error frame is sized as three single bytes plus the CRC length, e.g.
                    // 1+1+1+2 = 5 with a two-byte CRC, whatever the header and body fields hold.
                    int sizeOfNoResponseReceived = 1;
                    int sizeOfModbusExceptionCode = 1;
                    int sizeOfCRC = (CRC != null ? CRC.Length : 0);

                    responsLength += sizeOfFunctionCode + sizeOfNoResponseReceived + sizeOfModbusExceptionCode + sizeOfCRC;
                }
                else
                {
                    // CommandHeader is read without a null check, so a derived class must return
                    // an array here whenever the frame is not an error.
                    responsLength += CommandHeader.Length;                    

                    if (AdditionalCommandHeader != null)
                        responsLength += AdditionalCommandHeader.Length;

                    if (DataHeader != null)
                        responsLength += DataHeader.Length;

                    if (ModbusExceptionCode != 0)                    
                        responsLength++;

                    // Example: a 2-byte command header, no additional header, a 1-byte data
                    // header, a 4-byte body and a 2-byte CRC add up to 9.
                    if (ResponseDataBody != null)
                        responsLength += ResponseDataBody.Length;

                    if (CRC != null)
                        responsLength += CRC.Length;
                }

                return responsLength;
            }
        }

        /// <summary>
        /// Sets or returns whether the log should be encrypted or not 
        /// </summary>
        public bool IsLogEncrypted
        {
            get
            {
                return mIsLogEncrypted;
            }
            set
            {
                mIsLogEncrypted = value;
            }
        }
        #endregion

    }
}
