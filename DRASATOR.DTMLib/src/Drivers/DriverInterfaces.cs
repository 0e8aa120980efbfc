using System;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.DTMLib.Drivers
{
    /// <summary>
    /// Interface that every driver must implement.
    /// </summary>
    public interface IDriver
    {
        /// <summary>
        /// Opens the driver. Therefore this driver interface must be released via <cref>IDriver.Close</cref>.
        /// </summary>
        bool Open();
        /// <summary>
        /// Closes the driver interface.
        /// </summary>
        void Close();

        /// <summary>
        /// Gets whether the driver interface ist open or not.
        /// </summary>
        bool IsOpen { get; }
    }

    /// <summary>
    /// Driver interface that supports transactions.
    /// </summary>
    public interface IDriverTransaction : IDriver
    {
        /// <summary>
        /// Sends the given buffer via driver.
        /// </summary>
        /// <param name="buffer">Buffer to send.</param>
        int Send(byte[] buffer);

        /// <summary>
        /// Receives data via driver.
        /// </summary>
        /// <param name="buffer">Buffer to receive the incoming data.</param>
        /// <param name="rs232TimeoutBetweenRetries">Timeout between data retries</param>
        /// <param name="rs232MaxTimeoutOfAllRetries">Max time to receive all data</param>
        int Receive(byte[] buffer, int rs232TimeoutBetweenRetries, int rs232MaxTimeoutOfAllRetries);


        /// <summary>
        /// Purges the internal data buffer.
        /// </summary>
        void Purge();
    }

    /// <summary>
    /// Driver interface that supports transactions.
    /// </summary>
    public interface IDriverTransaction2 : IDriverTransaction
    {
        /// <summary>
        /// Adds to IDriverTransaction a hook whose handlers use BeforeExecutingIORequestDelegate
        /// with BeforeExecutingIORequestEventArgs. Subscribers must match the declared spelling
        /// BeforeExecutingIOReqeust exactly.
        /// </summary>
        event DRASATOR.DTMLib.Communication.BeforeExecutingIORequestDelegate BeforeExecutingIOReqeust;
    }

    /// <summary>
    /// Its only member, SelectTransporthandler, works on the devices of the current IO request list
    /// rather than on one driver.
    /// </summary>
    public interface IIOJobManager
    {
        /// <summary>
        /// Selects the appropriate transport handler for the devices of the current IO request list.
        /// </summary>
        bool SelectTransporthandler();
    }

    /// <summary>
    /// DRASATOR specific action.
    /// </summary>
    public enum TransferAction
    {
        /// <summary>
        /// Data is send to device
        /// </summary>
        Download,
        /// <summary>
        /// Data is received from device
        /// </summary>
        Upload
    }
}
