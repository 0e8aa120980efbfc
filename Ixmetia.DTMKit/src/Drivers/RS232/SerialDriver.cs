/*
 * Adapts CommBase to a pull-style API. OnRxChar appends incoming bytes to a shared 4096-byte
 * buffer, and Receive drains that buffer into the caller's array. In overlapped mode, a lock
 * guards the buffer and counters, and an auto-reset event lets Receive wait for the requested byte
 * count or a timeout; otherwise Receive hands off to ReceiveNonOverlapped.
 */
using System;
using System.Linq;
using System.Threading;
using log4net;
using Ixmetia.DTMKit.Engine;
using System.Text;

namespace Ixmetia.DTMKit.Drivers.RS232
{
    public class SerialDriver : CommBase
    {
        public CommBaseSettings Settings { get; } = new CommBaseSettings();
        public CRCTool CRCTool { get; } = new CRCTool();
        private byte[] mReceiveBuffer = new byte[4096];
        private int mReceived = 0;
        private int mRequestBytes = 0;
        private object mLock = new object();
        private AutoResetEvent mEvent = new AutoResetEvent(false);

        public SerialDriver(IKernel kernel, ILog ioLogger) : base(kernel, ioLogger) { }

        protected override CommBaseSettings CommSettings() => Settings;

        protected override bool AfterOpen() => true;

        protected override void BeforeClose(bool error){}

        protected override void OnRxChar(byte ch)
        {
            lock (mLock)
            {
                // Bytes that arrive once the buffer is full are dropped.
                if (mReceived < mReceiveBuffer.Length)
                {
                    mReceiveBuffer[mReceived++] = ch;
                }
                // Signals only on an exact match; with a request of 8, the eighth buffered byte
                // wakes Receive.
                if (mRequestBytes == mReceived)
                {
                    mEvent.Set();
                }
            }
        }

        /// <summary>
        /// Writes uppercase unpadded hex joined by colons, so {0x0A, 0xFF} gives "A:FF".
        /// </summary>
        public static string GetByteArrayLogString(byte[] byteArray, int numberOfReceivedBytes)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < numberOfReceivedBytes; i++)
            {
                if (i > 0)
                    builder.Append(":");
                builder.Append(byteArray[i].ToString("X"));

            }
            return builder.ToString();
        }

        public int Send(byte[] buffer)
        {
            OnBeforeSend(buffer);
            base.Send(buffer);
            return buffer.Length;
        }

        /// <summary>
        /// Runs before the bytes are handed to the base class, so subclasses can inspect them.
        /// </summary>
        protected virtual void OnBeforeSend(byte[] bytesToSend)
        {

        }


        public int Receive(byte[] buffer, int rs232TimeoutBetweenRetries = 100, int rs232MaxTimeoutOfAllRetries = 200)
        {
            if (!Settings.Overlapped)
            {
                return ReceiveNonOverlapped(buffer, rs232TimeoutBetweenRetries, rs232MaxTimeoutOfAllRetries);
            }

            var result = 0;
            lock (mLock)
            {
                result = mReceived;
                // Publishing the request length under the lock lets OnRxChar set the event once
                // that many bytes are buffered, and Reset clears any earlier signal.
                mRequestBytes = buffer.Length;
                mEvent.Reset();
            }
            if (result < buffer.Length)
                mEvent.WaitOne(rs232MaxTimeoutOfAllRetries, false);
            lock (mLock)
            {
                result = 0;
                if (mReceived > 0)
                {
                    // With 10 bytes buffered and a 4-byte array, Receive returns 4 and moves the
                    // other 6 to the front.
                    result = mReceived < buffer.Length ? mReceived : buffer.Length;
                    Array.Copy(mReceiveBuffer, 0, buffer, 0, result);
                    for (int i = 0; i < mReceived - result; i++)
                    {
                        mReceiveBuffer[i] = mReceiveBuffer[i + result];
                    }
                    mReceived -= result;
                }
            }
            return result;
        }

        protected override void OnTxDone(){}

        protected override void OnBreak(){}

        protected override void OnRxException(Exception e){}
    }
}
