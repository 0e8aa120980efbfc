/*
 * Bundles the options for one request: whether a reply is expected, the CRC mode, the number of
 * upload bytes, and the variable and data type a reply maps to. Four constructors cover plain,
 * upload/download, variable-mapped and typed requests. Each sets IsPing to false, and only the
 * upload/download form can set IsLastDownloadRequest.
 */
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication
{
    public struct RequestSettings
    {
        public bool ExpectResponse;

        public CRCEnum CrcCalculationMode;
        public uint NumberOfBytesUploadData;
        public string MapToVariable;
        public ParameterDataType ParameterDataType;
        public bool IsLastDownloadRequest;

        /// <summary>
        /// True when we are pinging the device to see if the device is still there
        /// </summary>
        public bool IsPing;

        public RequestSettings(bool expectResponse, CRCEnum crcCalculationMode)
        {
            this.ExpectResponse = expectResponse;
            this.CrcCalculationMode = crcCalculationMode;
            this.NumberOfBytesUploadData = 0;
            this.MapToVariable = "";
            // Requests that do not map to a variable fall back to NoType.
            this.ParameterDataType = ParameterDataType.NoType;
            this.IsLastDownloadRequest = false;
            this.IsPing = false;
        }

        /// <summary>
        /// The byte count is unsigned, so a negative size cannot be given; the variable name stays
        /// empty and the type stays NoType.
        /// </summary>
        public RequestSettings(bool expectResponse, CRCEnum crcCalculationMode, uint numberOfBytesUploadData, bool isLastDownloadRequest)
        {
            this.ExpectResponse = expectResponse;
            this.CrcCalculationMode = crcCalculationMode;
            this.NumberOfBytesUploadData = numberOfBytesUploadData;
            this.MapToVariable = "";
            this.ParameterDataType = ParameterDataType.NoType;
            this.IsLastDownloadRequest = isLastDownloadRequest;
            this.IsPing = false;
        }

        public RequestSettings(bool expectResponse, CRCEnum crcCalculationMode, string mapToVariable, ParameterDataType parameterDataType)
        {
            this.ExpectResponse = expectResponse;
            this.CrcCalculationMode = crcCalculationMode;
            this.NumberOfBytesUploadData = 0;
            this.MapToVariable = mapToVariable;
            this.ParameterDataType = parameterDataType;
            this.IsLastDownloadRequest = false;
            this.IsPing = false;
        }

        /// <summary>
        /// This is the only constructor with a default CRC mode, CRC_New. It is also the only one
        /// that leaves MapToVariable null rather than empty, so code reading MapToVariable has to
        /// handle both null and an empty string.
        /// </summary>
        public RequestSettings(bool expectResponse, ParameterDataType parameterDataType, CRCEnum crcCalculationMode = CRCEnum.CRC_New)
        {
            this.ExpectResponse = expectResponse;
            this.NumberOfBytesUploadData = 0;
            this.ParameterDataType = parameterDataType;
            this.CrcCalculationMode = crcCalculationMode;
            this.IsLastDownloadRequest = false;
            this.IsPing = false;
            MapToVariable = null;
        }
    }
}
