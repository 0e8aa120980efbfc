namespace DRASATOR.DTMLib.Communication
{
    public class ProtocolTimings
    {
        public ProtocolTimings()
        {
            // Activated by default here, although ProtocolSettings turns it off for its own
            // instances.
            ProtocolHandlingActivated = true;

            // The units differ between properties: 20 seconds in total, 500 ms per response, 1
            // second between retries, no minimum wait and 3 retries.
            MaxTimeoutOfAllRetriesSec = 20;
            ResponseTimeoutMSec = 500;
            NextRetryMinWaitTimeSec = 1;
            MinWaitTimeMSec = 0;
            MaxNumberOfRetries = 3;
        }

        /// <summary>
        /// Set to false to set all timings of the controller protocol to default value
        /// </summary>
        public bool ProtocolHandlingActivated { get; set; }

        /// <summary>
        /// Timeout for all retries in SECONDS. Used for controller protocol handling.
        /// After this timeout the communication to a device is handled as not working anymore.
        /// </summary>
        public int MaxTimeoutOfAllRetriesSec { get; set; }

        /// <summary>
        /// Timeout for the response of a device in MILLISECONS. Used for controller protocol handling.
        /// </summary>
        public int ResponseTimeoutMSec { get; set; }

        /// <summary>
        /// Timeout until next retry command is send in SECONDS. Used for controller protocol handling.
        /// </summary>
        public int NextRetryMinWaitTimeSec { get; set; }

        /// <summary>
        /// Minimum waiting time after the last command was send in MILLISECONDS.
        /// </summary>
        public int MinWaitTimeMSec { get; set; }

        /// <summary>
        /// How often shall we a command of the controller protocol be retried until it is handled as not working anymore.
        /// </summary>
        public int MaxNumberOfRetries { get; set; }


        /// <summary>
        /// Every property is a value type, so this copy is fully independent of the original.
        /// </summary>
        public ProtocolTimings Clone()
        {
            return new ProtocolTimings()
            {
                ProtocolHandlingActivated = ProtocolHandlingActivated,
                MaxTimeoutOfAllRetriesSec = MaxTimeoutOfAllRetriesSec,
                ResponseTimeoutMSec = ResponseTimeoutMSec,
                NextRetryMinWaitTimeSec = NextRetryMinWaitTimeSec,
                MinWaitTimeMSec = MinWaitTimeMSec,
                MaxNumberOfRetries = MaxNumberOfRetries
            };
        }

        /// <summary>
        /// ProtocolHandlingActivated is left out of the text, so log output does not show whether
        /// these timings are in effect.
        /// </summary>
        public override string ToString()
        {
            return string.Format("MaxTimeoutOfAllRetriesSec: {0}, ResponseTimeoutMSec: {1}, NextRetryMinWaitTimeSec: {2}, MinWaitTimeMSec: {3}, MaxNumberOfRetries: {4}",
                MaxTimeoutOfAllRetriesSec, ResponseTimeoutMSec, NextRetryMinWaitTimeSec, MinWaitTimeMSec, MaxNumberOfRetries);
        }
    }
}
