/*
 * Describes how a firmware image is downloaded to a processor. DTMFirmwareStandard carries the
 * target address range, the CRC and HMI flags, the S2-record direct mode flag, the firmware and
 * parameter file names and two wait times. FirmwareTimings holds its own set of wait times with
 * defaults, plus flags saying whether each value was given. The constructors fix the base address
 * and the HMI and CRC flags; every other setting is assigned afterwards through its property, and
 * Copy rebuilds an instance the same way.
 */
using System;
using Ixmetia.DTMKit;

namespace DRASATOR.DTMLib.Firmware
{
    public class DTMFirmwareStandard : DTMFirmware
    {
        private string mFirmwareFilename = "";
        private string mParameterFilename = "";
        private bool mWithCRC;
        private int mWaitSecondsAfterFWUpdate;
        private int mWaitSecondsAfterFWStopCmd;
        private bool mIsHMI;
        private bool mIsS2RecordDirectMode;
        private long mProcessorBaseAddress;
        /// <summary>
        /// Used unless the four-argument constructor supplies another end address; ToString prints
        /// this default as FFFFFF.
        /// </summary>
        private uint mProcessorEndAddress = 0xFFFFFF;

        /// <summary>
        /// Leaves both file names empty, both wait times at 0 and S2-record direct mode off until
        /// their setters are used.
        /// </summary>
        public DTMFirmwareStandard(long processorBaseaddress, bool isHMI, bool withCRC)
        {
            this.mProcessorBaseAddress = processorBaseaddress;
            this.mWithCRC = withCRC;
            this.mIsHMI = isHMI;
        }

        /// <summary>
        /// Runs the three-argument constructor first, then replaces the default end address.
        /// </summary>
        public DTMFirmwareStandard(long processorBaseaddress, bool isHMI, bool withCRC, uint processorEndAddress)
            : this(processorBaseaddress, isHMI, withCRC)
        {
            this.mProcessorEndAddress = processorEndAddress;
        }

        /// <summary>
        /// Builds the new instance through the four-argument constructor, then copies the file
        /// names, both wait times and the direct-mode flag by initializer;
        /// WaitSecondsAfterBinUpdate and its Specified flag are not carried over and stay at 0 and
        /// false in the copy.
        /// </summary>
        public DTMFirmwareStandard Copy()
        {
            return new DTMFirmwareStandard( ProcessorBaseAddress, IsHMI, WithCRC, this.ProcessorEndAddress)
            {
                FirmwareFilename = this.FirmwareFilename,
                ParameterFilename = this.ParameterFilename,
                WaitSecondsAfterFWUpdate = this.WaitSecondsAfterFWUpdate,
                WaitSecondsAfterFWStopCmd = this.WaitSecondsAfterFWStopCmd,
                IsS2RecordDirectMode = this.IsS2RecordDirectMode
            };
        }

        /// <summary>
        /// Read-only, so the CRC choice can only be made when constructing.
        /// </summary>
        public bool WithCRC { get { return this.mWithCRC; } }

        public int WaitSecondsAfterFWUpdate { get { return this.mWaitSecondsAfterFWUpdate; }  set { this.mWaitSecondsAfterFWUpdate = value; } }

        public int WaitSecondsAfterFWStopCmd { get { return this.mWaitSecondsAfterFWStopCmd; } set { this.mWaitSecondsAfterFWStopCmd = value; } }
        
        public bool IsHMI
        {
            get { return this.mIsHMI; }
            set { this.mIsHMI = value; }
        }

        public bool IsS2RecordDirectMode
        {
            get { return this.mIsS2RecordDirectMode; }
            set { this.mIsS2RecordDirectMode = value; }
        }

        public long ProcessorBaseAddress
        {
            get { return this.mProcessorBaseAddress; }
            set { this.mProcessorBaseAddress = value; }
        }

        public string FirmwareFilename
        {
            get { return this.mFirmwareFilename; }
            set { this.mFirmwareFilename = value; }
        }

        public string ParameterFilename
        {
            get { return this.mParameterFilename; }
            set { this.mParameterFilename = value; }
        }

        public uint ProcessorEndAddress
        {
            get { return this.mProcessorEndAddress; }
            set { this.mProcessorEndAddress = value; }
        }

        /// <summary>
        /// Both start at false and 0, and ToString does not include them.
        /// </summary>
        public bool WaitSecondsAfterBinUpdateSpecified { get; set; }

        public int WaitSecondsAfterBinUpdate { get; set; }

        /// <summary>
        /// Overridden ToString() method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Addresses appear in hexadecimal without a prefix, so a base address of 0x10000
            // prints as 10000; the bin-update wait time and the file names are left out.
            return String.Format("FWInfo: Proc.Base-Address: {0}, Proc.End-Address: {1}, IsS2DirectMode: {2}, IsHmi: {3}, WaitSec.AfterFWStopCmd: {4}, WaitSec.AfterFWUpdate: {5}",
                mProcessorBaseAddress.ToString("X"),
                ProcessorEndAddress.ToString("X"),
                IsS2RecordDirectMode,
                IsHMI,
                this.mWaitSecondsAfterFWStopCmd,
                this.mWaitSecondsAfterFWUpdate);
        }
    }

    /// <summary>
    /// Holds the timings of a firmware update.
    /// </summary>
    public class FirmwareTimings
    {
        /// <summary>
        /// The Specified flags all start false and are independent of the values: assigning a wait
        /// time does not set its flag, so a flag only turns true when it is assigned itself.
        /// </summary>
        private bool mWaitSecondsAfterFWUpdateSpecified;
        private int mWaitSecondsAfterBinUpdate;
        private bool mWaitSecondsAfterBinUpdateSpecified;
        private bool mWaitSecondsAfterFWStopCmdSpecified;

        /// <summary>
        /// Defaults in seconds: 60 after a firmware update, 5 after the stop command, 240 after the
        /// poll acknowledgement; WaitSecondsAfterBinUpdate starts at 0.
        /// </summary>
        private int mWaitSecondsAfterFWUpdate = 60;
        private int mWaitSecondsAfterFWStopCmd = 5;
        private int mWaitSecondsAfterPollACKFWUpdate = 240;

        public FirmwareTimings()
        {
        }

        public int WaitSecondsAfterFWUpdate
        {
            get
            {
                return this.mWaitSecondsAfterFWUpdate;
            }
            set
            {
                this.mWaitSecondsAfterFWUpdate = value;
            }
        }

        public int WaitSecondsAfterFWStopCmd
        {
            get
            {
                return this.mWaitSecondsAfterFWStopCmd;
            }
            set
            {
                this.mWaitSecondsAfterFWStopCmd = value;
            }
        }

        /// <summary>
        /// The only timing without a matching Specified flag.
        /// </summary>
        public int WaitSecondsAfterPollACKFWUpdate
        {
            get
            {
                return this.mWaitSecondsAfterPollACKFWUpdate;
            }
            set
            {
                this.mWaitSecondsAfterPollACKFWUpdate = value;
            }
        }

        public bool WaitSecondsAfterFWUpdateSpecified
        {
            get
            {
                return this.mWaitSecondsAfterFWUpdateSpecified;
            }
            set
            {
                this.mWaitSecondsAfterFWUpdateSpecified = value;
            }
        }

        public int WaitSecondsAfterBinUpdate
        {
            get
            {
                return this.mWaitSecondsAfterBinUpdate;
            }
            set
            {
                this.mWaitSecondsAfterBinUpdate = value;
            }
        }

        public bool WaitSecondsAfterBinUpdateSpecified
        {
            get
            {
                return this.mWaitSecondsAfterBinUpdateSpecified;
            }
            set
            {
                this.mWaitSecondsAfterBinUpdateSpecified = value;
            }
        }

        public bool WaitSecondsAfterFWStopCmdSpecified
        {
            get
            {
                return this.mWaitSecondsAfterFWStopCmdSpecified;
            }
            set
            {
                this.mWaitSecondsAfterFWStopCmdSpecified = value;
            }
        }
    }
}
