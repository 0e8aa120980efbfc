/*
 * Loads DeviceConfig.xml from the firmware zip package for one firmware version and answers
 * lookups against that single in-memory XmlDocument. The lookups cover parameter addresses,
 * firmware settings, bin and mhx files, device file descriptions with content maps, and firmware
 * and protocol timings per device type. The constructor does all loading. Each query then builds
 * an XPath from a format constant and a device type, file index or register name, selects nodes
 * through the GetNode and GetNodes helpers, and turns the attributes into a result object. Without
 * a document, most queries fall back to null, empty or default results. Four dictionaries cache
 * results by device type or register after the first successful read.
 */
using System; using System.Collections.Generic; using System.Globalization; using System.IO; using System.Linq; using System.Xml; using DRASATOR.DTMLib.Communication; using DRASATOR.DTMLib.Firmware; using DRASATOR.DTMLib.Firmware.ServiceM; using DRASATOR.DTMLib.Parameter; using DRASATOR.IDTMLib.Firmware; using Ixmetia.DTMKit.Trace; using Ixmetia.DTMKit.Xml; using Ixmetia.IDTMKitRemote; using Ixmetia.ProtocolContract; namespace DRASATOR.DTMLib.Loader { public class DeviceConfigLoader : IDeviceConfigLoaderDeviceDtm, IDeviceConfigLoaderCommDtm {
        /// <summary>
        /// Stays null when the firmware package or its DeviceConfig.xml is missing; every loader
        /// then returns its empty or default result instead of failing.
        /// </summary>
        private readonly XmlDocument mDeviceConfigDocument;
        /// <summary>
        /// Entry name that the constructor both checks for and extracts from the package.
        /// </summary>
        private const string DEVICE_CONFIG_FILE = "DeviceConfig.xml";
        /// <summary>
        /// Set only by the constructor when the package contains the file, and handed out by
        /// GetDeviceConfigFile; it stays null otherwise.
        /// </summary>
        private FileInfo DeviceConfig { get; set; }
        /// <summary>
        /// Caches per device type, filled on first lookup, so later edits to the document would not
        /// be seen.
        /// </summary>
        private Dictionary<int, FirmwareTimings> mFirmwareTimings = new Dictionary<int, FirmwareTimings>();
        /// <summary>
        /// Holds addresses read by GetParameterAdressInformation from CommDtmParameters, keyed by
        /// register; the LoadDeviceTableParameter methods do not go through this cache.
        /// </summary>
        private Dictionary<StandardRegisters, ParameterAddressInfo> mParameterAddressInfos = new Dictionary<StandardRegisters, ParameterAddressInfo>();
        /// <summary>
        /// Holds internalId values parsed as hexadecimal by GetInternalId from DeviceDtmParameter
        /// entries.
        /// </summary>
        private Dictionary<StandardRegisters, uint> mDeviceParameters = new Dictionary<StandardRegisters, uint>();
        /// <summary>
        /// Holds data types read by GetDataType from DeviceDtmParameter entries; it is filled only
        /// on a successful parse.
        /// </summary>
        private readonly Dictionary<StandardRegisters, ParameterDataType> mDataTypeOfParameters = new Dictionary<StandardRegisters, ParameterDataType>();
        /// <summary>
        /// The old path appends the parameter type name as a child element under the DRASATOR root;
        /// the newer form selects by a type attribute anywhere in the document.
        /// </summary>
        private const string XPATH_OLD_DEVICE_TABLE_PARAM = "//DRASATOR/DeviceTableParameters/"; private const string XPATH_DEVICE_TABLE_PARAM = "//DeviceTableParameters/DeviceTableParameter[@type='{0}']"; private const string XPATH_PREFIX_DEVICE_MODULE = "//DeviceModule[@deviceType='{0}']{1}"; private const string XPATH_PREFIX_DEVICE_MODULE_MAIN = "//DeviceModule[@mainModule='{0}']"; private const string XPATH_DEVICE_TABLE_PARAM_BY_DEVICE_TYPE = "//DeviceModule[@deviceType='{0}']/DeviceTableParameter[@type='{1}']"; private const string XPATH_DEVICE_TABLE_PARAM_BY_DTMFILE_INDEX = "//File[@DTMFileIndex='{0}']//DeviceTableParameter[@type='{1}']";
        /// <summary>
        /// Set whenever the requested version is available, even if the package then turns out to
        /// lack DeviceConfig.xml.
        /// </summary>
        private readonly FirmwareZipfile mFirmwareZipfile;
        /// <summary>
        /// Leaves every field at its initial value, so a loader built this way takes the
        /// no-document path in every query; the other constructor chains through it before loading.
        /// </summary>
        public DeviceConfigLoader() { }

        /// <summary>
        /// A missing firmware version or a package without DeviceConfig.xml only logs a warning and
        /// leaves the loader empty; load and parse errors propagate to the caller.
        /// </summary>
        public DeviceConfigLoader(string firmwareDirectory, string unzipDirectory, string zipfilePrefix, string firmwareVersion) : this() {
            try {
                // Availability is checked before the package is fetched, so an unknown version
                // only logs a warning instead of throwing.
                var firmwareZipfileManager = new FirmwareZipfileManager(firmwareDirectory, unzipDirectory, zipfilePrefix);
                if (firmwareZipfileManager.IsVersionAvailable(firmwareVersion)) {
                    mFirmwareZipfile = firmwareZipfileManager.GetFirmwareZipfile(firmwareVersion);
                    if (mFirmwareZipfile.ContainsFile(DEVICE_CONFIG_FILE)) {
                        // The document is created only after the entry is known to exist, which
                        // keeps mDeviceConfigDocument null when it is missing; all null checks
                        // further down rely on that.
                        DeviceConfig = mFirmwareZipfile.GetFile(DEVICE_CONFIG_FILE);
                        mDeviceConfigDocument = new XmlDocument();
                        // External entities and DTDs are not resolved, so loading the file never
                        // fetches other files or network resources.
                        mDeviceConfigDocument.XmlResolver = null;
                        // The whole file is parsed here, and later queries only read this
                        // in-memory copy. A malformed file throws out of the constructor, so no
                        // loader is returned.
                        mDeviceConfigDocument.Load(DeviceConfig.FullName);
                    } else KitLogger.GetErrorLogger().Warn(string.Format("DeviceConfig.xml couldn't be found in firmware zip file with version '{0}'. DeviceConfigLoader has been created with no content.", firmwareVersion));
                } else KitLogger.GetErrorLogger().Warn(string.Format("Firmware zip file for firmware version '{0}' couldn't be found. DeviceConfigLoader has been created with no content.", firmwareVersion));
            } catch (Exception) { throw; }
        }

        public ParameterAddressInfo LoadDeviceTableParameter(DeviceTableParameterType deviceTableParameterType) {
            // Enum.GetName supplies the member name, so the type attribute in the XML must spell
            // it exactly, including case. For a type named X the path is
            // //DeviceTableParameters/DeviceTableParameter[@type='X'].
            string xpath = string.Format(XPATH_DEVICE_TABLE_PARAM, Enum.GetName(typeof(DeviceTableParameterType), deviceTableParameterType));
            var parameterAddressInfo = GetParameterAddressInfo(xpath);
            // An empty result with no address also triggers the fallback, so a new-format node
            // lacking internalId is retried under the old layout.
            if (parameterAddressInfo == null || !parameterAddressInfo.AddressAvailable) {
                //retry old xpath
                string xpath2 = (XPATH_OLD_DEVICE_TABLE_PARAM + Enum.GetName(typeof(DeviceTableParameterType), deviceTableParameterType));
                // For the same X this retries //DRASATOR/DeviceTableParameters/X. If that also
                // finds nothing, the empty result of this second lookup is what the caller gets.
                parameterAddressInfo = GetParameterAddressInfo(xpath2);
            }
            return parameterAddressInfo;
        }

        /// <summary>
        /// Looks only at DeviceTableParameter elements that are direct children of the DeviceModule
        /// with that deviceType, and has no fallback to the old layout.
        /// </summary>
        public ParameterAddressInfo LoadDeviceTableParameterByDeviceType(
            DeviceTableParameterType deviceTableParameterType,
            int deviceType) {
            // deviceType 5 gives //DeviceModule[@deviceType='5']/DeviceTableParameter[@type='X']
            // for a type named X. The attribute is compared as text, so a module written as '05'
            // would not match.
            string xpath = string.Format(XPATH_DEVICE_TABLE_PARAM_BY_DEVICE_TYPE, deviceType,
                Enum.GetName(typeof(DeviceTableParameterType), deviceTableParameterType));
            return GetParameterAddressInfo(xpath);
        }

        public ParameterAddressInfo LoadDeviceTableParameterByDTMFileIndex(
            DeviceTableParameterType deviceTableParameterType,
            int dtmFileIndex) {
            // The descendant axis lets the parameter sit at any depth below the File element with
            // that DTMFileIndex. If several match, the first in document order is used.
            string xpath = string.Format(XPATH_DEVICE_TABLE_PARAM_BY_DTMFILE_INDEX, dtmFileIndex, Enum.GetName(typeof(DeviceTableParameterType), deviceTableParameterType));
            return GetParameterAddressInfo(xpath);
        }

        /// <summary>
        /// Never returns null: a missing node yields an empty ParameterAddressInfo with no address.
        /// </summary>
        private ParameterAddressInfo GetParameterAddressInfo(string parameterXPath) {
            // GetNode also returns null when no document is loaded, so this path gives an empty
            // result in that case too.
            var descriptionNode = GetNode(parameterXPath);
            return descriptionNode == null ? new ParameterAddressInfo() : CreateParameterAddressInformation(descriptionNode);
        }

        /// <summary>
        /// Returns null when no document is loaded or the device module has no Firmware node.
        /// Timings passed in take precedence over those from the configuration.
        /// </summary>
        public DTMFirmwareStandard LoadFirmwareInformation(int deviceTypeCode, FirmwareTimings firmwareTimings = null) {
            if (mDeviceConfigDocument != null) {
                // deviceTypeCode 12 gives //DeviceModule[@deviceType='12']/Firmware, and the
                // attribute reads below append /@name to that path.
                string xpath = string.Format(XPATH_PREFIX_DEVICE_MODULE, deviceTypeCode, "/Firmware");
                // Without a Firmware node the method skips all attribute reads and returns null.
                if (mDeviceConfigDocument.SelectSingleNode(xpath) != null) {
                    // Both processor addresses are read as hexadecimal, so "8000" means 32768.
                    long processorBaseAddress = XmlDocumentParser.LoadXmlLongValue(mDeviceConfigDocument, xpath + "/@processorBaseAddress", 16);
                    uint processorEndAddress = XmlDocumentParser.LoadXmlUIntValue(mDeviceConfigDocument, xpath + "/@processorEndAddress", 16);
                    bool isHMIFirmware = XmlDocumentParser.LoadXmlBoolValue(mDeviceConfigDocument, xpath + "/@isHMI", false); //attribute is optional
                    bool withCRC = XmlDocumentParser.LoadXmlBoolValue(mDeviceConfigDocument, xpath + "/@withCRC", true); //attribute is optional
                    var firmware = new DTMFirmwareStandard(processorBaseAddress, isHMIFirmware, withCRC, processorEndAddress);
                    // Set after construction because the constructor does not take it; an absent
                    // attribute gives false.
                    firmware.IsS2RecordDirectMode = XmlDocumentParser.LoadXmlBoolValue(mDeviceConfigDocument, xpath + "/@isS2RecordDirectMode", false);
                    // LoadFirmwareTimings always returns an object, so the following null check
                    // only matters for a caller-supplied null that is replaced here.
                    if (firmwareTimings == null) firmwareTimings = LoadFirmwareTimings(deviceTypeCode);
                    // Only the BinUpdate wait carries its Specified flag across. The FWUpdate and
                    // FWStopCmd waits are copied as plain numbers, so an absent attribute arrives
                    // as the FirmwareTimings default.
                    if (firmwareTimings != null) {
                        firmware.WaitSecondsAfterFWUpdate = firmwareTimings.WaitSecondsAfterFWUpdate;
                        firmware.WaitSecondsAfterFWStopCmd = firmwareTimings.WaitSecondsAfterFWStopCmd;
                        firmware.WaitSecondsAfterBinUpdateSpecified = firmwareTimings.WaitSecondsAfterBinUpdateSpecified;
                        firmware.WaitSecondsAfterBinUpdate = firmwareTimings.WaitSecondsAfterBinUpdate;
                    }
                    return firmware;
                }
            }
            return null;
        }

        /// <summary>
        /// With no zip package the bin file name is returned as a path relative to the working
        /// directory; with a package, a name the package lacks yields null.
        /// </summary>
        public FileInfo LoadBinFile(FirmwareZipfile firmwareZipfile, int deviceTypeCode) {
            if (mDeviceConfigDocument != null) {
                // deviceTypeCode 7 gives
                // //DeviceModule[@deviceType='7']/FirmwareFiles/@binFilename.
                string xpath = string.Format(XPATH_PREFIX_DEVICE_MODULE, deviceTypeCode, "/FirmwareFiles/@binFilename");
                string binFilename = XmlDocumentParser.LoadXmlStringValue(mDeviceConfigDocument, xpath, false);
                if (!string.IsNullOrEmpty(binFilename)) {
                    // A null package makes the caller resolve the plain name itself; the loader's
                    // own mFirmwareZipfile is not used as a fallback.
                    if (firmwareZipfile == null)
                        return new FileInfo(binFilename);
                    else if (firmwareZipfile.ContainsFile(binFilename))
                        return firmwareZipfile.GetFile(binFilename);
                }
            }
            return null;
        }


        
        /// <summary>
        /// This searches the whole document, so if two File elements share an index,
        /// LoadDeviceFileInfo takes the first one in document order.
        /// </summary>
        private const string XPATH_FILE_BY_DTMFILE_INDEX = "//File[@DTMFileIndex='{0}']";
        /// <summary>
        /// This matches only File elements under DeviceModule/Files, which is also the nesting
        /// CreateDeviceFileInfo expects when it climbs to the module.
        /// </summary>
        private const string XPATH_FILE_BY_DEVICE_TYPE = "//DeviceModule[@deviceType='{0}']/Files/File";

        /// <summary>
        /// Returns an empty array, never null, when the device type has no files or no document is
        /// loaded.
        /// </summary>
        public DeviceFileInfo[] LoadDeviceFileInfos(int deviceType) {
            IList<DeviceFileInfo> deviceFileInfos = new List<DeviceFileInfo>();
            string xpath = string.Format(XPATH_FILE_BY_DEVICE_TYPE, deviceType);
            // GetNodes yields null without a document, and the following check turns that into an
            // empty array.
            var fileInfoNodes = GetNodes(xpath);
            if (fileInfoNodes != null && fileInfoNodes.Count > 0) {
                // The array keeps the document order of the File elements.
                foreach (XmlNode fileInfoNode in fileInfoNodes) {
                    deviceFileInfos.Add(CreateDeviceFileInfo(fileInfoNode));
                }
            }
            return deviceFileInfos.ToArray();
        }

        /// <summary>
        /// An unknown index still returns a DeviceFileInfo, with default values.
        /// </summary>
        public DeviceFileInfo LoadDeviceFileInfo(int dtmFileIndex) {
            string xpath = string.Format(XPATH_FILE_BY_DTMFILE_INDEX, dtmFileIndex);
            var fileDescriptionNode = GetNode(xpath);
            return CreateDeviceFileInfo(fileDescriptionNode);
        }

        /// <summary>
        /// Every attribute is optional; an absent one leaves its property at the DeviceFileInfo
        /// default. A present but malformed one throws and aborts the whole call.
        /// </summary>
        private DeviceFileInfo CreateDeviceFileInfo(XmlNode fileDescriptionNode) {
            var deviceFile = new DeviceFileInfo();
            if ((fileDescriptionNode != null) && (fileDescriptionNode.Attributes != null)) {
                var filenameAttribute = fileDescriptionNode.Attributes["name"];
                if (filenameAttribute != null) deviceFile.Filename = filenameAttribute.Value;
                var fileNumberAttribute = fileDescriptionNode.Attributes["fileNumber"];
                var protocolAttribute = fileDescriptionNode.Attributes["protocol"];
                var fileVersionAttribute = fileDescriptionNode.Attributes["version"];
                var fileFilterAttribute = fileDescriptionNode.Attributes["fileFilter"];
                var fileTypeAttribute = fileDescriptionNode.Attributes["fileType"];
                var dtmFileIndexAttribute = fileDescriptionNode.Attributes["DTMFileIndex"];
                var updateDeviceTableAttribute = fileDescriptionNode.Attributes["updateDeviceTable"];
                var isSRecordFileAttribute = fileDescriptionNode.Attributes["isSRecordFile"];
                // Assumes the File node sits two levels below its DeviceModule, as in
                // DeviceModule/Files/File; the device type and module name come from that
                // ancestor.
                var deviceTypeAttribute = fileDescriptionNode.ParentNode.ParentNode.Attributes["deviceType"];
                var moduleNameAttribute = fileDescriptionNode.ParentNode.ParentNode.Attributes["typename"];
                // Convert.ToInt16 throws on non-numeric text and on out-of-range values such as
                // 40000, which exceeds 32767.
                if (fileNumberAttribute != null) deviceFile.FileNumber = Convert.ToInt16(fileNumberAttribute.Value);
                // Protocol and file type names are matched ignoring case; an unknown name throws
                // instead of being skipped.
                if (protocolAttribute != null) deviceFile.FirmwareUpdateProtocol = (FirmwareUpdateProtocol)Enum.Parse(typeof(FirmwareUpdateProtocol), protocolAttribute.Value, true);
                if (fileVersionAttribute != null) deviceFile.FileVersion = fileVersionAttribute.Value;
                if (fileFilterAttribute != null) deviceFile.FileFilter = fileFilterAttribute.Value;
                if (fileTypeAttribute != null) deviceFile.FileType = (DeviceFileType)Enum.Parse(typeof(DeviceFileType), fileTypeAttribute.Value, true);
                // Convert.ToInt32 throws on text such as '1.5' rather than rounding.
                if (dtmFileIndexAttribute != null) deviceFile.DTMFileIndex = Convert.ToInt32(dtmFileIndexAttribute.Value);
                // Convert.ToBoolean accepts 'true' or 'false' in any case, but throws on '1' or
                // 'yes'.
                if (updateDeviceTableAttribute != null) deviceFile.UpdateDeviceTable = Convert.ToBoolean(updateDeviceTableAttribute.Value);
                if (isSRecordFileAttribute != null) deviceFile.IsSRecordFile = Convert.ToBoolean(isSRecordFileAttribute.Value);
                // Because the type comes from the grandparent module, it is filled even for files
                // that were found by index.
                if (deviceTypeAttribute != null) deviceFile.DeviceType = Convert.ToInt32(deviceTypeAttribute.Value);
                if (moduleNameAttribute != null) deviceFile.ModuleName = moduleNameAttribute.Value;
                // FileMapping is looked up only as a direct child of the File element; its
                // presence alone is what sets IsFileMappingSupported.
                var fileMappingDescriptionNode = GetNode(fileDescriptionNode, "FileMapping");
                if (fileMappingDescriptionNode != null) {
                    deviceFile.IsFileMappingSupported = true;
                    deviceFile.DeviceContentMapInfo = CreateDeviceContentMap(fileMappingDescriptionNode);
                }
            }

            return deviceFile;
        }

        /// <summary>
        /// Builds the content map from the DeviceContentMap child of a FileMapping node.
        /// </summary>
        private DeviceContentMapInfo CreateDeviceContentMap(XmlNode mappingDescriptionNode) {
            IList<DeviceContentMappingEntry> mappingEntries = new List<DeviceContentMappingEntry>();
            // The source node is never null here, so SelectNodes returns a list. A map with no
            // entries gives an empty array, not null.
            var mappingEntryNodes = GetNodes(mappingDescriptionNode, "DeviceContentMap/DeviceContentMapEntry");
            foreach (XmlNode mappingEntryNode in mappingEntryNodes) {
                mappingEntries.Add(CreateDeviceContentMapEntry(mappingEntryNode));
            }

            var deviceContentMapInfo = new DeviceContentMapInfo();
            var deviceContentMapNode = GetNode(mappingDescriptionNode, "DeviceContentMap");
            // Assumes a DeviceContentMap child exists whenever FileMapping is present;
            // SelectionLevel is matched case-sensitively.
            if (deviceContentMapNode.Attributes != null && deviceContentMapNode.Attributes["SelectionLevel"] != null)
                deviceContentMapInfo.SelectionLevel = (AccessRights)Enum.Parse(typeof(AccessRights), deviceContentMapNode.Attributes["SelectionLevel"].Value);
            // Entries keep their document order.
            deviceContentMapInfo.MappingEntries = mappingEntries.ToArray();
            return deviceContentMapInfo;
        }

        /// <summary>
        /// DevContent and FileName are copied as raw strings; missing ones leave the entry's
        /// defaults.
        /// </summary>
        private DeviceContentMappingEntry CreateDeviceContentMapEntry(XmlNode entryDescriptionNode) {
            var entry = new DeviceContentMappingEntry();
            if ((entryDescriptionNode != null) && (entryDescriptionNode.Attributes != null)) {
                var devContentAttribute = entryDescriptionNode.Attributes["DevContent"];
                var fileNameAttribute = entryDescriptionNode.Attributes["FileName"];
                if (devContentAttribute != null) entry.DeviceContentId = devContentAttribute.Value;
                if (fileNameAttribute != null) entry.FileName = fileNameAttribute.Value;
            }
            return entry;
        }

        /// <summary>
        /// Mirrors LoadBinFile for the mhxFilename attribute. Without a package the name is taken
        /// relative to the working directory; a name the given package lacks yields null.
        /// </summary>
        public FileInfo LoadMhxFile(FirmwareZipfile firmwareZipfile, int deviceTypeCode) {
            if (mDeviceConfigDocument != null) {
                string xpath = string.Format(XPATH_PREFIX_DEVICE_MODULE, deviceTypeCode, "/FirmwareFiles/@mhxFilename");
                string mhxFilename = XmlDocumentParser.LoadXmlStringValue(mDeviceConfigDocument, xpath, false);
                if (!string.IsNullOrEmpty(mhxFilename)) {
                    if (firmwareZipfile == null)
                        return new FileInfo(mhxFilename);
                    else if (firmwareZipfile.ContainsFile(mhxFilename))
                        return firmwareZipfile.GetFile(mhxFilename);
                }
            }
            return null;
        }

        /// <summary>
        /// Only reads the document on the first call per device type; a missing FWUpdateTiming node
        /// is cached as timings with nothing specified.
        /// </summary>
        public FirmwareTimings LoadFirmwareTimings(int deviceType) {
            if (mFirmwareTimings.ContainsKey(deviceType)) return mFirmwareTimings[deviceType];
            string xpath = string.Format(XPATH_PREFIX_DEVICE_MODULE, deviceType, "/FWUpdateTiming");
            // Without a document GetNode returns null, so empty timings are built and cached for
            // this type as well.
            var firmwareTimingNode = GetNode(xpath);
            var firmwareTimings = CreateFirmwareTimings(firmwareTimingNode);
            // CreateFirmwareTimings returns a new object in every path, so every type looked up
            // here gets added.
            if (firmwareTimings != null) mFirmwareTimings.Add(deviceType, firmwareTimings);
            return firmwareTimings;
        }
        
        private FirmwareTimings CreateFirmwareTimings(XmlNode firmwareTimingNode) {
            var firmwareTimings = new FirmwareTimings();
            // The Specified flags record which attributes were present, so a stated zero differs
            // from an absent value; the poll-ACK wait has no such flag.
            if (firmwareTimingNode != null && (firmwareTimingNode != null) && (firmwareTimingNode.Attributes != null)) {
                var waitSecondsAfterFWUpdateAttribute = firmwareTimingNode.Attributes["waitSecondsAfterFWUpdate"];
                var waitSecondsAfterFWStopCmdAttribute = firmwareTimingNode.Attributes["waitSecondsAfterFWStopCmd"];
                var waitSecondsAfterPollACKFWUpdateAttribute = firmwareTimingNode.Attributes["waitSecondsAfterPollACKFWUpdate"];
                var waitSecondsAfterBinUpdateAttribute = firmwareTimingNode.Attributes["waitSecondsAfterBinUpdate"];
                if (waitSecondsAfterFWUpdateAttribute != null) {
                    // Convert.ToInt32 throws on non-integer text. The exception leaves
                    // LoadFirmwareTimings before the Add, so nothing is cached and the next call
                    // tries again.
                    firmwareTimings.WaitSecondsAfterFWUpdate = Convert.ToInt32(waitSecondsAfterFWUpdateAttribute.Value);
                    firmwareTimings.WaitSecondsAfterFWUpdateSpecified = true;
                }
                if (waitSecondsAfterFWStopCmdAttribute != null) {
                    firmwareTimings.WaitSecondsAfterFWStopCmd = Convert.ToInt32(waitSecondsAfterFWStopCmdAttribute.Value);
                    firmwareTimings.WaitSecondsAfterFWStopCmdSpecified = true;
                }
                if (waitSecondsAfterPollACKFWUpdateAttribute != null)
                    firmwareTimings.WaitSecondsAfterPollACKFWUpdate = Convert.ToInt32(waitSecondsAfterPollACKFWUpdateAttribute.Value);
                if (waitSecondsAfterBinUpdateAttribute != null) {
                    firmwareTimings.WaitSecondsAfterBinUpdate = Convert.ToInt32(waitSecondsAfterBinUpdateAttribute.Value);
                    firmwareTimings.WaitSecondsAfterBinUpdateSpecified = true;
                }
            }
            return firmwareTimings;
        }

        /// <summary>
        /// Returns default timings when the module or its ProtocolTimings node is missing.
        /// </summary>
        public ProtocolTimings LoadProtocolTimings(int deviceType) {
            const string xpath = "//DeviceModule[@deviceType='{0}']/ProtocolTimings";
            string xpathFinal = string.Format(xpath, deviceType);
            // Without a document, or without the child node, the defaults from the ProtocolTimings
            // constructor come back.
            var protocolTimingDescriptionNode = GetNode(xpathFinal);
            return CreateProtocolTimingsInfo(protocolTimingDescriptionNode);
        }

        /// <summary>
        /// Shared by both timing loaders. It reads the five attributes from whatever node it is
        /// given, which is how the main module's own attributes serve
        /// LoadProtocolTimingsMainModule.
        /// </summary>
        private ProtocolTimings CreateProtocolTimingsInfo(XmlNode protocolTimingDescriptionNode) {
            var protocolTimings = new ProtocolTimings();
            if ((protocolTimingDescriptionNode != null) && (protocolTimingDescriptionNode.Attributes != null)) {
                var maxTimeoutOfAllRetriesSecAttribute = protocolTimingDescriptionNode.Attributes["maxTimeoutOfAllRetriesSec"];
                var responseTimeoutMSecAttribute = protocolTimingDescriptionNode.Attributes["responseTimeoutMSec"];
                var nextRetryMinWaitTimeSecAttribute = protocolTimingDescriptionNode.Attributes["nextRetryMinWaitTimeSec"];
                var minWaitTimeMSecAttribute = protocolTimingDescriptionNode.Attributes["minWaitTimeMSec"];
                var maxNumberOfRetries = protocolTimingDescriptionNode.Attributes["maxNumberOfRetries"];

                // Values are copied without range checks, and non-integer text throws; protocol
                // timings are rebuilt on every call, not cached.
                if (maxTimeoutOfAllRetriesSecAttribute != null) protocolTimings.MaxTimeoutOfAllRetriesSec = Convert.ToInt32(maxTimeoutOfAllRetriesSecAttribute.Value);
                if (responseTimeoutMSecAttribute != null) protocolTimings.ResponseTimeoutMSec = Convert.ToInt32(responseTimeoutMSecAttribute.Value);
                if (nextRetryMinWaitTimeSecAttribute != null) protocolTimings.NextRetryMinWaitTimeSec = Convert.ToInt32(nextRetryMinWaitTimeSecAttribute.Value);
                if (minWaitTimeMSecAttribute != null) protocolTimings.MinWaitTimeMSec = Convert.ToInt32(minWaitTimeMSecAttribute.Value);
                if (maxNumberOfRetries != null) protocolTimings.MaxNumberOfRetries = Convert.ToInt32(maxNumberOfRetries.Value);
            }

            return protocolTimings;
        }

        /// <summary>
        /// Reads the timing attributes from the DeviceModule node itself, not from a
        /// ProtocolTimings child.
        /// </summary>
        public ProtocolTimings LoadProtocolTimingsMainModule() {
            var protocolTimingDescriptionNode = GetMainModuleXmlNode();
            return CreateProtocolTimingsInfo(protocolTimingDescriptionNode);
        }

        /// <summary>
        /// The main module is the first DeviceModule whose mainModule attribute is exactly "true";
        /// other casings do not match.
        /// </summary>
        private XmlNode GetMainModuleXmlNode() {
            // This yields //DeviceModule[@mainModule='true'].
            string xpath = string.Format(XPATH_PREFIX_DEVICE_MODULE_MAIN, "true");
            return GetNode(xpath);
        }

        public int? GetDeviceTypeMainModule() {
            // With no document or no main module the answer is null rather than a default type.
            var mainModuleNode = GetMainModuleXmlNode();
            if (mainModuleNode != null) {
                // Attributes is read without a null check, which holds because the selected
                // DeviceModule node is an element.
                var deviceTypeAttribute = mainModuleNode.Attributes["deviceType"];
                // Non-numeric text in deviceType throws from Convert.ToInt32.
                if (deviceTypeAttribute != null) return Convert.ToInt32(deviceTypeAttribute.Value);
            }

            return null;
        }

        public FirmwareFilesSettings LoadFirmwareFilesSettings(int deviceType) {
            if (mDeviceConfigDocument != null) {
                string xpathGeneralPart = string.Format(XPATH_PREFIX_DEVICE_MODULE, deviceType, "/FirmwareFiles");
                var xmlNode = mDeviceConfigDocument.SelectSingleNode(xpathGeneralPart);
                // A FirmwareFiles node without attributes counts as absent and yields null.
                if (xmlNode != null && xmlNode.Attributes != null && xmlNode.Attributes.Count > 0) {
                    // FirmwareFilename is taken from mhxFilename and FirmwareVersion from
                    // mhxFileversion; BinFilename is the same attribute that LoadBinFile reads.
                    return new FirmwareFilesSettings {
                        FirmwareFilename = XmlDocumentParser.LoadXmlStringValue(mDeviceConfigDocument, string.Format("{0}{1}", xpathGeneralPart, "/@mhxFilename"), false),
                        BinFilename = XmlDocumentParser.LoadXmlStringValue(mDeviceConfigDocument, string.Format("{0}{1}", xpathGeneralPart, "/@binFilename"), false),
                        FirmwareVersion = XmlDocumentParser.LoadXmlStringValue(mDeviceConfigDocument, string.Format("{0}{1}", xpathGeneralPart, "/@mhxFileversion"), false)
                    };
                }
            }
            return null;
        }

        public string LoadTypeName(int deviceTypeCode) {
            if (mDeviceConfigDocument != null) {
                // deviceTypeCode 3 gives //DeviceModule[@deviceType='3']/@typename.
                string xpath = string.Format(XPATH_PREFIX_DEVICE_MODULE, deviceTypeCode, "/@typename");
                return XmlDocumentParser.LoadXmlStringValue(mDeviceConfigDocument, xpath, false);
            }
            // Without a document the result is an empty string, not null.
            return "";
        }

        public bool IsDeviceTypeExists(int deviceType) {
            if (mDeviceConfigDocument != null) {
                // The empty suffix selects the module element itself. The test is therefore
                // whether any DeviceModule has that deviceType as text, so '03' would not match 3.
                string xpath = string.Format(XPATH_PREFIX_DEVICE_MODULE, deviceType, "");
                return GetNode(xpath) != null;
            }
            return false;
        }

        /// <summary>
        /// Defaults to true both when no document is loaded and when the attribute cannot be read.
        /// </summary>
        public bool ReadIsDowngradeInReverseOrder() {
            if (mDeviceConfigDocument != null) {
                string xpath = string.Format("//DeviceInfo/@IsDowngradeInReverseOrder");
                try {
                    // An absent attribute falls back to the parser default of true passed here.
                    return XmlDocumentParser.LoadXmlBoolValue(mDeviceConfigDocument, xpath, true);
                } catch { }
            }
            return true;
        }

        public string ReadCompatibilityVersion() {
            return ReadCompatibilityVersionInternal(mDeviceConfigDocument);
        }

        /// <summary>
        /// Static so that the instance method and the file-path overload share the lookup; with no
        /// document it returns an empty string.
        /// </summary>
        private static string ReadCompatibilityVersionInternal(XmlDocument deviceConfigXmlDocument) {
            if (deviceConfigXmlDocument != null) {
                string xpath = string.Format("//DeviceInfo/@PackageCompatibleVersion");
                return XmlDocumentParser.LoadXmlStringValue(deviceConfigXmlDocument, xpath, false);
            }
            return "";
        }

        /// <summary>
        /// Lets a package's compatibility version be checked without building a loader; load and
        /// parse errors reach the caller.
        /// </summary>
        public static string ReadCompatibilityVersion(string devicConfigFullFilename) {
            var deviceConfigDocument = new XmlDocument();
            // The resolver is cleared as in the constructor, so this standalone read does not
            // resolve external resources either.
            deviceConfigDocument.XmlResolver = null;
            deviceConfigDocument.Load(devicConfigFullFilename);
            return ReadCompatibilityVersionInternal(deviceConfigDocument);
        }

        public FileInfo GetDeviceConfigFile() {
            // Returns null whenever the package or its DeviceConfig.xml was missing.
            return DeviceConfig;
        }

        /// <summary>
        /// Only successful lookups are cached, so missing or unparsable types are looked up again
        /// on each call and give None.
        /// </summary>
        public ParameterDataType GetDataType(StandardRegisters register) {
            if (mDataTypeOfParameters.ContainsKey(register)) return mDataTypeOfParameters[register];
            if (mDeviceConfigDocument != null) {
                // Registers are matched by enum member name against the register attribute,
                // case-sensitively.
                string registerString = Enum.GetName(typeof(StandardRegisters), register);
                // Data types come from DeviceDtmParameter entries, not from the CommDtmParameters
                // entries that GetParameterAdressInformation uses for addresses.
                const string xpath = "//DeviceDtmParameter/Parameter[@register='{0}']/@dataType";
                string xpathFinal = string.Format(xpath, registerString);
                var addressInformationNode = GetNode(xpathFinal);
                if (addressInformationNode != null) {
                    try {
                        // Enum.Parse ignores case here and also accepts a numeric string such as
                        // '3', which is cached even if no member has that value.
                        var dataType = (ParameterDataType)Enum.Parse(typeof(ParameterDataType), addressInformationNode.Value, true);
                        mDataTypeOfParameters.Add(register, dataType);
                        return dataType;
                    }
                    catch (Exception) { }
                }
            }
            // NoType is also the not-found answer, so a caller cannot tell a missing entry from
            // one that names NoType.
            return ParameterDataType.NoType;
        }

        /// <summary>
        /// Returns the internalId of the first DeviceDtmParameter entry for the register and caches
        /// it. The result is null when the document, the entry or the attribute is missing.
        /// </summary>
        public uint? GetInternalId(StandardRegisters register) {
            if (mDeviceParameters.ContainsKey(register)) {
                return mDeviceParameters[register];
            }

            if (mDeviceConfigDocument != null) {
                string registerString = Enum.GetName(typeof(StandardRegisters), register);
                string xpath = string.Format("//DeviceDtmParameter/Parameter[@register='{0}']", registerString);
                var parameterNode = GetNode(xpath);
                if (parameterNode != null) {
                    // The node is an element selected by its register attribute, so Attributes is
                    // not null.
                    var internalIdAttribute = parameterNode.Attributes["internalId"];
                    if (internalIdAttribute != null) {
                        try {
                            // The internalId is hexadecimal; a value that fails to parse gives
                            // null and is not cached.
                            uint internalId = Convert.ToUInt32(internalIdAttribute.Value, 16);
                            mDeviceParameters.Add(register, internalId);
                            return internalId;
                        }
                        catch (Exception) { }
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// The dataType and factor arguments are not used; both come from the configuration.
        /// Without a document an empty result is returned, but with one a missing parameter throws.
        /// </summary>
        public ParameterAddressInfo GetParameterAdressInformation(StandardRegisters register, ParameterDataType dataType = ParameterDataType.NoType, double factor = 1) {
            // A cached register is returned before the document is checked.
            if (mParameterAddressInfos.ContainsKey(register)) {
                return mParameterAddressInfos[register];
            }
            if (mDeviceConfigDocument != null) {
                string registerString = Enum.GetName(typeof(StandardRegisters), register);
                const string xpath = "//CommDtmParameters/Parameter[@register='{0}']";
                string xpathFinal = string.Format(xpath, registerString);
                // Only the first CommDtmParameters entry for the register is read.
                var addressInformationNode = GetNode(xpathFinal);
                if (addressInformationNode == null) {
                    // Nothing is cached before this throw, so every later call for the same
                    // register searches again and throws again.
                    throw new DeviceConfigParamterNotFoundException(register);
                }
                // Malformed dataType, internalId or factor values throw from here, also before
                // anything is cached.
                var parameterAddressInfo = CreateParameterAddressInformation(addressInformationNode);
                mParameterAddressInfos.Add(register, parameterAddressInfo);
                return parameterAddressInfo;
            }
            return new ParameterAddressInfo();
        }

        /// <summary>
        /// Every instance lookup funnels through these helpers, which is why a missing document
        /// becomes a null node instead of an exception.
        /// </summary>
        private XmlNode GetNode(string xPath) { return GetNode(mDeviceConfigDocument, xPath); }
        /// <summary>
        /// A null sourceNode gives null. An XPath syntax error is not caught and still throws from
        /// SelectSingleNode.
        /// </summary>
        private XmlNode GetNode(XmlNode sourceNode, string xPath) {
            if (sourceNode != null) {
                var descriptionNode = sourceNode.SelectSingleNode(xPath);
                if (descriptionNode != null) return descriptionNode;
            }
            return null;
        }

        private XmlNodeList GetNodes(string xPath) { return GetNodes(mDeviceConfigDocument, xPath); }
        /// <summary>
        /// Returns null only for a null sourceNode; otherwise SelectNodes gives a list that may be
        /// empty.
        /// </summary>
        private XmlNodeList GetNodes(XmlNode sourceNode, string xPath) {
            if (sourceNode != null) {
                var nodes = sourceNode.SelectNodes(xPath);
                if (nodes != null) return nodes;
            }

            return null;
        }

        /// <summary>
        /// Static and shared by the device-table lookups and GetParameterAdressInformation, so any
        /// change to the parsing affects both.
        /// </summary>
        private static ParameterAddressInfo CreateParameterAddressInformation(XmlNode descriptionNode) {
            var parameterAddressInfo = new ParameterAddressInfo();
            if ((descriptionNode != null) && (descriptionNode.Attributes != null)) {
                var internalIdAttribute = descriptionNode.Attributes["internalId"];
                var dataTypeAttribute = descriptionNode.Attributes["dataType"];
                var factorAttribute = descriptionNode.Attributes["factor"];
                if (internalIdAttribute != null) {
                    var dataType = ParameterDataType.NoType;
                    if (dataTypeAttribute != null) {
                        // Case is ignored, but an unknown name throws and aborts the whole lookup
                        // instead of falling back to NoType.
                        dataType = (ParameterDataType)Enum.Parse(typeof(ParameterDataType), dataTypeAttribute.Value, true);
                    }
                    // Hexadecimal, so "1A" gives 26; nodes lacking internalId leave the result
                    // without an address.
                    uint internalId = Convert.ToUInt32(internalIdAttribute.Value, 16);
                    if (factorAttribute != null) {
                        // Both '.' and ',' become the current culture's separator, so "0.1" and
                        // "0,1" both parse as 0.1 in any culture; digit grouping is therefore not
                        // supported.
                        double factor = Convert.ToDouble(factorAttribute.Value.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
                        parameterAddressInfo.SetAddressInformation(internalId, dataType, factor);
                    }
                    else {
                        // Without a factor attribute the scaling is 1.0, meaning the raw value is
                        // used unscaled.
                        parameterAddressInfo.SetAddressInformation(internalId, dataType, 1.0);
                    }
                }
            }
            return parameterAddressInfo;
        }
    }
}
