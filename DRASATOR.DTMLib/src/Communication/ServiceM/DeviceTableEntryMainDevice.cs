/*
 * Describes a main device entry in a device table, exposing its identity, firmware and connection
 * flags and a keyed set of DeviceModule objects through IDeviceMain3 and its base interfaces.
 * Modules is created once in the constructor and filled by callers. The explicit interface members
 * present the modules as an array with main modules first. They also map BusId and DeviceType onto
 * DeviceNumber and DeviceId.
 */
using System;
using System.Collections.Generic;
using Ixmetia.Common.Remoting;
using System.Linq;

namespace DRASATOR.DTMLib.Communication.ServiceM
{
    public class DeviceTableEntryMainDevice : RemotingObject, DRASATOR.IDTMLib.DeviceInformation.IDeviceMain3
    {
        /// <summary>
        /// readonly fixes only the reference; callers add and remove entries, and the meaning of
        /// the int key is set by them.
        /// </summary>
        public readonly Dictionary<int, DeviceModule> Modules;

        public DeviceTableEntryMainDevice(int deviceNumber)
        {
            DeviceNumber = deviceNumber;
            Modules = new Dictionary<int, DeviceModule>();
        }

        #region IDeviceMain3 Members

        public int DeviceId { get; set; }

        public string CompatibilityVersion { get; set; }

        public int DeviceNumber { get; private set; }

        public string FirmwareVersion { get; set; }

        public bool IsDirectlyConnected { get; set; }

        public bool IsInBootloadMode { get; set; }

        public string SerialNumber { get; set; }

        public bool IsMainControl { get; set; }

        public string DeviceDetection { get; set; }

        DRASATOR.IDTMLib.DeviceInformation.IModule[] DRASATOR.IDTMLib.DeviceInformation.IDeviceMain.Modules
        {
            get
            {
                List<DRASATOR.IDTMLib.DeviceInformation.IModule> modules = new List<DRASATOR.IDTMLib.DeviceInformation.IModule>();
                foreach (DeviceModule module in Modules.Values)
                {
                    // Each main module is inserted at index 0, so if several are flagged the last
                    // one enumerated comes first; the others keep the order the dictionary
                    // enumerates them.
                    if (module.IsMainModule)
                        modules.Insert(0, module);
                    else
                        modules.Add(module);
                }

                // A new array is built on every read, so changing it does not change Modules.
                return modules.ToArray();
            }
        }

        public DRASATOR.IDTMLib.DeviceInformation.IModule GetModule(int dtmFileIndex)
        {
            // Returns the first module whose DTMFileIndices contains the index, or null when none
            // does; if modules share an index, the dictionary's enumeration order decides.
            return Modules.Values.FirstOrDefault(module => module.DTMFileIndices.Contains(dtmFileIndex));
        }

        #endregion

        #region IDevice Members

        int DRASATOR.IDTMLib.DeviceInformation.IDevice.BusId
        {
            get { return DeviceNumber; }
        }

        int DRASATOR.IDTMLib.DeviceInformation.IDevice.DeviceType
        {
            get { return DeviceId; }
        }

        bool DRASATOR.IDTMLib.DeviceInformation.IDevice.IsHmi
        {
            // An entry of this type never reports itself as an HMI.
            get { return false; }
        }

        #endregion
    }
}
