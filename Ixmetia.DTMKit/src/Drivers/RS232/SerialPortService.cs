/*
 * Keeps a list of serial port names from the WMI Win32_SerialPort class and raises
 * SerialPortsChanged when WMI reports a device change. The constructor takes the first snapshot
 * and starts two watchers, one per Win32_DeviceChangeEvent type, wired to the added and removed
 * handlers. Each event re-queries the ports, diffs the new list against the stored one to find
 * added or removed names, raises the event and stores the new list. CleanUp stops the watchers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Ixmetia.IDTMKit.Driver.SerialPort;

namespace Ixmetia.DTMKit.Drivers.RS232
{
    public class SerialPortService : ISerialPortService
    {
        /// <summary>
        /// The baseline list is taken before the watchers start, so the first event is diffed
        /// against the ports present at construction.
        /// </summary>
        public SerialPortService()
        {
            mAvailableSerialPortNames = GetAvailableSerialPortNamesViaWMI();
            MonitorSerialPortChanges();
        }

        #region Events

        public event System.EventHandler<SerialPortsChangedEventArgs> SerialPortsChanged;

        #endregion

        #region Private methods

        /// <summary>
        /// A ManagementException during setup is swallowed, leaving change monitoring partly or
        /// wholly off without notice.
        /// </summary>
        private void MonitorSerialPortChanges()
        {
            try
            {
                var serialPortAddedWmiEventQuery =
                    new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
                var serialPortRemovedWmiEventQuery =
                    new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");

                mSerialPortAddedEventWatcher = new ManagementEventWatcher(serialPortAddedWmiEventQuery);
                mSerialPortRemovedEventWatcher = new ManagementEventWatcher(serialPortRemovedWmiEventQuery);

                mSerialPortAddedEventWatcher.EventArrived += SerialPortAddedEventHandler;
                mSerialPortRemovedEventWatcher.EventArrived += SerialPortRemovedEventHandler;

                mSerialPortAddedEventWatcher.Start();
                mSerialPortRemovedEventWatcher.Start();
            }
            catch (ManagementException)
            {
            }
        }

        private void SerialPortAddedEventHandler(object sender, EventArrivedEventArgs eventArrivedEventArgs)
        {
            OnSerialPortsChanged(SerialPortsChangedEventType.Added);
        }

        private void SerialPortRemovedEventHandler(object sender, EventArrivedEventArgs eventArrivedEventArgs)
        {
            OnSerialPortsChanged(SerialPortsChangedEventType.Removed);
        }

        /// <summary>
        /// Device change events are not specific to serial ports, so the event is raised even when
        /// the diff is empty. Example: stored [COM1, COM3] and current [COM1, COM3, COM4] give
        /// Added [COM4]. Subscribers run inside the lock, and the stored list is replaced after the
        /// event either way.
        /// </summary>
        private void OnSerialPortsChanged(SerialPortsChangedEventType serialPortsChangedEventType)
        {
            lock (mLockObject)
            {
                List<string> currentAvailableSerialPortNames = GetAvailableSerialPortNamesViaWMI();

                if (serialPortsChangedEventType == SerialPortsChangedEventType.Added)
                {
                    var addedSerialPorts =
                        currentAvailableSerialPortNames.Except(mAvailableSerialPortNames).ToList();

                    SerialPortsChanged?.Invoke(
                        this,
                        new SerialPortsChangedEventArgs(serialPortsChangedEventType, addedSerialPorts));
                }
                else if (serialPortsChangedEventType == SerialPortsChangedEventType.Removed)
                {
                    var removedSerialPorts =
                        mAvailableSerialPortNames.Except(currentAvailableSerialPortNames).ToList();

                    SerialPortsChanged?.Invoke(
                        this,
                        new SerialPortsChangedEventArgs(serialPortsChangedEventType, removedSerialPorts));
                }

                mAvailableSerialPortNames = currentAvailableSerialPortNames;
            }
        }

        #endregion

        #region Static API
        // took from incode http://stackoverflow.com/a/1117752/251237
        public static List<string> GetAvailableSerialPortNamesViaWMI()
        {
            // Any exception ends the query and returns the names gathered so far, possibly none.
            var availableSerialPortNames = new List<string>();

            try
            {
                // Win32_PnPEntity still exposes a lot of local ports even if the device is no longer present.
                // http://stackoverflow.com/questions/1843427/how-to-enumerate-serial-ports-on-a-machine
                // http://stackoverflow.com/questions/10053598/c-sharp-why-does-win32-serialport-keep-all-com-ports
                var managementObjectSearcher = new ManagementObjectSearcher(@"root\CIMV2", @"SELECT * FROM Win32_SerialPort");

                foreach (var managementObject in managementObjectSearcher.Get())
                {
                    availableSerialPortNames.Add((string)managementObject["DeviceID"]);
                }
            }
            catch (System.Exception)
            {
            }
            return availableSerialPortNames;
        }

        // took from incode http://stackoverflow.com/a/9833063/251237
        public static List<string> GetAvailableSerialPortNamesViaRegistry()
        {
            var availablePorts = new List<string>();

            try
            {
                // Any failure yields an empty list.
                availablePorts = GetCorrectSerialPortNames();
            }
            catch (System.Exception)
            {
            }

            return availablePorts;
        }

        /// <summary>
        /// Keeps the first unanchored match of COM followed by digits in each name, so "COM12"
        /// stays "COM12", characters after the digits are cut off, and names without such a match
        /// are dropped.
        /// </summary>
        private static List<string> GetCorrectSerialPortNames()
        {
            var comPorts = System.IO.Ports.SerialPort.GetPortNames();
            var match = new System.Text.RegularExpressions.Regex("COM[0-9]+");
            var comPortsCorrect = new List<string>();

            foreach (var s in comPorts)
            {
                var matchResult = match.Match(s);
                if (matchResult.Success)
                    comPortsCorrect.Add(matchResult.Value);
            }
            return comPortsCorrect;
        }

        #endregion

        #region CleanUp

        /// <summary>
        /// Stops both watchers and detaches the handlers; subscribers of SerialPortsChanged are not
        /// removed.
        /// </summary>
        public void CleanUp()
        {
            mSerialPortAddedEventWatcher.Stop();
            mSerialPortRemovedEventWatcher.Stop();

            mSerialPortAddedEventWatcher.EventArrived -= SerialPortAddedEventHandler;
            mSerialPortRemovedEventWatcher.EventArrived -= SerialPortRemovedEventHandler;
        }

        #endregion

        #region Fields

        private readonly object mLockObject = new object();

        /// <summary>
        /// Baseline for the diff; after construction it is read and replaced only under
        /// mLockObject.
        /// </summary>
        private List<string> mAvailableSerialPortNames;

        private ManagementEventWatcher mSerialPortAddedEventWatcher;

        private ManagementEventWatcher mSerialPortRemovedEventWatcher;

        #endregion
    }
}
