/*
 * Concrete RS232 driver that keeps one CommBaseSettings instance, exposed as Settings and returned
 * from CommSettings, so callers configure it before Open and the base class applies it. Send runs
 * the OnBeforeSend hook and then the base send. Receive either delegates to ReceiveNonOverlapped
 * or, when Settings.Overlapped is true, waits for OnRxChar to collect bytes in a 4096-byte buffer.
 * That buffer is shared under mLock, arrival is signalled through mEvent, and the oldest bytes are
 * handed out first.
 */
using System;
using System.Text;
using System.Threading;
using log4net;

#pragma warning disable 1591

namespace Ixmetia.DTMKit.Drivers.RS232
{
    public class SerialDriver : CommBase
    {
        #region data members

        private CommBaseSettings mSettings = new CommBaseSettings();
        private CRCTool mCRCTool = new CRCTool();
        /// <summary>
        /// Number of valid bytes at the front of mReceiveBuffer.
        /// </summary>
        private int mReceived;
        /// <summary>
        /// Byte count the current Receive waits for; OnRxChar signals mEvent when mReceived reaches
        /// it.
        /// </summary>
        private int mRequestBytes;
        private byte[] mReceiveBuffer = new byte[0x1000];
        private object mLock = new object();
        private AutoResetEvent mEvent = new AutoResetEvent(false); 

        #endregion // data members

        #region constructor

        public SerialDriver(ILog ioLogger)
            : base (ioLogger)
        {
        }

        #endregion // constructor

        #region properties

        public CommBaseSettings Settings
        {
            get { return mSettings; }
        }

        public CRCTool CRCTool
        {
            get { return mCRCTool; }
        }

        #endregion // properties

        #region overrides

        protected override CommBaseSettings CommSettings()
        {
            return Settings;
        }

        protected override bool AfterOpen()
        {
            return true;
        }

        protected override void BeforeClose(bool error)
        {
        }

        protected override void OnRxChar(byte ch)
        {
            lock (mLock)
            {
                // Once the 4096-byte buffer is full, further bytes are dropped.
                if (mReceived < mReceiveBuffer.Length)
                {
                    mReceiveBuffer[mReceived++] = ch;
                }

                // Signals only on exact equality. Example: Receive asks for 8 bytes with 3
                // buffered, and the fifth byte to arrive after that raises the event.
                if (mRequestBytes == mReceived)
                {
                    mEvent.Set();
                }
            }
        }

        #endregion // overrides

        /// <summary>
        /// Formats the first numberOfReceivedBytes bytes as uppercase hex without zero padding,
        /// joined by colons, so {0x0A, 0xFF} gives "A:FF". The count must not exceed the array
        /// length.
        /// </summary>
        public static string GetByteArrayLogString(byte[] byteArray, int numberOfReceivedBytes)
        {
            var stringBuilder = new StringBuilder();
            for (int i = 0; i < numberOfReceivedBytes; i++)
            {
                if (i > 0)
                {
                    stringBuilder.Append(":");
                }
                stringBuilder.Append(byteArray[i].ToString("X"));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// The full length is returned only on success, because base.Send throws CommPortException
        /// on failure.
        /// </summary>
        public int Send(byte[] buffer)
        {
            OnBeforeSend(buffer);
            base.Send(buffer);
            return buffer.Length;
        }

        protected virtual void OnBeforeSend(byte[] bytesToSend)
        {}

        public int Receive(byte[] buffer, int rs232TimeoutBetweenRetries, int rs232MaxTimeoutOfAllRetries)
        {
            if (!Settings.Overlapped)
            {
                return ReceiveNonOverlapped(buffer, rs232TimeoutBetweenRetries, rs232MaxTimeoutOfAllRetries);
            }

            int numberOfReceivedBytes = 0;
            lock (mLock)
            {
                // The snapshot and the request are set together under the lock, and the event is
                // reset so a signal left over from an earlier call cannot end this wait early.
                numberOfReceivedBytes = mReceived;
                mRequestBytes = buffer.Length;
                mEvent.Reset();
            }

            if (numberOfReceivedBytes < buffer.Length)
            {
                // Waits up to rs232MaxTimeoutOfAllRetries. After a timeout the code below still
                // returns whatever has arrived, possibly 0 bytes.
                mEvent.WaitOne(rs232MaxTimeoutOfAllRetries, false);
            }

            lock (mLock)
            {
                numberOfReceivedBytes = 0;
                if (mReceived > 0)
                { // We have bytes to copy
                    // Copies the oldest bytes and shifts the rest down. With 10 buffered and a
                    // 4-byte buffer, 4 are returned and 6 remain at the front.
                    numberOfReceivedBytes = mReceived < buffer.Length ? mReceived : buffer.Length;
                    Array.Copy(mReceiveBuffer, buffer, numberOfReceivedBytes);
                    // Move the reminder of data to the begining 
                    for (var i = 0; i < (mReceived - numberOfReceivedBytes); i++)
                    {
                        mReceiveBuffer[i] = mReceiveBuffer[i + numberOfReceivedBytes];
                    }
                    mReceived -= numberOfReceivedBytes;
                }
            }

            return numberOfReceivedBytes;
        }

        protected override void OnTxDone()
        {
        }

        protected override void OnBreak()
        {
        }

        protected override void OnRxException(Exception e)
        {
        }
    }
}
