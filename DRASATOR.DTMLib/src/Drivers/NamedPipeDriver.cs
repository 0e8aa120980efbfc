/*
 * Talks to a pipe server over a Windows named pipe, opened with CreateFile for overlapped
 * read/write and wrapped in an asynchronous FileStream. Open first drops any existing connection,
 * waits 500 ms and connects; Connect logs and returns false when the pipe cannot be opened. Send
 * raises BeforeExecutingIOReqeust, logs the bytes as hex and ASCII, then writes and flushes.
 * Receive keeps reading until the buffer is full or an overall deadline passes. Each read is
 * guarded by a one-shot timer whose expiry runs CleanUp and closes the stream, so a blocked read
 * ends in an exception that surfaces as NamedPipeException.
 */
namespace DRASATOR.DTMLib.Drivers
{
    /// <summary>
    /// The Class NamedPipeDriver that allows the communication with a pipe server.
    /// The pipename has to be unique throughout the system. It is managed by the method
    /// CreateNamedPipeFileName.
    /// Clients have to connect with the PipeName property ("\\\\.\\pipe\\SimPipe\\" + simulationname).
    /// </summary>

    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Timers;

    using Microsoft.Win32.SafeHandles;

    using Ixmetia.DTMKit.Trace;
    using Ixmetia.DTMKit.XML;
    using DRASATOR.DTMLib.Communication;


    public class NamedPipeDriver : IDriverTransaction, IDriver, IDriverTransaction2
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// CreateFile only opens an existing pipe and never creates one. It uses overlapped I/O to
        /// match the asynchronous FileStream built in Connect.
        /// </summary>
        private const uint OPEN_EXISTING = 3;
        private const uint FILE_FLAG_OVERLAPPED = 0x40000000;
        private const int BUFFER_SIZE = 4096;
        private const int INVALID_HANDLE_VALUE = -1; // avoids overflow exception issue on 64bit

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateFile(
               string pipeName,
               uint dwDesiredAccess,
               uint dwShareMode,
               IntPtr lpSecurityAttributes,
               uint dwCreationDisposition,
               uint dwFlagsAndAttributes,
               IntPtr hTemplate
               );

        /// <summary>
        /// The string constructor carries a plain message. The Exception constructor wraps the
        /// cause under the driver prefix, and Receive uses it for every failure.
        /// </summary>
        public class NamedPipeException : ApplicationException
        {
            public NamedPipeException(string desc)
              : base(desc)
            {
            }
            public NamedPipeException(Exception e)
              : base(NAMED_PIPE_DRIVER + "Exception on read IO-stream from pipe", e)
            {
            }
        }
        /// <summary>
        /// The stream owns the pipe handle through its SafeFileHandle, so closing the stream also
        /// closes the handle. mFileHandle is only zeroed in CleanUp.
        /// </summary>
        private FileStream mIOStream;
        private IntPtr mFileHandle;

        private const string NAMED_PIPE_DRIVER = "[NamedPipe Protocol] ";

        /// <summary>
        /// Non-null only while connected. ReadReceivedBuffer reads nothing and returns 0 when it is
        /// null.
        /// </summary>
        private System.Timers.Timer mReadStreamTimer;
        private ASCIIEncoding mEncoder = new ASCIIEncoding();
        private bool mIsConnected;

        private bool IsConnected
        {
            get { return mIsConnected; }
        }

        private string mPipeName = string.Empty;

        private string PipeName
        {
            get
            {
                return this.mPipeName;
            }
        }

        /// <summary>
        /// Does nothing when already connected and reports true, so no second handle is opened.
        /// </summary>
        private bool Connect()
        {
            if (!IsConnected)
            {
                mFileHandle = CreateFile(
                mPipeName,
                (GENERIC_READ | GENERIC_WRITE),
                0,
                IntPtr.Zero,
                OPEN_EXISTING,
                FILE_FLAG_OVERLAPPED,
                IntPtr.Zero);
                // A failed open is logged at Info level and returned as false rather than thrown,
                // because a transport handler ping may probe a pipe that is not running.
                if (mFileHandle.ToInt32() == INVALID_HANDLE_VALUE)
                {
                    var sb = new StringBuilder();
                    sb.Append(NAMED_PIPE_DRIVER);
                    sb.Append("Could not connect namedpipe '" + PipeName + "'.");
                    sb.Append("\nMaybe this is just due to a Ping from a TransportHandler, thus it would be okay if the pipe is not connected.");
                    sb.Append("\nOtherwise if you expect the pipe to be connected you have to check your pipe name or start the pipe.");
                    KitLogger.GetErrorLogger().Info(sb.ToString());
                    return false;
                }

                // The true flags mark the handle as owned by the stream and the stream as
                // asynchronous, matching FILE_FLAG_OVERLAPPED.
                mIOStream = new FileStream(new SafeFileHandle(mFileHandle, true), FileAccess.ReadWrite, BUFFER_SIZE, true);

                // Start the timeout timer
                mReadStreamTimer = new System.Timers.Timer();

                mIsConnected = true;
            }
            return IsConnected;
        }

        /// <summary>
        /// Constructor of the class NamedPipeDriver.
        /// </summary>
        public NamedPipeDriver(string pipeName)
        {
            // No connection is made here; IDriver.Open must be called before any Send or Receive.
            mPipeName = pipeName;
        }

        /// <summary>
        /// Method to send a number of bytes.
        /// </summary>
        /// <param name="tosend">Byte array with the bytes to be sent via the communication pipe.</param>
        private void Send(byte[] tosend)
        {
            // Needs an open connection, since mIOStream is null before Connect and after CleanUp.
            mIOStream.Write(tosend, 0, tosend.Length);
            mIOStream.Flush();
        }

        /// <summary>
        /// Process data, received from named pipe, manually.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="timeoutBetweenRetries"></param>
        /// <param name="maxTimeoutOfAllRetries"></param>
        private int Receive(byte[] buffer, int timeoutBetweenRetries, int maxTimeoutOfAllRetries)
        {
            int bytesRead = 0;
            // An empty buffer skips all I/O and returns 0, but the log line below is still
            // written.
            if (buffer.Length != 0)
            {
                try
                {
                    // For example, the ping maximum of 200 ms is raised to 3000 ms here, while 201
                    // ms is kept.
                    if (maxTimeoutOfAllRetries <= 200)
                    {
                        // It not allowed to have max timeout less then default value (200 ms).
                        var alternativeTimeout = 3000;
                        KitLogger.GetErrorLogger().Info(
                            string.Format("{0}MaxTimeoutOfAllRetries Value increased from {1} to {2}", 
                            NAMED_PIPE_DRIVER,
                            maxTimeoutOfAllRetries,
                            alternativeTimeout));
                        maxTimeoutOfAllRetries = alternativeTimeout;
                    }
                    // The deadline is checked only between reads. A read that starts just before
                    // it can still block for up to another maxTimeoutOfAllRetries milliseconds
                    // until its timer closes the stream.
                    var timeout = DateTime.Now.AddMilliseconds(Convert.ToDouble(maxTimeoutOfAllRetries));
                    while (DateTime.Now < timeout)
                    {
                        // Each read fills only the remaining space. For an 8-byte buffer that got
                        // 3 bytes, the next call reads at offset 3 and asks for 5.
                        int lastRead = this.ReadReceivedBuffer(buffer, bytesRead, maxTimeoutOfAllRetries);

                        bytesRead += lastRead;
                        if (buffer.Length == bytesRead)
                        {
                            break;
                        }
                    }

                    // A short read throws here. The catch below wraps it again, so the caller gets
                    // a NamedPipeException whose inner exception is also a NamedPipeException.
                    if (bytesRead != buffer.Length)
                    {
                        throw new NamedPipeException("No all bytes received from the pipe. Connection interruped or timeout expired!");
                    }
                }
                catch (Exception e)
                {
                    throw new NamedPipeException(e);
                }
            }
            string hexText = Util.ToString(buffer);
            string text = mEncoder.GetString(buffer);
            KitLogger.GetErrorLogger().Info(
                string.Format(
                    "{0}Response message from CommDTM-Client to Pipe-Server: {1}({2})",
                        NAMED_PIPE_DRIVER, hexText, text));
            return bytesRead;
        }

        private int ReadReceivedBuffer(byte[] buffer, int offset, int maxTimeoutOfAllRetries)
        {
            int count = 0;
            if (mReadStreamTimer != null)
            {
                // Interval is in milliseconds, and AutoReset false makes the timer fire at most
                // once. The handler is attached per read and detached afterwards, so only one
                // subscription exists at a time.
                mReadStreamTimer.Interval = maxTimeoutOfAllRetries;
                mReadStreamTimer.AutoReset = false;
                mReadStreamTimer.Elapsed += this.ReadStreamTimer_Elapsed;
                mReadStreamTimer.Start();
                // Blocks until data arrives. If the timer fires first, CleanUp closes the stream
                // and this call throws, which ends the receive.
                count = mIOStream.Read(buffer, offset, buffer.Length - offset);
                // Checked again because the timer thread may have run CleanUp and cleared the
                // field during Read.
                if (mReadStreamTimer != null)
                {
                    mReadStreamTimer.Elapsed -= this.ReadStreamTimer_Elapsed;
                    mReadStreamTimer.Stop();
                }
            }
            return count;
        }

        private void ReadStreamTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.CleanUp();
        }

        /// <summary>
        /// Closes the communication pipe.
        /// </summary>
        private void CleanUp()
        {
            // Can be called repeatedly; it does nothing when not connected.
            if (IsConnected)
            {
                if (mReadStreamTimer != null)
                {
                    mReadStreamTimer.Elapsed -= this.ReadStreamTimer_Elapsed;
                    mReadStreamTimer.Stop();
                    mReadStreamTimer = null;
                }
                if (mIOStream != null)
                {
                    mIOStream.Close();
                    mFileHandle = IntPtr.Zero;
                    mIOStream = null;
                }
                mIsConnected = false;
            }
        }

        /// <summary>
        /// Reports the whole buffer as sent, since Write either writes every byte or throws.
        /// </summary>
        int IDriverTransaction.Send(byte[] buffer)
        {
            if (BeforeExecutingIOReqeust != null)
            {
                BeforeExecutingIOReqeust(
                  this,
                  new BeforeExecutingIORequestEventArgs(buffer));
            }

            var hexText = Util.ToString(buffer);
            var text = mEncoder.GetString(buffer);
            KitLogger.GetErrorLogger().Info(
                string.Format(
                    "{0}Request message in CommDTM-Client from Pipe-Server: {1}({2})",
                        NAMED_PIPE_DRIVER, hexText, text));
            this.Send(buffer);
            return buffer.Length; 
        }

        int IDriverTransaction.Receive(byte[] buffer, int timeoutBetweenRetries, int maxTimeoutOfAllRetries)
        {
            return this.Receive( buffer, timeoutBetweenRetries, maxTimeoutOfAllRetries);
        }

        /// <summary>
        /// Open the communication driver regarding its configuration.
        /// </summary>
        /// <returns></returns>
        bool IDriver.Open()
        {
            // Unlike the serial driver, Open always drops an existing connection and pauses 500 ms
            // before reconnecting.
            CleanUp();
            Thread.Sleep(500);
            return Connect();
        }

        /// <summary>
        /// Close the communication driver.
        /// </summary>
        void IDriver.Close()
        {
            this.CleanUp();
        }

        /// <summary>
        /// Purge communication driver.
        /// </summary>
        void IDriverTransaction.Purge()
        {
            // Not supported.
        }

        /// <summary>
        /// Get a value that indicates whether this driver is open or not.
        /// </summary>
        bool IDriver.IsOpen
        {
            get { return this.IsConnected; }
        }

        /// <summary>
        /// Occurs when the driver is finished Rx and read all response buffer.
        /// </summary>
        public event BeforeExecutingIORequestDelegate BeforeExecutingIOReqeust;
    }

}
