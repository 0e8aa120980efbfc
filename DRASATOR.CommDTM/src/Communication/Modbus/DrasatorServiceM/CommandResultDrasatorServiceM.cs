namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM
{
    /// <summary>
    /// 封装了命令行的执行结果信息。扩展处理：添加HDR信息，增加校验错误码
    /// </summary>
    public class CommandResultDrasatorServiceM
    {
        public CommandResultDrasatorServiceM()
        {
            // A new result starts as a failure with NACK code UNDEFINED, so the caller must set
            // both on success.
            this.NACKErrorCode = DRASATOR.DTMLib.Communication.NACKErrorCode.UNDEFINED;
            this.Succeeded = false;
            this.Value = null;
            // HdrInfo starts as an empty array rather than null, so readers can check its length
            // without a null test.
            this.HdrInfo = new byte[] { };
        }

        /// <summary>
        /// 命令行执行是否成功
        /// </summary>
        public bool Succeeded { get; set; }

        /// <summary>
        /// 命令行返回的NACK错误码
        /// </summary>
        public DRASATOR.DTMLib.Communication.NACKErrorCode NACKErrorCode { get; set; }

        /// <summary>
        /// 命令行返回的值
        /// </summary>
        public string Value { get; set; }
        
        /// <summary>
        /// 通讯返回的HDR
        /// </summary>
        public byte[] HdrInfo { get; set; }
    }
}
