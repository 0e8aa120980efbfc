/*
 * Holds the serial driver settings as plain fields with fixed defaults. It also keeps a list of
 * transport handler settings and a nested firmware update settings object created in the
 * constructor. Almost every property just reads or writes its field with no range check.
 * ProcessorEndAddress is the exception: writing it also sets a flag that nothing here clears, so
 * readers can tell an assigned value from the default. GetTransportHandler searches the handler
 * list by full name.
 */
using System.Collections;
using System.Xml.Serialization;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.DTMLib.Configuration
{
    public class SerialDriverSettings
    {
        #region Variables
        private int mMaxNumberOfRetries = 5;
        private int mMaxNumberOfUnacknowledgedRequests = 5;
        private int mMaxSecondsToWait = 60;
        private int mWaitSecondsAfterFWUpdate = 60;
        private int mWaitSecondsAfterFWStopCmd = 5;
        private int mWaitSecondsAfterPollACKFWUpdate = 240;
        private int mMinDelayBetweenRequests = 0;
        private int mProcessorBaseAddress = -1;
        private int mRS232TimeoutBetweenRetries = 1000;
        private int mRS232MaxTimeoutOfAllRetries = 7000;
        private int mBaudRate = 38400;
        private int mFirmwareDownloadPacketSize = 264;
        /// <summary>
        /// Defaults to 0xFFFFFF; writing the property, even with this same value, still sets
        /// mProcessorEndAddressHasChanged.
        /// </summary>
        private uint mProcessorEndAddress = 0xFFFFFF;
        /// <summary>
        /// Only the ProcessorEndAddress setter changes this, always to true, and the read-only
        /// property offers no way to reset it.
        /// </summary>
        private bool mProcessorEndAddressHasChanged = false;
        #endregion

        #region Constructors
        public SerialDriverSettings()
        {
            
            // Created here so FirmwareUpdateSettings is never null after construction; the private
            // setter keeps code outside the class from replacing it.
            this.FirmwareUpdateSettings = new FirmwareUpdateSettings();
        }
        #endregion
        
        #region Properties

        public int MaxNumberOfRetries
        {
            get
            {
                return mMaxNumberOfRetries;
            }
            set
            {
                mMaxNumberOfRetries = value;
            }
        }

        public int MaxNumberOfUnacknowledgedRequests
        {
            get
            {
                return mMaxNumberOfUnacknowledgedRequests;
            }
            set
            {
                mMaxNumberOfUnacknowledgedRequests = value;
            }
        }

        public int MaxSecondsToWait
        {
            get
            {
                return mMaxSecondsToWait;
            }
            set
            {
                mMaxSecondsToWait = value;
            }
        }

        public int WaitSecondsAfterFWUpdate
        {
            get { return mWaitSecondsAfterFWUpdate; }
            set { mWaitSecondsAfterFWUpdate = value; }
        }

        public int WaitSecondsAfterFWStopCmd
        {
            get
            {
                return mWaitSecondsAfterFWStopCmd;
            }
            set
            {
                mWaitSecondsAfterFWStopCmd = value;
            }
        }

        public int WaitSecondsAfterPollACKFWUpdate
        {
            get { return mWaitSecondsAfterPollACKFWUpdate; }
            set { mWaitSecondsAfterPollACKFWUpdate = value; }
        }

        public int MinDelayBetweenRequests
        {
            get
            {
                return mMinDelayBetweenRequests;
            }
            set
            {
                mMinDelayBetweenRequests = value;
            }
        }

        public int ProcessorBaseAddress
        {
            get
            {
                return mProcessorBaseAddress;
            }
            set
            {
                mProcessorBaseAddress = value;
            }
        }
        
        public int RS232TimeoutBetweenRetries
        {
            get { return mRS232TimeoutBetweenRetries; }
            set { mRS232TimeoutBetweenRetries = value; }
        }

        public int RS232MaxTimeoutOfAllRetries
        {
            get { return mRS232MaxTimeoutOfAllRetries; }
            set { mRS232MaxTimeoutOfAllRetries = value; }
        }

        public int BaudRate
        {
            get { return mBaudRate; }
            set
            {
                mBaudRate = value;
            }
        }

        public int FirmwareDownloadPacketSize
        {
            get { return mFirmwareDownloadPacketSize; }
            set { mFirmwareDownloadPacketSize = value; }
        }

        /// <summary>
        /// Scans the list in order and returns the first entry whose FullName equals the argument
        /// by ordinal comparison, so with duplicate names the earliest wins; returns null when
        /// nothing matches. The foreach casts each element, so an object of another type in the
        /// ArrayList throws InvalidCastException.
        /// </summary>
        public IOTransportHandlerSettings GetTransportHandler(string fullName)
        {
            foreach (IOTransportHandlerSettings iOTransportHandlerSettings in this.mIOTransportHandlers)
            {
                if (iOTransportHandlerSettings.FullName == fullName)
                    return iOTransportHandlerSettings;
            }
            return null;
        }

		/// <summary>
		/// Untyped ArrayList exposed through a getter only, so callers add and remove entries on
		/// this same instance and nothing checks what they add.
		/// </summary>
		private ArrayList mIOTransportHandlers = new ArrayList();

		public ArrayList IOTransportHandlers
		{
			get{ return mIOTransportHandlers;}
		}
        public uint ProcessorEndAddress
        {
            get
            {
                return mProcessorEndAddress;
            }
            set
            {
                mProcessorEndAddress = value;
                // Set on every write, whether or not the value differs from the current one.
                mProcessorEndAddressHasChanged = true;
            }
        }

        public bool ProcessorEndAddressHasChanged
        {
            get
            {
                return mProcessorEndAddressHasChanged;
            }
        }

        /// <summary>
        /// Everything which is needed for the configuration of the firmware update.
        /// </summary>
        public FirmwareUpdateSettings FirmwareUpdateSettings { get; private set; }
        #endregion
		
    }
}
