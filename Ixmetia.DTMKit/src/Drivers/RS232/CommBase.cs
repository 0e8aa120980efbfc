/*
 * Wraps a System.IO.Ports.SerialPort in an abstract base whose subclasses supply the port settings
 * through CommSettings and may reject a freshly opened port through AfterOpen. Open configures the
 * port from those settings and retries on I/O or access errors, Close runs BeforeClose before
 * shutting it, and Send and ReceiveNonOverlapped move raw bytes. A SerialPortService reports
 * device changes: when the configured port appears it is reopened on a new SerialPort, and when it
 * disappears the kernel's communication channels are told before it is closed and replaced.
 * mLockObject serializes Open and Close.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Threading;

using log4net;

using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.IDTMKit.Driver.SerialPort;

namespace Ixmetia.DTMKit.Drivers.RS232
{
    /// <summary>
    /// Subclasses override CommSettings to choose port, speed and flow control; the settings are
    /// read again on every Open, so changes take effect at the next open.
    /// </summary>
    public abstract class CommBase : IDisposable
    {
        #region DerivedClass

        /// <summary>
        /// Plain settings object whose public fields carry their defaults (COM1:, 2400 baud, 8 data
        /// bits, one stop bit, no parity) and are what XmlSerializer writes and reads; AutoReopen
        /// is a const and so is not serialized.
        /// </summary>
        public class CommBaseSettings
        {
            /// <summary>
            /// May end in a colon; ConfigureSerialPort and the device-added handler strip trailing
            /// colons before use, so "COM1:" and "COM1" name the same port.
            /// </summary>
            public string PortName = "COM1:";

            public int BaudRate = 2400;

            public int DataBits = 8;

            public StopBits StopBits = StopBits.One;

            public Parity Parity = Parity.None;

            public bool TxWhenRxXoff = true;

            public bool TxFlowCTS;

            public bool TxFlowDSR;

            public bool TxFlowX;

            public bool RxGateDSR;

            public bool RxFlowX;

            /// <summary>
            /// ConfigureSerialPort raises RTS for any value other than None, and the Handshake
            /// value also selects RTS/CTS flow control.
            /// </summary>
            public HSOutput UseRTS;

            /// <summary>
            /// ConfigureSerialPort raises DTR for any value other than None and reads nothing else
            /// from it.
            /// </summary>
            public HSOutput UseDTR;

            public int RxHighWater;

            public int RxLowWater;

            public ASCII XonChar = ASCII.DC1;

            public ASCII XoffChar = ASCII.DC3;

            public uint SendTimeoutMultiplier;

            public uint SendTimeoutConstant;

            public int RxQueue;

            public int TxQueue;

            public bool CheckAllSends = true;

            public bool Overlapped = true;    // set to true to use overlapped IO

            public const bool AutoReopen = false;

            /// <summary>
            /// Always resets the frame to 8 data bits, one stop bit and no parity, then sets the
            /// flow fields so that ConfigureSerialPort maps them back to the same Handshake;
            /// XonChar and XoffChar are only set in the two XON/XOFF cases, and the other cases
            /// keep their previous values.
            /// </summary>
            public void SetStandard (string portName, int baudRate, Handshake handshake)
            {
                DataBits = 8;

                StopBits = StopBits.One;
                Parity = Parity.None;
                PortName = portName;
                BaudRate = baudRate;
                switch (handshake)
                {
                    // No flow control: RTS and DTR are simply held high while the port is open,
                    // which ConfigureSerialPort turns into Handshake.None.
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

                    // Software flow only: with TxFlowCTS false and RTS not in Handshake mode, the
                    // X flows map to Handshake.XOnXOff.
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
                        
                    // UseRTS set to Handshake together with TxFlowCTS maps to
                    // Handshake.RequestToSend, since no X flow is set.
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

                    // Unlike the plain RequestToSend case, RTS stays Online here; TxFlowCTS and the
                    // X flows make ConfigureSerialPort set the RequestToSendXOnXOff handshake.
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
            /// Uses the runtime type, so a derived settings class is written with its own public
            /// fields too; the stream is left open.
            /// </summary>
            public void SaveAsXML (Stream stream)
            {
                var serializer = new XmlSerializer(GetType());
                serializer.Serialize(stream, this);
            }

            /// <summary>
            /// Reads the base type only; derived settings classes pass their own type to the
            /// protected overload.
            /// </summary>
            public static CommBaseSettings LoadFromXML (Stream stream)
            {
                return LoadFromXML(stream, typeof(CommBaseSettings));
            }

            /// <summary>
            /// Any failure while deserializing, such as malformed XML or a different root element,
            /// yields null rather than an exception, so callers must test for null.
            /// </summary>
            protected static CommBaseSettings LoadFromXML (Stream stream, Type type)
            {
                var serializer = new XmlSerializer(type);
                try
                {
                    return (CommBaseSettings)serializer.Deserialize(stream);
                }
                catch
                {
                    return null;
                }
            }
        }
        #endregion


        #region Classes, Structs, and Enums

        /// Generic ASCII characters.
        public enum ASCII : byte
        {
            /// Null
            NULL = 0x00,
            /// Start of Header
            SOH = 0x01,
            /// Start of Text
            STX = 0x02,
            /// End of Text
            ETX = 0x03,
            /// End of Transmission
            EOT = 0x04,
            /// Enquiry
            ENQ = 0x05,
            /// Acknowledge
            ACK = 0x06,
            /// Bell
            BELL = 0x07,
            /// Backspace
            BS = 0x08,
            /// Horizontal Tab
            HT = 0x09,
            /// Line Feed
            LF = 0x0a,
            /// Vertical Tab
            VT = 0x0b,
            /// Form Feed
            FF = 0x0c,
            /// Carraige Return
            CR = 0x0d,
            /// Shift Out
            SO = 0x0e,
            /// Shift In
            SI = 0x0f,
            /// Xon
            DC1 = 0x11,
            /// Device Control Two (not typically used)
            DC2 = 0x12,
            /// Xoff
            DC3 = 0x13,
            /// Device Control Four (not typically used)
            DC4 = 0x14,
            /// Negative Acknowledge
            NAK = 0x15,
            /// Synchronization
            SYN = 0x16,
            /// End of Transmission Block
            ETB = 0x17,
            /// Cancel
            CAN = 0x18,
            /// End of Medium
            EM = 0x19,
            /// Substitute
            SUB = 0x1a,
            /// Escape
            ESC = 0x1b,
            /// File Separator
            FS = 0x1c,
            /// Group Separator
            GS = 0x1d,
            /// Record Separator
            RS = 0x1e,
            /// Unit Separator
            US = 0x1f,
            /// Space
            SP = 0x20,
            /// Delete
            DEL = 0x7f
        }

        /// Determines which status type output the port will use.
        public enum HSOutput
        {
            /// Specifies the flow-control character output with the XonChar/XoffChar signal.
            Handshake = 2,
            /// Specifies whether the DTR/RTS line is raised with the Open signal and lowered with the Close signal.
            Gate = 3,
            /// Specifies whether the DTR/RTS line is raised with the Open signal and stays high for the duration of the open port.
            Online = 1,
            /// Specifies no handshaking
            None = 0
        }

        /// <summary>
        /// Unavailable and Available take the implicit values 0 and 1; Absent is set to -1.
        /// </summary>
        public enum PortStatus
        {
            Unavailable,
            Available,
            Absent = -1
        }

        #endregion

        #region Static PortState

        /// <summary>
        /// Probes the port by opening and closing it. Because the filtered catch comes first, every
        /// exception is retried while attempts remain, and only the last one reaches the typed
        /// catches: access denial or an invalid operation gives Unavailable, anything else, such as
        /// an I/O error, gives Absent.
        /// </summary>
        public static PortStatus GetPortAvailableStatus(string portName, ILog log = null)
        {
            var serialPort = new SerialPort(RemoveColonFromPortName(portName));
            var sleepTimeIfPortIsntOpen = TimeSpan.FromMilliseconds(50);
            var connectionAttemptsIfPortIsntUnavailable = 5;

            while(true)
            {
                try
                {
                    serialPort.Open();
                    serialPort.Close();

                    return PortStatus.Available;
                }
                catch (System.Exception exception) when(connectionAttemptsIfPortIsntUnavailable > 0)
                {
                    // Starting from five, five failures are retried after 50 ms each (250 ms in
                    // all); the sixth, with the counter at zero, fails the filter and falls
                    // through.
                    connectionAttemptsIfPortIsntUnavailable--;
                    log?.Warn($"Exception in GetPortAvailableStatus: {exception.Message}", exception);
                    log?.Warn($"{connectionAttemptsIfPortIsntUnavailable} attempts left. Try again in {sleepTimeIfPortIsntOpen.TotalMilliseconds} ms.");
                    Thread.Sleep(sleepTimeIfPortIsntOpen);
                }
                catch (UnauthorizedAccessException)
                {
                    return PortStatus.Unavailable;
                }
                catch (InvalidOperationException)
                {
                    return PortStatus.Unavailable;
                }
                catch (System.Exception)
                {
                    return PortStatus.Absent;
                }
            }
        }

        /// <summary>
        /// TrimEnd removes every trailing colon, so "COM1:" becomes "COM1"; names without one are
        /// returned unchanged.
        /// </summary>
        private static string RemoveColonFromPortName(string portName)
        {
            var delimiter = ":";
            return portName.TrimEnd(delimiter.ToCharArray());
        }

        #endregion

        #region Fields

        /// <summary>
        /// Replaced by the device-change handler when the port is added or removed, so other
        /// members must read the field each time rather than keep the instance.
        /// </summary>
        private SerialPort mSerialPort;

        /// <summary>
        /// Set before AfterOpen runs and by Close, cleared only when Open fully succeeds;
        /// CheckOnline tries to reopen only while it is set.
        /// </summary>
        private bool mAuto = true;

        /// <summary>
        /// Only used to reach the channel list, and only when it is a Kernel.
        /// </summary>
        private readonly IKernel mKernel;

        /// <summary>
        /// Guards Open and Close, which may also be entered from the device-change handler; Send,
        /// Purge and ReceiveNonOverlapped do not take it.
        /// </summary>
        private readonly object mLockObject = new object();

        /// <summary>
        /// Its constructor already starts watching for device changes, so the handler may run as
        /// soon as this constructor subscribes it.
        /// </summary>
        private readonly SerialPortService mSerialPortService;

        #endregion

        #region Constructors, destructor

        /// <summary>
        /// Creates an unconfigured, closed port; the name and line settings are applied only when
        /// Open calls ConfigureSerialPort.
        /// </summary>
        protected CommBase (IKernel kernel, ILog ioLogger)
        {
            mKernel = kernel;
            IOLogger = ioLogger;
            mSerialPort = new SerialPort();
            mSerialPortService = new SerialPortService();
            mSerialPortService.SerialPortsChanged += SerialPortsChangedEventHandler;
        }

        #endregion

        #region properties

        /// <summary>
        /// Open, Close, Send, Purge and the device-change handler call it without a null check, so
        /// it has to be set before any of them run.
        /// </summary>
        protected ILog IOLogger { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised by ReceiveNonOverlapped when a read times out, before it returns the bytes
        /// gathered so far.
        /// </summary>
        public event Rs232ReceivedNothingEventHandler Rs232ReceivedNothing;

        #endregion

        #region Logging

        /// <summary>
        /// Replaces the logger for all later I/O messages, including those from the device-change
        /// handler.
        /// </summary>
        public void SetLogger(ILog ioLogger)
        {
            IOLogger = ioLogger;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// On an added event, only a port whose name matches the configured PortName with colons
        /// removed is handled: a fresh SerialPort is opened and channels are notified. On a removed
        /// event, only the port currently in use is handled: channels are notified first, then the
        /// port is closed, disposed and replaced. In both cases only the first matching name is
        /// processed and any exception is logged, not rethrown.
        /// </summary>
        private void SerialPortsChangedEventHandler(
            object sender,
            SerialPortsChangedEventArgs serialPortsChangedEventArgs)
        {
            if (serialPortsChangedEventArgs.SerialPortsChangedEventType == SerialPortsChangedEventType.Added)
            {
                // Settings are read once per event, so the name compared below is the one current
                // when the event arrives.
                CommBaseSettings commBaseSettings = CommSettings();

                foreach (string serialPortName in serialPortsChangedEventArgs.SerialPorts)
                {
                    if (serialPortName == RemoveColonFromPortName(commBaseSettings.PortName))
                    {
                        try
                        {
                            IOLogger.Info($"Serial port '{serialPortName}' has been added. Trying to initialize & open it.");

                            // The new instance gets its name and line settings inside Open through
                            // ConfigureSerialPort; if Open returns false, the channels below are
                            // still notified.
                            mSerialPort = new SerialPort();
                            Open();
                            CommunicationChannelsOnSerialPortsChanged(
                                SerialPortsChangedEventType.Added,
                                new[] { serialPortName });
                            return;
                        }
                        catch (System.Exception exception)
                        {
                            IOLogger.Error(exception.ToString());
                            return;
                        }
                    }
                }
            }
            else if (serialPortsChangedEventArgs.SerialPortsChangedEventType == SerialPortsChangedEventType.Removed)
            {
                foreach (string serialPortName in serialPortsChangedEventArgs.SerialPorts)
                {
                    // Compared with the live port's name, which ConfigureSerialPort set without
                    // the colon.
                    if (mSerialPort != null && serialPortName == mSerialPort.PortName)
                    {
                        try
                        {
                            IOLogger.Info($"Serial port '{serialPortName}' has been removed. Trying to close & dispose it.");

                            // Channels hear of the removal before Close runs BeforeClose and shuts
                            // the port.
                            CommunicationChannelsOnSerialPortsChanged(
                                SerialPortsChangedEventType.Removed,
                                new[] { serialPortName });
                            Close();
                            mSerialPort.Dispose();
                            // An unopened port stands in after removal, so Open and Send fail as on a
                            // missing port until the port is added again.
                            mSerialPort = new SerialPort(serialPortName);

                            return;
                        }
                        catch (System.Exception exception)
                        {
                            IOLogger.Error(exception.ToString());
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the change to every channel in the kernel that is a CommunicationChannel; other
        /// channel types are skipped by the as cast.
        /// </summary>
        private void CommunicationChannelsOnSerialPortsChanged(
            SerialPortsChangedEventType serialPortsChangedEventType,
            IEnumerable<string> changedSerialPorts)
        {
            foreach (Channel channel in (mKernel as Kernel)?.Channels.List)
            {
                (channel as CommunicationChannel)?.OnSerialPortsChanged(serialPortsChangedEventType, changedSerialPorts);
            }
        }

        #endregion

        #region Open/Close session

        /// <summary>
        /// Returns false if the port is already open. Otherwise settings are read and applied, then
        /// opening is tried up to 20 times, sleeping 50 ms after each IOException or
        /// UnauthorizedAccessException (about one second in all); any other exception ends the
        /// attempt at once with false. A port that opens but is rejected by AfterOpen is closed
        /// again and false is returned.
        /// </summary>
        public bool Open()
        {
            lock(mLockObject)
            {
                if (mSerialPort.IsOpen)
                {
                    return false;
                }

                string traceMsg = String.Empty;
                CommBaseSettings commBaseSettings = CommSettings();
                ConfigureSerialPort(mSerialPort, commBaseSettings);

                var nTries = 20;
                while (nTries > 0)
                {
                    try
                    {
                        traceMsg = "Opening serial port '" + mSerialPort.PortName + "'...";
                        mSerialPort.Open();
                        traceMsg += "Succeeded.";
                        IOLogger.Info(traceMsg);

                        // mAuto stays true if AfterOpen rejects the port, so the port is still
                        // marked for reopening after the Close below.
                        mAuto = true;
                        if (AfterOpen())
                        {
                            mAuto = false;
                            return true;
                        }

                        // Close takes mLockObject again; Monitor locks are reentrant, so this does
                        // not deadlock, and Close also calls BeforeClose(false).
                        Close();
                        return false;
                    }
                    catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
                    {
                        // After the 20th failure the loop ends and the method falls through to
                        // return false.
                        nTries--;
                        traceMsg += "Failed (" + exception.GetType().ToString() + "): ";
                        IOLogger.Error(traceMsg + exception.Message + $" -> Retrying in about {50} milliseconds...");
                        Thread.Sleep(50);
                    }
                    catch (Exception exception)
                    {
                        traceMsg += "Failed: ";
                        IOLogger.Error(traceMsg + exception.Message);

                        return false;
                    }
                }
                
                return false;
            }
        }

        /// <summary>
        /// Returns true only when an open port was closed. BeforeClose runs while the port is still
        /// open, and mAuto is set so that CheckOnline may reopen it later.
        /// </summary>
        public bool Close()
        {
            lock (mLockObject)
            {
                if (mSerialPort != null && mSerialPort.IsOpen)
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
        /// Failures of SerialPort.Close are only logged, so Close reports true even if the
        /// underlying close threw.
        /// </summary>
        private void InternalClose()
        {
            string traceMsg = String.Empty;
            try
            {
                traceMsg = "Closing serial port '" + mSerialPort.PortName + "'...";
                mSerialPort.Close();
                traceMsg += "Succeeded.";
                IOLogger.Info(traceMsg);
            }
            catch (Exception exception)
            {
                traceMsg += "Failed: ";
                IOLogger.Error(traceMsg + exception.Message);
            }
        }

        #endregion

        #region Dispose, finalizer

        /// <summary>
        /// Closes the port, then detaches from and stops the device watchers so the handler no
        /// longer fires for this object.
        /// </summary>
        public void Dispose()
        {
            Close();

            mSerialPortService.SerialPortsChanged -= SerialPortsChangedEventHandler;
            mSerialPortService.CleanUp();
        }

        /// <summary>
        /// Repeats the Dispose steps when the object is finalized.
        /// </summary>
        ~CommBase()
        {
            Close();

            mSerialPortService.SerialPortsChanged -= SerialPortsChangedEventHandler;
            mSerialPortService.CleanUp();
        }
        #endregion

        #region IsOnline property

        /// <summary>
        /// A missing or closed port is reported offline without any reopen attempt; an open one is
        /// passed to CheckOnline.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                if (mSerialPort == null || !mSerialPort.IsOpen)
                {
                    return false;
                }
                else
                {
                    return CheckOnline();
                }
            }
        }

        #endregion

        #region Communication methods


        /// <summary>
        /// Copies the settings onto the port. RtsEnable and DtrEnable are true for any HSOutput
        /// except None (values 1, 2 and 3). Example: SetStandard with Handshake.RequestToSend gives
        /// TxFlowCTS true and no X flow, so the port gets Handshake.RequestToSend.
        /// </summary>
        protected static void ConfigureSerialPort(SerialPort serialPort, CommBaseSettings commBaseSettings)
        {
            serialPort.PortName = RemoveColonFromPortName(commBaseSettings.PortName);
            serialPort.BaudRate = commBaseSettings.BaudRate;
            serialPort.Parity = commBaseSettings.Parity;
            serialPort.DataBits = commBaseSettings.DataBits;
            serialPort.StopBits = commBaseSettings.StopBits;
            serialPort.RtsEnable = (uint)commBaseSettings.UseRTS != 0;
            serialPort.DtrEnable = (uint)commBaseSettings.UseDTR != 0;
            // RTS/CTS flow control follows the CTS and RTS handshake settings, XON/XOFF the X flow settings.
            serialPort.Handshake = (commBaseSettings.TxFlowCTS || commBaseSettings.UseRTS == HSOutput.Handshake)
                ? ((commBaseSettings.TxFlowX || commBaseSettings.RxFlowX) ? Handshake.RequestToSendXOnXOff : Handshake.RequestToSend)
                : ((commBaseSettings.TxFlowX || commBaseSettings.RxFlowX) ? Handshake.XOnXOff : Handshake.None);
            // The encoding only affects string and char I/O on SerialPort; the byte arrays written
            // by Send go out as given.
            serialPort.Encoding = System.Text.Encoding.UTF8;
            // A write that blocks for 2000 ms throws TimeoutException, which Send turns into a
            // CommPortException.
            serialPort.WriteTimeout = 2000;
        }

        /// <summary>
        /// Opens a closed port on the spot with whatever settings the SerialPort already holds,
        /// then writes all bytes. Any failure, whether in the open or the write, is logged and
        /// rethrown as CommPortException with the original as inner exception.
        /// </summary>
        protected void Send(byte[] bytesToSend)
        {
            try
            {
                if (!mSerialPort.IsOpen)
                {
                    mSerialPort.Open();
                }

                mSerialPort.Write(bytesToSend, 0, bytesToSend.Length);
            }
            catch (Exception exception)
            {
                string msg = "Sending on serial port '" + mSerialPort.PortName + "' failed: " + exception.Message;
                IOLogger.Error(msg);
                throw new CommPortException(msg, exception);
            }
        }

        /// <summary>
        /// Discards both driver buffers; a failure, such as on a closed port, is only logged.
        /// </summary>
        public void Purge()
        {
            try
            {
                mSerialPort.DiscardInBuffer();
                mSerialPort.DiscardOutBuffer();
            }
            catch (Exception exception)
            {
                IOLogger.Error("Purging the driver's input and output buffer failed: " + exception.Message);
            }
        }

        /// <summary>
        /// Wraps the byte in a one-element array so it goes through the same open, write and error
        /// path.
        /// </summary>
        protected void Send(byte tosend)
        {
            var b = new byte[1];
            b[0] = tosend;

            Send(b);
        }

        /// <summary>
        /// Fills buffer from the port until it is full, a read returns no bytes, or a read times
        /// out, and returns how many bytes it got. Only rs232MaxTimeoutOfAllRetries sets
        /// ReadTimeout; rs232TimeoutBetweenRetries is passed on only in the event args. Example:
        /// with a 10-byte buffer, a read of 4 leaves p at 4; the next read asks for 6, and if it
        /// times out the event reports 6 still missing and 4 is returned.
        /// </summary>
        protected int ReceiveNonOverlapped(byte[] buffer, int rs232TimeoutBetweenRetries, int rs232MaxTimeoutOfAllRetries)
        {
            var tmpbuff = new byte[buffer.Length];
            uint p = 0;

            // Sets the amount of time, in milliseconds, before a time-out occurs
            mSerialPort.ReadTimeout = rs232MaxTimeoutOfAllRetries;

            while (p < buffer.Length)
            {
                // Defines the maximum amount of data, in bytes, to be sent or received at one time through the ReadBufferSize or WriteBufferSize instance.
                var maxnbytes = buffer.Length - (int)p;

                // Synchronously reads a number of bytes from the input buffer and writes those bytes into a byte array at the specified offset
                var nbytes = 0;
                // Only TimeoutException is caught; any other exception from Read leaves the
                // method, and the caller gets no count.
                try
                {
                    //Reads up to the count specified
                    //Number of bytes read during this process 
                    nbytes = mSerialPort.Read(tmpbuff, 0, maxnbytes);
                }
                catch (TimeoutException)
                {
                    if (Rs232ReceivedNothing != null)
                    {
                        // maxnbytes is the count still missing; nbytes is still 0 here because
                        // Read threw before assigning it.
                        Rs232ReceivedNothing(this, new Rs232ReceivedNothingEventArgs((uint)maxnbytes, (uint)nbytes, 1, 1, rs232MaxTimeoutOfAllRetries, rs232TimeoutBetweenRetries));
                    }
                }
                // A timeout leaves nbytes at 0, so it ends the loop the same way as an empty read.
                if (nbytes == 0)
                {
                    break;
                }

                // Copy to persistent data
                for (int i = 0; i < nbytes; i++)
                {
                    // tmpbuff is refilled from offset 0 on every pass, so each chunk is appended
                    // at p in buffer.
                    buffer[p++] = tmpbuff[i];
                }
            }

            return (int)p;
        }

        #endregion

        #region Virtual methods

        /// <summary>
        /// Read by every Open and every device-added event; the default is a fresh object with the
        /// field defaults, so subclasses override it to choose their port.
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
        /// Called by Close with false while the port is still open.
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

        #endregion

        #region Private methods

        /// <summary>
        /// True for an open port; for a closed one it tries Open only while mAuto is set and
        /// returns Open's result.
        /// </summary>
        private bool CheckOnline()
        {
            if (mSerialPort.IsOpen)
            {
                return true;
            }
            else
            {
                if (mAuto)
                {
                    if (Open())
                    {
                        return true;
                    }
                }
            }

            return false;
        }



        #endregion
    }
}
