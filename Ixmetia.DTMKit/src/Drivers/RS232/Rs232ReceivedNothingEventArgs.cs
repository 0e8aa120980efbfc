/*
 * Carries the byte counts, retry position and timeout settings of an RS232 receive attempt as an
 * event payload; every value is fixed in the constructor and only exposed through read-only
 * properties.
 */
using System;

namespace Ixmetia.DTMKit.Drivers.RS232
{
    public class Rs232ReceivedNothingEventArgs : EventArgs
    {
        /// <summary>
        /// The byte counts are unsigned, so they cannot be negative.
        /// </summary>
        private readonly uint mNumberOfBytesToRead;
        private readonly uint mNumberOfBytesReceived;
        /// <summary>
        /// The attempt number and total are stored as given, and nothing here checks that the
        /// attempt lies within the total.
        /// </summary>
        private readonly int mRetryAttemptNumber;
        private readonly int mTotalRetries;
        private readonly int mRs232MaxTimeoutOfAllRetries;
        private readonly int mRs232TimeoutBetweenRetries;

        public Rs232ReceivedNothingEventArgs(uint numberOfBytesToRead, uint numberOfBytesReceived, int retryAttemptNumber, int totalRetries, int rs232MaxTimeoutOfAllRetries, int rs232TimeoutBetweenRetries)
        {
            mNumberOfBytesToRead = numberOfBytesToRead;
            mNumberOfBytesReceived = numberOfBytesReceived;
            mRetryAttemptNumber = retryAttemptNumber;
            mTotalRetries = totalRetries;
            mRs232MaxTimeoutOfAllRetries = rs232MaxTimeoutOfAllRetries;
            mRs232TimeoutBetweenRetries = rs232TimeoutBetweenRetries;
        }

        public int Rs232TimeoutBetweenRetries => mRs232TimeoutBetweenRetries;

        public int Rs232MaxTimeoutOfAllRetries => mRs232MaxTimeoutOfAllRetries;

        public int TotalRetries => mTotalRetries;

        public int RetryAttemptNumber => mRetryAttemptNumber;

        public uint NumberOfBytesReceived => mNumberOfBytesReceived;

        public uint NumberOfBytesToRead => mNumberOfBytesToRead;
    }
}
