/*
 * Drives the device over an RS232 port through the SerialDriver base class. The constructor looks
 * up the parameter manager via the kernel, fixes the line settings and selects the Modbus CRC.
 * Open then reads the port name from the project parameters, assigns it, opens the base driver and
 * logs the outcome. The remaining explicit interface members forward to the base class. The send
 * hook raises BeforeExecutingIOReqeust, so IOTransportHandler can forward the event and apply its
 * minimum delay between requests.
 */
namespace DRASATOR.DTMLib.Drivers
{
    using System;
    using System.IO.Ports;

    using DRASATOR.DTMLib.Engine;

    using Ixmetia.DTMKit.Drivers;
    using Ixmetia.DTMKit.Drivers.RS232;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.IDTMKitRemote.Kernel;
    using DeviceDescription;
    using System.Linq;

    using log4net;
    using DRASATOR.DTMLib.Communication;
    using Ixmetia.DTMKit.Trace;

    /// <summary>
    /// DRASATOR driver.
    /// </summary>
    public class DRASATORDriver : SerialDriver, IDriverTransaction2, IDriverTransaction, IDriver
    {
        #region Private Fields
        private readonly IParameters mParameterManager = null;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DRASATORDriver"/> class.
        /// </summary>
        /// <param name="kernel">
        /// The kernel.
        /// </param>
        /// <param name="ioLogger">
        /// The io Logger.
        /// </param>
        public DRASATORDriver(IKernel kernel, log4net.ILog ioLogger)
            : base(kernel, ioLogger)
        {
            // Yields null for a null kernel or any other kernel type. The null-conditional chain
            // then leaves mParameterManager null instead of throwing, so the driver can still be
            // constructed without a kernel.
            var k = kernel as DRASATOR.DTMLib.Engine.Kernel;
            // kernel can be null -> not available in menu environment!
            var par = k?.Parameters as Parameters;
            this.mParameterManager = (par as Ixmetia.DTMKit.DeviceDescription.Parameters)?.Manager;
            // Fixed line settings are 38400 baud, 8 data bits, even parity and one stop bit. All
            // hardware and XON/XOFF handshaking is switched off below, so the Xoff/Xon characters
            // set later are not used for flow control.
            Settings.BaudRate = 38400;
            Settings.Parity = Parity.Even;
            Settings.DataBits = 8;
            Settings.StopBits = StopBits.One;
            Settings.TxFlowCTS = false;
            Settings.TxFlowDSR = false;
            Settings.TxFlowX = false;
            Settings.RxFlowX = false;
            Settings.UseRTS = CommBase.HSOutput.None;
            Settings.UseDTR = CommBase.HSOutput.None;
            Settings.XoffChar = CommBase.ASCII.SOH;
            Settings.XonChar = CommBase.ASCII.STX;
            Settings.TxWhenRxXoff = true;
            Settings.RxGateDSR = false;
            Settings.Overlapped = false;
            // Selects the Modbus CRC variant in CRCTool as part of construction.
            CRCTool.Init(Ixmetia.DTMKit.Drivers.RS232.CRCTool.CRCCode.Modbus);

        }
        #endregion
        #region Public Events
        /// <summary>
        /// Occurs when the driver is finished Rx and read all response buffer.
        /// </summary>
        public event BeforeExecutingIORequestDelegate BeforeExecutingIOReqeust;
        #endregion

        #region Protected Methods
        protected virtual bool OnPing()
        {
            return true;
        }

        #endregion

        #region Protected Functions
        bool IDriver.IsOpen
        {
            get
            {
                return base.IsOnline;
            }
        }

        void IDriver.Close()
        {
            if(base.Close())
            {
                base.IOLogger.Info("Driver closed.");
            }
        }

        bool IDriver.Open()
        {
            // An already open port is kept as it is, so a changed port parameter only takes effect
            // after Close.
            if (base.IsOnline)
            {
                // driver has already been opened...
                return true;
            }

            string serialPort = GetSerialPort();
            if (!string.IsNullOrEmpty(serialPort))
            {
                base.Settings.PortName = serialPort;
            }
            else
            {
                // A missing port value throws instead of returning false.
                // IOTransportHandler.OpenDriver catches this, logs it and reports false.
                throw new Exception("Error when trying to get comport parameter value. The value was not set or could not be determined. But this should never happen!");
            }
            bool ok = base.Open();
            string result = ok ? "succeeded." : "failed.";
            // TrimEnd strips trailing colons for the log only, e.g. 'COM3:' is logged as 'COM3'.
            base.IOLogger.Info(string.Format("Opening driver with serial port '{0}' {1}", serialPort.TrimEnd(':'), result));

            return ok;
        }

        void IDriverTransaction.Purge()
        {
            base.Purge();
        }

        int IDriverTransaction.Receive(byte[] buffer, int rs232TimeoutBetweenRetries, int rs232MaxTimeoutOfAllRetries)
        {
            return base.Receive(buffer, rs232TimeoutBetweenRetries, rs232MaxTimeoutOfAllRetries);
        }
        #endregion

        #region Explicitly Implemented Functions

        int IDriverTransaction.Send(byte[] buffer)
        {
            return base.Send(buffer);
        }

        protected override void OnBeforeSend(byte[] bytesToSend)
        {
            BeforeExecutingIOReqeust?.Invoke(
              this,
              new BeforeExecutingIORequestEventArgs(bytesToSend));
        }

        #endregion
        /// <summary>
        /// Get serial port from project parameters
        /// </summary>
        /// <returns></returns>
        string GetSerialPort()
        {
            // Reads group 0, parameter 1. This needs an instance built with the DRASATOR kernel:
            // with mParameterManager null this dereference throws, and Open passes the exception
            // on to its caller.
            return
                mParameterManager.GetParameter(
                    0, // serial port group
                    1 // id of serial port
                ).ProjectValue;

        }
    }
}
