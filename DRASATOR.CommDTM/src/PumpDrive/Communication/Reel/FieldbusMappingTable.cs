using System.Collections;
using DRASATOR.DTMLib.Communication;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel
{
    /// <summary>
    /// Contains a table which contains information about the mapping of serialnumbers of fieldbusses to the serialnumbers of the drive connected to the fieldbusses.
    /// </summary>
    public class FieldbusMappingTable
    {
       /// <summary>
        /// Gets the serial numbers of all fieldbusses.
        /// </summary>
        public SerialNumber[] SerialNumbersFieldbusses
        {
            get
            {
                var numbers = new SerialNumber[mMappingTable.Count];
                var counter = 0;

                foreach (string number in mMappingTable.Keys)
                {
                    numbers[counter] = new SerialNumber(number);
                    counter++;
                }

                return numbers;
            }
        }


        /// <summary>
        /// Adds the specified fieldbus and mapping of the drive entry.
        /// </summary>
        /// <param name="serialNumberFieldbus">The serial number of the fieldbus.</param>
        /// <param name="serialNumberDrive">The serial number of the device that is connected to the fieldbus.</param>
        /// <returns><c>true</c>, if the mapping could be added successfully, 
        ///          <c>false</c>, if there is already a mapping to a drive for this fieldbus.</returns>
        public bool AddMappingEntry(string serialNumberFieldbus, string serialNumberDrive)
        {
            // Duplicates are rejected; the first drive stored for a fieldbus serial number stays.
            if(!mMappingTable.ContainsKey(serialNumberFieldbus))
            {
                mMappingTable.Add(serialNumberFieldbus,serialNumberDrive);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Gets a value indicating whether the specified serial number of fieldbus exists.
        /// </summary>
        /// <param name="serialNumberFieldbus">The serial number of the Fieldbus.</param>
        /// <returns>
        ///   <c>true</c> if the specified serial number of fieldbus exists; otherwise, <c>false</c>.
        /// </returns>
        public bool Exists(string serialNumberFieldbus)
        {
            return mMappingTable.ContainsKey(serialNumberFieldbus);
        }


        /// <summary>
        /// Gets the serial number of device, that is connected to a fieldbus with SerialNumberOfFieldbus.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="serialNumberFieldbus">The serial number of the Fieldbus.</param>
        /// <returns></returns>
        public SerialNumber GetSerialNumberDrive(SerialNumber  serialNumberFieldbus)
        {
            // Returns null when the fieldbus serial number is unknown.
            var snDrive = this[serialNumberFieldbus.Number];
            if (snDrive != null)
                return new SerialNumber(snDrive);
            return null;
        }

        /// <summary>
        /// Gets or sets the <see cref="System.String"/> at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="serialNumberFieldbus">The serial number fieldbus.</param>
        /// <returns></returns>
        public string this [string serialNumberFieldbus]
        {
            get
            {
                if (Exists(serialNumberFieldbus))
                {
                    return (string)mMappingTable[serialNumberFieldbus];
                }
                return null;
            }
            set
            {
                // The setter only replaces existing entries; setting an unknown key is silently
                // ignored, so new entries need AddMappingEntry.
                if (Exists(serialNumberFieldbus))
                {
                    mMappingTable[serialNumberFieldbus] = value;
                }
            }
        }
        /// <summary>
        /// Keys are fieldbus serial numbers and values drive serial numbers, both stored as
        /// strings.
        /// </summary>
        private Hashtable mMappingTable = new Hashtable();
    }
}
