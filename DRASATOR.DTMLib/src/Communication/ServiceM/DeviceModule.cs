/*
 * Holds one module's identity and per-DTM-file data, exposed through IModule4 and its base
 * interfaces by explicit members that forward to the public properties. Two dictionaries keyed by
 * DTM file index carry file versions and device content. Their interface getters return an empty
 * string for unknown indices. Their interface setters only overwrite keys already present, so
 * entries must first be added through the public dictionaries.
 */
using System.Collections.Generic;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.Common.Remoting;

namespace DRASATOR.DTMLib.Communication.ServiceM
{
    public class DeviceModule : RemotingObject, IModule4
    {
        public string ModuleName { get; private set; }
        public string CompatibilityVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public bool IsInBootloadMode { get; set; }
        public int DeviceType { get; set; }
        public readonly Dictionary<int, string> DeviceFileVersions;  //dtm file id/ file version
        public readonly Dictionary<int, string> DeviceFileMappings;  //dtm file id/ device content

        /// <summary>
        /// Starts empty; with only the setter private, callers add indices to the returned list
        /// directly.
        /// </summary>
        public List<int> DTMFileIndices { get; private set; }

        public DeviceModule(string name)
        {
            ModuleName = name;
            DeviceFileVersions = new Dictionary<int, string>();
            DeviceFileMappings = new Dictionary<int, string>();
            DTMFileIndices = new List<int>();
        }

        /// <summary>
        /// Read-only through the interface, while the public property stays settable.
        /// </summary>
        string IModule.CompatibilityVersion
        {
            get { return CompatibilityVersion; }
        }

        string IModule.FirmwareVersion
        {
            get { return FirmwareVersion; }
            set { FirmwareVersion = value; }
        }

        bool IModule.IsInBootloadMode
        {
            get { return IsInBootloadMode; }
        }

        int IModule.DeviceType
        {
            get { return DeviceType; }
        }


        /// <summary>
        /// An index never added returns an empty string rather than throwing KeyNotFoundException.
        /// </summary>
        string IModule.GetDeviceContent(int dtmFileIndex)
        {
            if (DeviceFileMappings.ContainsKey(dtmFileIndex))
            { return DeviceFileMappings[dtmFileIndex]; }
            return string.Empty;
        }

        /// <summary>
        /// Unknown indices are ignored: SetDeviceContent(5, x) does nothing unless key 5 was added
        /// beforehand.
        /// </summary>
        void IModule4.SetDeviceContent(int dtmFileIndex, string deviceContent)
        {
            if (DeviceFileMappings.ContainsKey(dtmFileIndex))
            { DeviceFileMappings[dtmFileIndex] = deviceContent; }
        }

        string IModule.GetFileVersion(int dtmFileIndex)
        {
            if (DeviceFileVersions.ContainsKey(dtmFileIndex))
            { return DeviceFileVersions[dtmFileIndex]; }
            return string.Empty;
        }

        public bool IsMainModule { get; set; }

        /// <summary>
        /// Like SetDeviceContent, this only replaces a version whose index is already a key.
        /// </summary>
        void IModule3.SetFileVersion(int dtmFileIndex, string fileversion)
        {
            if (DeviceFileVersions.ContainsKey(dtmFileIndex))
            { DeviceFileVersions[dtmFileIndex] = fileversion; }
        }
    }
}
