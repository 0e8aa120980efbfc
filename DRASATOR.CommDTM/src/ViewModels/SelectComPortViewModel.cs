/*
 * Offers the serial ports found on the machine for selection and passes a request to start an
 * automatic scan on to the injected scan service. The port list is built once for each instance,
 * while SelectedComPort raises PropertyChanged only when its value changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using DRASATOR.ExtensionPlugIn.ComInterfaces;


namespace DRASATOR.CommDTM.ViewModels
{
    public class SelectComPortViewModel : INotifyPropertyChanged
    {
        #region Constructor

        public SelectComPortViewModel(IAutomaticScanService automaticScanService)
        {
            mAutomaticScanService = automaticScanService ?? throw new ArgumentNullException(nameof(automaticScanService));
        }

        #endregion

        #region Events

        /// <summary>
        /// This event is fired when a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Private fields

        String mSelectedComPort;

        #endregion

        #region Public properties

        /// <summary>
        /// Filled once when the instance is created, so ports attached later appear only in a new
        /// instance. Names without "COM" are dropped and a colon is appended, e.g. "COM3" becomes
        /// "COM3:".
        /// </summary>
        public IList<String> AvailableComPorts { get; } = GetAllComPorts();

        /// <summary>
        /// The selected COM port.
        /// </summary>
        public String SelectedComPort
        {
            get => mSelectedComPort;

            set
            {
                // String comparison is by value, so assigning the same name again raises no event.
                if (value != mSelectedComPort)
                {
                    mSelectedComPort = value;

                    OnPropertyChanged();
                }
            }
        }

        #endregion
        #region Private members

        private readonly IAutomaticScanService mAutomaticScanService;

        #endregion


        public void StartAutomaticScan()
        {
            mAutomaticScanService.StartAutomaticScan();
        }


        private static IList<String> GetAllComPorts()
        {
            return SerialPort
                   .GetPortNames()
                   .Where(p => p.Contains("COM"))
                   .Select(p => p + ":")
                   .ToList();
        }


        /// <summary>
        /// CallerMemberName fills in the caller's name, so the setter reports "SelectedComPort".
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
