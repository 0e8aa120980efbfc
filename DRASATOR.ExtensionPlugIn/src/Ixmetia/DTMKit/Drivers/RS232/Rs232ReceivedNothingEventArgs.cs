using System;

#pragma warning disable 1591

namespace Ixmetia.DTMKit.Drivers.RS232
{
    /// <summary>
    /// Data for Rs232ReceivedNothing. The timeout values are the caller's millisecond arguments.
    /// </summary>
    public class Rs232ReceivedNothingEventArgs : EventArgs
    {
        private readonly uint mNumberOfBytesToRead;
        private readonly uint mNumberOfBytesReceived;
        private readonly int mRetryAttemptNumber;
        private readonly int mTotalRetries;
        private readonly int mRs232MaxTimeoutOfAllRetries;
        private readonly int mRs232TimeoutBetweenRetries;

        /// <summary>
        /// numberOfBytesToRead comes before numberOfBytesReceived. Both are uint, so swapping them
        /// compiles without error.
        /// </summary>
        public Rs232ReceivedNothingEventArgs(uint numberOfBytesToRead, uint numberOfBytesReceived, int retryAttemptNumber, int totalRetries, int rs232MaxTimeoutOfAllRetries, int rs232TimeoutBetweenRetries)
        {
            mNumberOfBytesReceived = numberOfBytesReceived;
            mNumberOfBytesToRead = numberOfBytesToRead;
            mTotalRetries = totalRetries;
            mRetryAttemptNumber = retryAttemptNumber;
            mRs232MaxTimeoutOfAllRetries = rs232MaxTimeoutOfAllRetries;
            mRs232TimeoutBetweenRetries = rs232TimeoutBetweenRetries;
        }

        public int Rs232TimeoutBetweenRetries
        {
            get { return mRs232TimeoutBetweenRetries; }
        }

        public int Rs232MaxTimeoutOfAllRetries
        {
            // Used by the raising code as the port ReadTimeout in milliseconds.
            get { return mRs232MaxTimeoutOfAllRetries; }
        }

        /// <summary>
        /// Total number of retries if not successful.
        /// </summary>
        public int TotalRetries
        {
            get { return mTotalRetries; }
        }

        /// <summary>
        /// Number of the last executed retry.
        /// </summary>
        public int RetryAttemptNumber
        {
            get { return mRetryAttemptNumber; }
        }

        /// <summary>
        /// Number of bytes that returned as result from the last executed retry.
        /// </summary>
        public uint NumberOfBytesReceived
        {
            get { return mNumberOfBytesReceived; }
        }

        /// <summary>
        /// Number of bytes that are requested from the last executed retry.
        /// </summary>
        public uint NumberOfBytesToRead
        {
            get { return mNumberOfBytesToRead; }
        }
    }
}
