namespace DRASATOR.DTMLib.Communication.IOResponse
{
    /// <summary>
    /// Code that describes IO request result or IO request step result.
    /// </summary>
    public enum IOResponseCode
    {
        /// <summary>
        /// Result of IO request or IO request Step was positiv.
        /// </summary>
        NoError, 
        /// <summary>
        /// Result of IO request or IO request Step was negativ but retries to repeat this step are possible.
        /// </summary>
        Error,
        /// <summary>
        /// Result of IO request or IO request Step was negativ and not repeatable.
        /// </summary>
        Fatal
    }
}
