/*
 * Keeps a table that pairs fieldbus serial numbers with pump drive serial numbers. Each pairing is
 * written into a DeviceTable by giving the fieldbus entry the drive's UserId plus 8.
 * DoFieldbusMapping first reports an incorrect mapping through the kernel. It then either pairs
 * the single unmapped fieldbus with the single unmapped drive or opens a dialog that receives this
 * manager. MapFieldbusToDrive updates the table and commits in one step, while AddMappingEntry and
 * UpdateMappingEntry change only the table.
 */
using DRASATOR.CommDTM.PumpDrive.Controls;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel
{
    public class FieldbusMappingManager
    {
        private Kernel mKernel;
        /// <summary>
        /// Lives as long as this manager; ApplyFieldbusMapping replays it onto the device table it
        /// is given.
        /// </summary>
        private FieldbusMappingTable mFieldbusMappingTable = new FieldbusMappingTable();

        public FieldbusMappingManager(Kernel kernel)
        {
            this.mKernel = kernel;
        }

        public SerialNumber[] SerialNumberFieldbusses
        {
            get
            {
                return mFieldbusMappingTable.SerialNumbersFieldbusses;
            }
        }

        /// <summary>
        /// Fieldbusses with no drive in the table are skipped. Pairings whose serial numbers have
        /// no entry in deviceTable leave it unchanged, since the commit result is not checked.
        /// </summary>
        public void ApplyFieldbusMapping(DeviceTable deviceTable)
        {
            foreach (var serialNumberFieldbus in mFieldbusMappingTable.SerialNumbersFieldbusses)
            {
                SerialNumber serialNumberPumpDrive =
                    mFieldbusMappingTable.GetSerialNumberDrive(serialNumberFieldbus);
                if (null != serialNumberPumpDrive)
                {
                    CommitMappingToDevicetable(deviceTable, serialNumberFieldbus, serialNumberPumpDrive);
                }
            }
        }

        public void DoFieldbusMapping(DeviceTable deviceTable)
        {
            string message = mKernel.Localization.GetResString
                (Config.DefaultResource + "ERR_TEXT_FIELDBUS_MAPPING_INCORRECT");

            // The error is raised on every call, before automatic or manual mapping is tried.
            mKernel.OnError(message);

            if (CheckCanDoAutomaticFieldbusMapping(deviceTable))
            {
                DoAutomaticFieldbusMapping(deviceTable);
                return;
            }
            // Reached whenever there is not exactly one unmapped fieldbus and exactly one unmapped
            // drive; ShowDialog blocks until the dialog closes.
            ShowFieldbusMappingDialog(deviceTable);
        }

        private void ShowFieldbusMappingDialog(DeviceTable deviceTable)
        {
            var fieldbusMappingDialog = new FieldbusMappingDialog(mKernel.BO, this, deviceTable);
            fieldbusMappingDialog.ShowDialog();
        }

        private void DoAutomaticFieldbusMapping(DeviceTable deviceTable)
        {
            var serialNumbersFieldbusses = deviceTable.GetSerialNumbersOfUnmappedFieldbusses();
            // Does nothing unless there is exactly one unmapped fieldbus and exactly one unmapped
            // drive.
            if (serialNumbersFieldbusses.Length == 1)
            {
                var serialNumberFieldbus = serialNumbersFieldbusses[0];
                var serialNumbersPumpDrives = deviceTable.GetSerialNumbersOfUnmappedDrives();
                if (serialNumbersPumpDrives.Length == 1)
                {
                    var serialNumberPumpDrive = serialNumbersPumpDrives[0];
                    MapFieldbusToDrive(deviceTable, serialNumberFieldbus, serialNumberPumpDrive);
                }
            }
        }

        public void MapFieldbusToDrive(DeviceTable deviceTable,
            SerialNumber serialNumberFieldbus, SerialNumber serialNumberDrive)
        {
            // Replaces the drive of an existing pairing instead of adding a second entry for the
            // same fieldbus.
            if (mFieldbusMappingTable.Exists(serialNumberFieldbus.Number))
            {
                mFieldbusMappingTable[serialNumberFieldbus.Number] = serialNumberDrive.Number;
            }
            else
            {
                mFieldbusMappingTable.AddMappingEntry(serialNumberFieldbus.Number, serialNumberDrive.Number);
            }
            CommitMappingToDevicetable(deviceTable, serialNumberFieldbus, serialNumberDrive);
        }

        /// <summary>
        /// Returns false and changes nothing when either serial number has no entry in deviceTable.
        /// Example: a drive with UserId 3 gives its fieldbus UserId 11.
        /// </summary>
        public bool CommitMappingToDevicetable
            (DeviceTable deviceTable, SerialNumber serialNumberFieldbus, SerialNumber serialNumberDrive)
        {
            DeviceTableEntrySubDevice entryFieldbus =
                deviceTable.GetDeviceTableEntryBySerialNumber(serialNumberFieldbus);
            if (entryFieldbus != null)
            {
                DeviceTableEntrySubDevice entryPumpDrive =
                    deviceTable.GetDeviceTableEntryBySerialNumber(serialNumberDrive);
                if (entryPumpDrive != null)
                {
                    entryFieldbus.UserId = entryPumpDrive.UserId + 8;

                    return true;
                }
            }
            return false;
        }

        private bool CheckCanDoAutomaticFieldbusMapping(DeviceTable deviceTable)
        {
            if (deviceTable.GetSerialNumbersOfUnmappedFieldbusses().Length == 1
                && deviceTable.GetSerialNumbersOfUnmappedDrives().Length == 1)
            {
                return true;
            }
            return false;
        }

        public SerialNumber GetSerialNumberDrive(SerialNumber serialFieldbus)
        {
            return mFieldbusMappingTable.GetSerialNumberDrive(serialFieldbus);
        }
        public bool Exists(string serialNumberFieldbus)
        {
            return mFieldbusMappingTable.Exists(serialNumberFieldbus);
        }
        /// <summary>
        /// This method and UpdateMappingEntry change only the table; ApplyFieldbusMapping or
        /// CommitMappingToDevicetable must follow before a device table reflects the change.
        /// </summary>
        public void AddMappingEntry(string serialNumberFieldbus, string serialNumberDrive)
        {
            mFieldbusMappingTable.AddMappingEntry(serialNumberFieldbus, serialNumberDrive);
        }
        public void UpdateMappingEntry(string serialNumberFieldbus, string serialNumberDrive)
        {
            mFieldbusMappingTable[serialNumberFieldbus] = serialNumberDrive;
        }


    }
}
