namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Settings for the serial communicaiton timing
    /// </summary>
    public struct ProtocolSettings
    {
        /// <summary>
        /// Timeout in ms coded in the device. RS 232 Rate to Come in ms
        /// </summary>
        public int RS232TimeoutBetweenRetries;

        /// <summary>
        /// Timeout in ms coded in the device. RS 232 Rate to End in ms
        /// </summary>
        public int RS232MaxTimeoutOfAllRetries;

        /// <summary>
        /// How often shall we retry to connect to the device
        /// </summary>
        public int MaxNumberOfRetries;

        /// <summary>
        /// How many request we can send to a device in he IF
        /// </summary>
        public int MaxNumberOfUnacknowledgedRequests;

        /// <summary>
        /// This is needed for the controller protocol handling
        /// </summary>
        public ProtocolTimings ProtocolTimings;

        /// <summary>
        /// Saves all the timing parameters for communication purpose
        /// If ProtocolHandlingActivated is set to false, then the ProtocolSettings class is using additional default settings.
        /// </summary>
        /// <param name="rs232TimeoutBetweenRetries">RS232 Transmit Timeout</param>
        /// <param name="rs232MaxTimeoutOfAllRetries">RS232 Stop Timeout</param>
        /// <param name="maxNumberOfRetries">Communication retries</param>
        public ProtocolSettings(int rs232TimeoutBetweenRetries, int rs232MaxTimeoutOfAllRetries, int maxNumberOfRetries, int maxOfUnacknowledgedRequests)
        {
            // The constructor always switches controller protocol handling off; call
            // SetProtocolTimings afterwards to turn it on.
            this.RS232TimeoutBetweenRetries = rs232TimeoutBetweenRetries;
            this.RS232MaxTimeoutOfAllRetries = rs232MaxTimeoutOfAllRetries;
            this.MaxNumberOfRetries = maxNumberOfRetries;
            this.MaxNumberOfUnacknowledgedRequests = maxOfUnacknowledgedRequests;
            // A new timings object uses the ProtocolTimings defaults for every value except the
            // disabled flag.
            this.ProtocolTimings = new ProtocolTimings(){ ProtocolHandlingActivated = false };
        }

        /// <summary>
        /// Set timings for the communication protocol handling.
        /// Hints: This should only be called for the MPU hardware. For all other devices the ProtocolHandlingActivated flag has to be set to false, to use internal pre-defined values. The problem is, that we have no baud rate parameter in some devices, which can influence the timings. Therefore we can only set the timings from outside for the remaining devices, who does not support a baud rate parameter.
        /// </summary>
        public void SetProtocolTimings(ProtocolTimings protocolTimings)
        {
            // A null argument keeps the current timings instead of clearing them.
            if (protocolTimings != null)
                this.ProtocolTimings = protocolTimings;
        }

        /// <summary>
        /// ProtocolTimings is a class, so it is cloned here; a plain struct copy would share one
        /// timings instance between both copies.
        /// </summary>
        public ProtocolSettings Clone()
        {
            return new ProtocolSettings()
            {
                RS232MaxTimeoutOfAllRetries = RS232MaxTimeoutOfAllRetries,
                RS232TimeoutBetweenRetries = RS232TimeoutBetweenRetries,
                MaxNumberOfRetries = MaxNumberOfRetries,
                MaxNumberOfUnacknowledgedRequests = MaxNumberOfUnacknowledgedRequests,
                ProtocolTimings = ProtocolTimings.Clone(),
            };
        }
    }
}
