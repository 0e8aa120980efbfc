/*
 * Holds one device's state as a remoting object: the connection flags are fixed when it is built,
 * address and serial number change silently, and only a change to the detection text notifies
 * listeners.
 */
using Ixmetia.Common.Remoting;
using System.ComponentModel;

namespace DRASATOR.BusinessModel
{
    public class DeviceInstance : RemotingObject, INotifyPropertyChanged
    {
        public DeviceInstance(bool isDirectlyConnected, bool isMainControl)
        {
            IsDirectlyConnected = isDirectlyConnected;
            IsMainControl = isMainControl;
        }

        public int DeviceAddress { get; set; }
        private string mDeviceDetection;

        public string DeviceDetection
        {
            get { return mDeviceDetection; }
            set
            {
                // Setting the same string again raises no event, since string equality compares
                // content.
                if (value != mDeviceDetection)
                {
                    mDeviceDetection = value;
                    OnPropertyChanged("DeviceDetection");
                }
            }
        }

        public string SerialNumber { get; set; }
        public bool IsDirectlyConnected { get; private set; }

        public bool IsMainControl { get; private set; }


        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check avoids a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
