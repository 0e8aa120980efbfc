using DRASATOR.DTMLib.Drivers;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands
{
    /// <summary>
    /// This command is used to acknowledge all failures
    /// </summary>
    public class AcknowledgeAllFailuresDrasatorModbus : ExecuteFunctionDrasatorModbus
    {
        private uint mAcknowledgeAllFailuresInternalId;

        /// <summary>
        /// Initialize a new instance of the <see cref="AcknowledgeAllFailuresDrasatorModbus"/> class
        /// </summary>
        /// <param name="driver">Communication Driver</param>
        /// <param name="acknowledgeAllFailuresInternalId">Acknowledge all failures internal id</param>
        ///  <param name="isLogEncrypted">The encryption flag device will set if encryption needs to be set to true or false before passing to dtm driver </param>
        public AcknowledgeAllFailuresDrasatorModbus(IDriver driver, DrasatorModbusRegister acknowledgeAllFailuresInternalId, bool isLogEncrypted)
            : base(driver, isLogEncrypted)
        {
            // The register enum is stored as its numeric value because the execute-function base
            // addresses functions by an unsigned internal id.
            this.mAcknowledgeAllFailuresInternalId = (uint)acknowledgeAllFailuresInternalId;
        }

        #region Protected methods

        /// <summary>
        /// Gets the internal id
        /// </summary>
        /// <returns>Returns the internal id for acknowledge all failures</returns>
        protected override uint GetInternalId(string requestData)
        {
            // The id fixed at construction is returned for every request, so the request data
            // plays no part in choosing the target.
            return mAcknowledgeAllFailuresInternalId;
        }

        /// <summary>
        /// Gets the request value
        /// </summary>
        /// <returns>Data byte array holding a single zero byte</returns>
        protected override byte[] GetRequestValue(string requestData, ParameterDataType parameterDataType)
        {
            // The function takes a one-byte argument; its value is ignored for this request, so a
            // single zero byte is sent whatever the request data or data type.
            return new byte[1]; 
        }

        #endregion
    }
}
