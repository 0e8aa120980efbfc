/*
 * Wraps a System.IO.Ports.SerialPort for RS232 drivers. Derived classes supply the port
 * configuration through CommSettings and hook into the life cycle through AfterOpen and
 * BeforeClose. Open applies the configuration to the port and Close tears it down, and both are
 * serialized on one lock. A SerialPortService subscription reopens the configured port when it is
 * reported as added, and closes and replaces the port object when it is reported as removed, so
 * mSerialPort is swapped at runtime. Send failures surface as CommPortException, while
 * ReceiveNonOverlapped reads synchronously with a timeout and raises Rs232ReceivedNothing when a
 * read times out.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using log4net;
using Ixmetia.Common.Helper.Drivers;

#pragma warning disable 1591

namespace Ixmetia.DTMKit.Drivers.RS232
{
    public abstract class CommBase : IDisposable
    {
        /// <summary>
        /// Byte values of ASCII control characters; in this code DC1 and DC3 serve as the default
        /// XON and XOFF characters.
        /// </summary>
        public enum ASCII : byte
        {
            NULL = 0x00,
            SOH = 0x01,
            STX = 0x02,
            ETX = 0x03,
            EOT = 0x04,
            ENQ = 0x05,
            ACK = 0x06,
            BELL = 0x07,
            BS = 0x08,
            HT = 0x09,
            LF = 0x0A,
            VT = 0x0B,
            FF = 0x0C,
            CR = 0x0D,
            SO = 0x0E,
            SI = 0x0F,
            DC1 = 0x11,
            DC2 = 0x12,
            DC3 = 0x13,
            DC4 = 0x14,
            NAK = 0x15,
            SYN = 0x16,
            ETB = 0x17,
            CAN = 0x18,
            EM = 0x19,
            SUB = 0x1A,
            ESC = 0x1B,
            FS = 0x1C,
            GS = 0x1D,
            RS = 0x1E,
            US = 0x1F,
            SP = 0x20, //' '
            DEL = 0x7F
        }

        /// <summary>
        /// Says how the RTS and DTR lines are driven. Open asserts a line for any value other than
        /// None, so Online, Handshake and Gate all enable it. Handshake on UseRTS also selects RTS
        /// hardware flow control.
        /// </summary>
        public enum HSOutput
        {
            Handshake = 2,
            Gate = 3,
            Online = 1,
            None = 0
        }

        /// <summary>
        /// Result of GetPortAvailableStatus. Unavailable stands for an UnauthorizedAccessException
        /// or InvalidOperationException on open, and Absent stands for any other open failure.
        /// </summary>
        public enum PortStatus
        {
            Unavailable = 0,
            Available = 1,
            Absent = -1
        }

        /// <summary>
        /// Plain field bag describing a port configuration; its public fields are what
        /// XmlSerializer round-trips through SaveAsXML and LoadFromXML.
        /// </summary>
        public class CommBaseSettings
        {
            /// <summary>
            /// The trailing colon is stripped before the name reaches SerialPort, so "COM1:" and
            /// "COM1" open the same port.
            /// </summary>
            public string PortName = "COM1:";
            public int BaudRate = 2400;
            public int DataBits = 8;
            public StopBits StopBits = StopBits.One;
            /// <summary>
            /// Left at its default value, which is Parity.None (0).
            /// </summary>
            public Parity Parity;
            public bool TxFlowCTS = false;
            public bool TxFlowDSR = false;
            public bool TxFlowX = false;
            public bool TxWhenRxXoff = true;
            public bool RxGateDSR = false;
            public bool RxFlowX = false;
            /// <summary>
            /// UseRTS and UseDTR default to None, so a fresh settings object opens with RTS and DTR
            /// deasserted and without RTS handshake.
            /// </summary>
            public HSOutput UseRTS;
            public HSOutput UseDTR;
            public const bool AutoReopen = false;
            public int RxHighWater;
            public int RxLowWater;
            public ASCII XonChar = ASCII.DC1;
            public ASCII XoffChar = ASCII.DC3;
            public bool CheckAllSends = true;
            public uint SendTimeoutMultiplier;
            public uint SendTimeoutConstant;
            public int RxQueue;
            public int TxQueue;
            /// <summary>
            /// Read by SerialDriver.Receive: true routes receives through the byte-by-byte buffer
            /// filled by OnRxChar, false routes them through ReceiveNonOverlapped.
            /// </summary>
            public bool Overlapped = true;

            /// <summary>
            /// Resets framing to 8 data bits, one stop bit and no parity, then maps the Handshake
            /// value to the flow-control fields that Open later translates back into
            /// SerialPort.Handshake. Each of the four Handshake values has a case, and queue and
            /// timeout fields are left untouched.
            /// </summary>
            public void SetStandard(string portName, int baudRate, Handshake handshake)
            {
                DataBits = 8;
                StopBits = StopBits.One;
                Parity = Parity.None;
                PortName = portName;
                BaudRate = baudRate;
                switch(handshake)
                {
                    case Handshake.None:
                        TxFlowCTS = false;
                        TxFlowDSR = false;
                        TxFlowX = false;
                        RxFlowX = false;
                        UseRTS = HSOutput.Online;
                        UseDTR = HSOutput.Online;
                        TxWhenRxXoff = true;
                        RxGateDSR = false;
                        break;
                    case Handshake.XOnXOff:
                        TxFlowCTS = false;
                        TxFlowDSR = false;
                        TxFlowX = true;
                        RxFlowX = true;
                        UseRTS = HSOutput.Online;
                        UseDTR = HSOutput.Online;
                        TxWhenRxXoff = true;
                        RxGateDSR = false;
                        XonChar = ASCII.DC1;
                        XoffChar = ASCII.DC3;
                        break;
                    // UseRTS = Handshake together with TxFlowCTS makes Open choose
                    // Handshake.RequestToSend.
                    case Handshake.RequestToSend:
                        TxFlowCTS = true;
                        TxFlowDSR = false;
                        TxFlowX = false;
                        RxFlowX = false;
                        UseRTS = HSOutput.Handshake;
                        UseDTR = HSOutput.Online;
                        TxWhenRxXoff = true;
                        RxGateDSR = false;
                        break;
                    // UseRTS stays Online here, but TxFlowCTS plus TxFlowX still lead Open to
                    // Handshake.RequestToSendXOnXOff.
                    case Handshake.RequestToSendXOnXOff:
                        TxFlowCTS = true;
                        TxFlowDSR = true;
                        TxFlowX = true;
                        RxFlowX = true;
                        UseRTS = HSOutput.Online;
                        UseDTR = HSOutput.Online;
                        TxWhenRxXoff = true;
                        RxGateDSR = false;
                        XonChar = ASCII.DC1;
                        XoffChar = ASCII.DC3;
                        break;
                }
            }

            /// <summary>
            /// Serializes using the runtime type, so a derived settings class writes its extra
            /// fields as well.
            /// </summary>
            public void SaveAsXML(Stream stream)
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                serializer.Serialize(stream, this);
            }

            /// <summary>
            /// Returns null rather than throwing when the stream does not deserialize.
            /// </summary>
            public static CommBaseSettings LoadFromXML(Stream stream)
            {
                return LoadFromXML(stream, typeof (CommBaseSettings));
            }

            /// <summary>
            /// Derived settings classes pass their own type here, and the result is cast back to
            /// CommBaseSettings. Any exception from Deserialize, including malformed XML, is
            /// swallowed and yields null, so callers must check for null.
            /// </summary>
            protected static CommBaseSettings LoadFromXML(Stream stream, Type type)
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(type);
                try
                {
                    return (CommBaseSettings) serializer.Deserialize(stream);
                }
                catch
                {
                    return null;
                }
            }
        }

        #region data members

        /// <summary>
        /// Not readonly: the port-change handler replaces this object on addition and removal, so
        /// no code should keep its own reference to it.
        /// </summary>
        private SerialPort mSerialPort;
        private readonly SerialPortService mSerialPortService;
        /// <summary>
        /// True while the port is closed or still being opened, and cleared only after AfterOpen
        /// succeeds; CheckOnline uses it to decide whether to attempt a reopen.
        /// </summary>
        private bool mAuto = true;
        /// <summary>
        /// Serializes Open and Close. Open may call Close while holding it, which works because a
        /// C# lock is reentrant on the same thread.
        /// </summary>
        private readonly object mLockObject = new object();

        #endregion // data members

        #region constructor

        /// <summary>
        /// Subscribes to port arrival and removal notifications at construction; Dispose and the
        /// finalizer remove the subscription.
        /// </summary>
        protected CommBase(ILog ioLogger)
        {
            IOLogger = ioLogger;

            mSerialPort = new SerialPort();
            mSerialPortService = new SerialPortService();
            mSerialPortService.SerialPortsChanged += SerialPortsChangedEventHandler;
        }

        #endregion // constructor

        #region properties

        protected ILog IOLogger { get; private set; }

        #endregion // properties

        #region events

        public event Rs232ReceivedNothingEventHandler Rs232ReceivedNothing;

        #endregion // events

        /// <summary>
        /// Replaces the logger used by all later open, close, send, purge and port-change logging.
        /// </summary>
        public void SetLogger(ILog ioLogger)
        {
            IOLogger = ioLogger;
        }

        /// <summary>
        /// checks whether the given port name is available
        /// if the port is not the driver's port to open/close, the driver must be
        /// closed and reopened afterwards if your wish is to have the driver online
        /// after the availability check
        /// </summary>
        /// <param name="portName">port to check, e.g. COM1:</param>
        /// <returns>availability status of the port</returns>
        public static PortStatus GetPortAvailableStatus(string portName)
        {
            // Probes by actually opening a separate SerialPort instance, and closes it again only
            // when the open succeeded.
            SerialPort sp =
                new SerialPort(RemoveColonFromPortName(portName));
            // The specific catches must stay before the general one. UnauthorizedAccessException
            // and InvalidOperationException map to Unavailable, and every other exception maps to
            // Absent.
            try
            {
                sp.Open();
            }
            catch (UnauthorizedAccessException)
            {
                return PortStatus.Unavailable;
            }
            catch (InvalidOperationException)
            {
                return PortStatus.Unavailable;
            }
            catch (Exception)
            {
                return PortStatus.Absent;
            }
            sp.Close();
            return PortStatus.Available;
        }

        /// <summary>
        /// the API method CreateFileA with it's Asc and invalidation functions does
        /// not accept colons at the end of the port name
        /// </summary>
        /// <param name="portName">port name; colons are preferretly inserted afterwards</param>
        /// <returns>port name without colon at the end</returns>
        private static string RemoveColonFromPortName(string portName)
        {
            // TrimEnd removes every trailing colon, so "COM3:" and "COM3::" both become "COM3". A
            // null name throws NullReferenceException.
            return portName.TrimEnd(new[] { ':' });
        }

        /// <summary>
        /// Acts only on the first matching name in a notification, because each branch returns
        /// after handling it. Open and Close take the lock themselves, so this handler needs no
        /// locking of its own.
        /// </summary>
        private void SerialPortsChangedEventHandler(object sender, SerialPortsChangedEventArgs serialPortsChangedEventArgs)
        {
            if (serialPortsChangedEventArgs.SerialPortsChangedEventType == SerialPortsChangedEventType.SerialPortsAdded)
            {
                // Fetched once per notification, so every reported name is compared against the
                // same configured port.
                var portSettings = CommSettings();

                foreach (var addedSerialPortName in serialPortsChangedEventArgs.SerialPorts)
                {
                    // Compared with the configured name because the current SerialPort may be an
                    // unopened one without the settings after a removal.
                    if (addedSerialPortName == RemoveColonFromPortName(portSettings.PortName))
                    {
                        try
                        {
                            IOLogger.Info(string.Format("Serial port '{0}' has been added. Trying to initialize & open it.", addedSerialPortName));

                            // When the serial port is removed, it is automatically closed and disposed.
                            // To re-open it, the wrapped SerialPort must be created before opening.
                            mSerialPort = new SerialPort();

                            Open();
                            return;
                        }
                        catch (Exception exception)
                        {
                            // The exception is logged and not rethrown, so a failed reopen leaves
                            // the driver closed until the next add notification or an explicit
                            // Open.
                            IOLogger.Error(exception.ToString());
                            return;
                        }
                    }
                }
            }
            else if (serialPortsChangedEventArgs.SerialPortsChangedEventType == SerialPortsChangedEventType.SerialPortsRemoved)
            {
                foreach (var removedSerialPortName in serialPortsChangedEventArgs.SerialPorts)
                {
                    // Compared with the port object's own name, which Open set without the
                    // trailing colon.
                    if (removedSerialPortName == mSerialPort.PortName)
                    {
                        try
                        {
                            IOLogger.Info(string.Format("Serial port '{0}' has been removed. Trying to close & dispose it.", removedSerialPortName));

                            // Close runs first so BeforeClose still sees an open port. mSerialPort
                            // stays an unopened port until the same port is reported as added again.
                            Close();
                            mSerialPort.Dispose();
                            mSerialPort = new SerialPort();
                            return;
                        }
                        catch (Exception exception)
                        {
                            IOLogger.Error(exception.ToString());
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// opens the communication with the port
        /// </summary>
        /// <returns>driver status after call</returns>
        public bool Open()
        {
            // do the open/close stuff synchronously: Aborting the close/open method without waiting for the cleanup
            // to finish has caused too many big instabilities
            lock (mLockObject)
            {
                // Returns false without reapplying settings when the port is already open, so
                // settings changes take effect only after a Close and a new Open.
                if (mSerialPort.IsOpen)
                {
                    return false;
                }
                string log = string.Empty;
                // Settings are read fresh on each open, so changes made to the object returned by
                // CommSettings apply on the next Open.
                CommBaseSettings settings = CommSettings();

                mSerialPort.PortName = RemoveColonFromPortName(settings.PortName);
                mSerialPort.BaudRate = settings.BaudRate;
                mSerialPort.Parity = settings.Parity;
                mSerialPort.DataBits = settings.DataBits;
                mSerialPort.StopBits = settings.StopBits;
                mSerialPort.RtsEnable = ((int)settings.UseRTS != 0);
                // Any HSOutput other than None asserts the line, so UseRTS = Handshake (2) gives
                // RtsEnable true. The handshake chosen next combines the CTS/RTS and XON/XOFF
                // flags: TxFlowCTS false, UseRTS Handshake and RxFlowX true give
                // RequestToSendXOnXOff, while all flags false give None.
                mSerialPort.DtrEnable = ((int)settings.UseDTR != 0);
                // Set proper hardware handshake	
                mSerialPort.Handshake = (settings.TxFlowCTS || settings.UseRTS == HSOutput.Handshake)
                    ? ((settings.TxFlowX || settings.RxFlowX) ? Handshake.RequestToSendXOnXOff : Handshake.RequestToSend)
                    : ((settings.TxFlowX || settings.RxFlowX) ? Handshake.XOnXOff : Handshake.None);
                // The encoding affects only the string-based SerialPort methods; the byte-array
                // Write and Read calls used here are unaffected.
                mSerialPort.Encoding = Encoding.UTF8;

                // Only UnauthorizedAccessException is retried. 20 tries at 50 ms add up to about
                // one second of sleeping, all while holding the lock, so concurrent Close calls
                // wait meanwhile.
                const int maxNumberOfTries = 20;
                const int sleepTimeInMilliseconds = 50;
                int numberOfTries = maxNumberOfTries;

                while (numberOfTries > 0)
                {
                    try
                    {
                        // The log text is rebuilt on each attempt, so messages from retries don't
                        // accumulate.
                        log = "Opening serial port '" + mSerialPort.PortName + "'...";
                        mSerialPort.Open();

                        log += "Succeeded.";
                        IOLogger.Info(log);
                        // mAuto stays true during AfterOpen and after a rejected AfterOpen; it is
                        // cleared only once the derived setup succeeds.
                        mAuto = true;
                        if (AfterOpen())
                        {
                            mAuto = false;
                            return true;
                        }
                        // A rejected AfterOpen closes the port again, which runs
                        // BeforeClose(false) and reenters the lock on this thread.
                        Close();
                        return false;
                    }
                    catch (UnauthorizedAccessException exception)
                    {
                        --numberOfTries;
                        log += "Failed (UnauthorizedAccessException): ";
                        IOLogger.Error(log + exception.Message + " -> Retrying in about " + sleepTimeInMilliseconds + " milliseconds...");
                        Thread.Sleep(sleepTimeInMilliseconds);
                    }
                    catch(Exception ex)
                    {
                        // Any other open failure ends the call at once, without a retry.
                        log += "Failed: ";
                        IOLogger.Error(log + ex.Message);
                        return false;
                    }
                }

                // Reached only when all 20 attempts failed with UnauthorizedAccessException.
                return false;
            }
        }

        /// <summary>
        /// closes the communication with the port
        /// </summary>
        /// <returns>driver status after call</returns>
        public bool Close()
        {
            // do the open/close stuff synchronously: Aborting the close/open method without waiting for the cleanup
            // to finish has caused too many big instabilities
            lock (mLockObject)
            {
                // Returns true whenever the port was open. BeforeClose runs before InternalClose,
                // so derived code still sees an open port.
                if (mSerialPort.IsOpen)
                {
                    mAuto = true;
                    BeforeClose(false);
                    InternalClose();

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Closes the wrapped port and logs the outcome. Exceptions are logged and swallowed, so
        /// Close still returns true for a port that was open.
        /// </summary>
        private void InternalClose()
        {
            string log = string.Empty;
            try
            {
                log = "Closing serial port '" + mSerialPort.PortName +  "'...";
                mSerialPort.Close();
                
                log += "Succeeded.";
                IOLogger.Info(log);
            }
            catch (Exception ex)
            {
                log += "Failed: ";
                IOLogger.Error(log + ex.Message);
            }
        }

        /// <summary>
        /// Closes first so BeforeClose runs, then detaches from the port-change notifications and
        /// cleans up the service.
        /// </summary>
        public void Dispose()
        {
            Close();

            mSerialPortService.SerialPortsChanged -= SerialPortsChangedEventHandler;
            mSerialPortService.CleanUp();
        }

        /// <summary>
        /// Performs the same steps as Dispose.
        /// </summary>
        ~CommBase()
        {
            Close();

            mSerialPortService.SerialPortsChanged -= SerialPortsChangedEventHandler;
            mSerialPortService.CleanUp();
        }

        /// <summary>
        /// False whenever the port is closed; otherwise the answer comes from CheckOnline.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                if (mSerialPort.IsOpen)
                {
                    return CheckOnline();
                }
                return false;
            }
        }

        /// <summary>
        /// A null array also fails inside the try, so every failure, including a closed port,
        /// reaches callers as a CommPortException whose message names the port.
        /// </summary>
        protected void Send(byte[] bytesToSend)
        {
            try
            {
                mSerialPort.Write(bytesToSend, 0, bytesToSend.Length);
            }
            catch (Exception exception)
            {
                string failedMessage = "Sending on serial port '" + mSerialPort.PortName + "' failed: " + exception.Message;
                IOLogger.Error(failedMessage);
                throw new CommPortException(failedMessage);
            }
        }

        /// <summary>
        /// Discards both received and pending outgoing bytes. Failures such as a closed port are
        /// logged and not thrown, so Purge can be called in any state.
        /// </summary>
        public void Purge()
        {
            try
            {
                mSerialPort.DiscardInBuffer();
                mSerialPort.DiscardOutBuffer();
            }
            catch(Exception exception)
            {
                IOLogger.Error("Purging the driver's input and output buffer failed: " + exception.Message);
            }
        }

        /// <summary>
        /// Wraps the byte in a one-element array so it follows the same error path as the array
        /// overload.
        /// </summary>
        protected void Send(byte tosend)
        {
            var bytesToSend = new byte[1];
            bytesToSend[0] = tosend;
            Send(bytesToSend);
        }

        /// <summary>
        /// Fills buffer from the start with repeated blocking reads until it is full or a read
        /// times out, and returns the number of bytes obtained. ReadTimeout is set to
        /// rs232MaxTimeoutOfAllRetries for every Read, so each read may wait that long, and
        /// rs232TimeoutBetweenRetries is only passed on to the event. Example: with a 10-byte
        /// buffer, a read of 4 followed by a timeout raises Rs232ReceivedNothing with 6 requested
        /// and returns 4.
        /// </summary>
        protected int ReceiveNonOverlapped(byte[] buffer, int rs232TimeoutBetweenRetries, int rs232MaxTimeoutOfAllRetries)
        {
            // Each Read writes at offset 0 of this scratch array, and the copy loop appends those
            // bytes at the current count in buffer.
            var receiveBuffer = new byte[buffer.Length];

            uint numberOfReceivedBytes = 0;
            mSerialPort.ReadTimeout = rs232MaxTimeoutOfAllRetries;

            // An empty buffer skips the loop and returns 0.
            while (numberOfReceivedBytes < buffer.Length)
            {
                int currentNumberOfAvailableBytes = 0;
                // We have received less bytes than we have requested
                int numberOfBytesToRead = buffer.Length - (int)numberOfReceivedBytes;

                try
                {
                    currentNumberOfAvailableBytes = mSerialPort.Read(receiveBuffer, 0, numberOfBytesToRead);
                }
                catch (TimeoutException)
                {
                    // The event reports attempt 1 of 1 and 0 bytes received, because the timed-out
                    // Read assigned nothing.
                    if (Rs232ReceivedNothing != null)
                    {
                        Rs232ReceivedNothing(this, new Rs232ReceivedNothingEventArgs((uint)numberOfBytesToRead, (uint)currentNumberOfAvailableBytes, retryAttemptNumber: 1, totalRetries: 1, rs232MaxTimeoutOfAllRetries: rs232MaxTimeoutOfAllRetries, rs232TimeoutBetweenRetries: rs232TimeoutBetweenRetries));
                    }
                }

                // There is nothing left to read -> exit with the values we already got
                if (currentNumberOfAvailableBytes == 0)
                {
                    break;
                }

                for (int i = 0; i < currentNumberOfAvailableBytes; i++)
                {
                    buffer[numberOfReceivedBytes++] = receiveBuffer[i];
                }
            }

            return (int)numberOfReceivedBytes;
        }

        /// <summary>
        /// The default returns a fresh default object (COM1:, 2400 baud, 8N1) on each call, so
        /// changes made to a returned instance are lost. Derived drivers override this to return
        /// settings that persist.
        /// </summary>
        protected virtual CommBaseSettings CommSettings()
        {
            return new CommBaseSettings();
        }

        /// <summary>
        /// Returning false makes Open close the port again and report failure.
        /// </summary>
        protected virtual bool AfterOpen()
        {
            return true;
        }

        /// <summary>
        /// Called from Close with error false while the port is still open.
        /// </summary>
        protected virtual void BeforeClose(bool error)
        {
        }

        protected virtual void OnRxChar(byte ch)
        {
        }

        protected virtual void OnTxDone()
        {
        }

        protected virtual void OnBreak()
        {
        }

        protected virtual void OnRxException(Exception e)
        {
        }

        /// <summary>
        /// Attempts a reopen through Open, including its retry loop, only when the port is closed
        /// and mAuto is set.
        /// </summary>
        private bool CheckOnline()
        {
            if(mSerialPort.IsOpen)
            {
                return true;
            }
            if(mAuto)
            {
                if(Open())
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Thrown by Send with the logged failure text. The constructor taking an Exception uses a
    /// fixed message and keeps the cause as InnerException.
    /// </summary>
    public class CommPortException : ApplicationException
    {
        public CommPortException(string desc)
            : base(desc)
        {
        }

        public CommPortException(Exception e)
            : base("Receive Thread Exception", e)
        {
        }
    }
}
