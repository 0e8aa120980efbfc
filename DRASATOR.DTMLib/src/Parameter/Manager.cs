/*
 * Extends the device description manager for a device whose kernel holds a list of subdevices,
 * each identified by its NSubDev index and a bus id. It builds one view per subdevice, finds
 * parameters by subdevice index and slot or internal id, and maps standard registers to internal
 * ids through a device config loader. It can carry parameter values over from another manager. It
 * also writes the failure configuration held in its FailuresManager into the instance data XML as
 * a failureconfig element, and reads it back. The kernel's subdevice list drives views,
 * serialization and bus id lookups, so the kernel must be set up before these are called.
 */
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using DRASATOR.DTMLib.Loader;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.ErrorHandling;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKitRemote.FactoryManager;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Parameter
{
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
    using Util = Ixmetia.DTMKit.XML.Util;

    /// <summary>
    /// Verwaltet das Parametrieren und Rekonstruieren der Geräteparameter im XML Format
    /// </summary>
    public abstract class Manager : Ixmetia.DTMKit.DeviceDescription.Manager
    {
        /// <summary>
        /// Created once in the constructor and exposed read-only. OnSerialize writes out its
        /// entries, and OnDeSerialize changes those entries in place.
        /// </summary>
        private FailuresManager mFailuresManager;

        private Hashtable mDimensions = new Hashtable();

        /// <summary>
        /// Left null by the constructor and created on the first read of UnitManager, using the
        /// kernel's device name, so BO and its kernel must exist by then.
        /// </summary>
        private UnitManager mUnitManager;
        
        private uint mProductId;
        
        public enum ProtocolVersions
        {
            /// <summary>
            /// The zero value, so ProtocolVersion reads DRASATOR_OLD until SupportProductId is
            /// first set.
            /// </summary>
            DRASATOR_OLD = 0,
            DRASATOR_V1 = 1,
        }

        public abstract Manager Clone { get; }

        protected abstract string GetXslPrintFile();

        public FailuresManager FailuresManager => mFailuresManager;

        public UnitManager UnitManager
        {
            get
            {
                if (mUnitManager == null)
                {
                    mUnitManager = new UnitManager(BO.Kernel.DeviceName);
                }

                return mUnitManager;
            }
        }

        public Engine.Kernel DRASATORKernel => BO.Kernel as Engine.Kernel;

        public Hashtable Dimensions
        {
            get => mDimensions;
            set => mDimensions = value;
        }

        /// <summary>
        /// Maps StandardRegisters to internal ids and data types. It is protected and not readonly,
        /// so a subclass may replace this default loader.
        /// </summary>
        protected IDeviceConfigLoaderDeviceDtm mDeviceConfigLoader = new DeviceConfigLoader();

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Manager(DTMBObase bo, ILocalizationManager localization) : base(bo, localization)
        {
            mUnitManager = null;
            mFailuresManager = new FailuresManager();
        }

        public uint ProductId
        {
            get => mProductId;

            set => mProductId = value;
        }

        private ProtocolVersions mProtocolVersion;

        public ProtocolVersions ProtocolVersion => mProtocolVersion;

        private bool mSupportProductId;

        public bool SupportProductId
        {
            get => mSupportProductId;

            set
            {
                mSupportProductId = value;
                // Setting SupportProductId also fixes the protocol version: true selects
                // DRASATOR_V1, false selects DRASATOR_OLD. ProtocolVersion has no setter of its own,
                // so this is the only place it changes.
                mProtocolVersion = mSupportProductId ? ProtocolVersions.DRASATOR_V1 : ProtocolVersions.DRASATOR_OLD;
            }
        }

        /// <summary>
        /// Returns the firmware version from the view of the first subdevice that is enabled, in
        /// view order. It returns "N/A" when there are no views or when no subdevice is enabled.
        /// </summary>
        public string DeviceDescriptionFirmwareVersion
        {
            get
            {
                string result = "N/A";
                if (Views != null && Views.View != null && Views.View.Count > 0)
                {
                    for (int i = 0; i < Views.View.Count; i++)
                    {
                        var view = (DeviceView)Views[i];
                        if (view.SubDevice.IsEnabled)
                        {
                            result = view.DeviceFirmwareVersion;
                            break;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Baut die Ansichten der im Hauptgerät enthaltenen Untergeräten auf.
        /// </summary>
        public override void BuildViews()
        {
            // With no BO there is no kernel to read subdevices from, so no views are added.
            if (BO != null)
            {
                foreach (var subDevice in DRASATORKernel.DRASATORDeviceType.SubDevices)
                {
                    // The TypeName serves as the view key, the label text and the English help
                    // text. The help label starts out with empty strings.
                    var viewLabel = new Label(Localization, subDevice.TypeName, subDevice.TypeName);
                    var helpLabel = new Label(Localization, "", "");

                    var view = new DeviceView(subDevice, subDevice.TypeName, viewLabel, helpLabel);
                    viewLabel.Text.Add("en", subDevice.TypeName);
                    viewLabel.Help.Add("en", subDevice.TypeName);

                    Views.Add(subDevice.TypeName, view);
                }
            }
        }

        /// <summary>
        /// The out flag lets a caller tell a missing subdevice apart from the result of the
        /// parameter lookup. Both cases can end in a null return.
        /// </summary>
        public Parameter GetParameterOfFirstMatchingDeviceType(uint internalId, ModuleType? moduleType, out bool hasFoundSubdevice, 
            HMIType? hmiType = null, FieldbusModuleType? fieldbusModuleType = null)
        {
            // first matching subdevice
            hasFoundSubdevice = false;
            // Only the first subdevice matching the given module, HMI or fieldbus type is used.
            // The parameter is then looked up by that subdevice's NSubDev index and internalId.
            var subDevice = DRASATORKernel.GetSubDeviceOfFirstMatchingDeviceType(moduleType, hmiType, fieldbusModuleType);
            if (subDevice != null)
            {
                hasFoundSubdevice = true;
                return GetParameter((uint) subDevice.NSubDev, internalId);
            }

            return null;
        }

        /// <summary>
        /// Parameters are matched by the old view's subdevice index and each parameter's slot
        /// address. Old parameters with no counterpart in this manager are skipped.
        /// </summary>
        public void AssignOldParameterValues(DeviceView oldView, Manager oldManager)
        {
            foreach (Parameter parameter in oldView.AllParameters)
            {
                var myParameter = GetParameter((uint)oldView.SubDevice.NSubDev, parameter.SlotAddress);
                if(myParameter != null)
                {
                    AssignOldParameterValue(oldManager, myParameter, parameter);
                    OverwriteHelpTextIfEmpty(myParameter, parameter);
                }
            }
        }

        private void OverwriteHelpTextIfEmpty(Parameter myParameter, Parameter otherParam)
        {
            // Counts both null and zero-length help as empty. Any existing help text is kept.
            if(myParameter.Label.Help.Value == null || myParameter.Label.Help.Value.Length == 0)
            {
                // Assigns the other parameter's Help object, not a copy of its text.
                myParameter.Label.Help = otherParam.Label.Help;
            }
        }

        /// <summary>
        /// Moves the value object rather than copying it. Its references are pointed at the new
        /// parameter and this manager's data set, so the old data set's entry now refers to the new
        /// parameter. If the old manager holds no value, the new parameter is left unchanged.
        /// </summary>
        private void AssignOldParameterValue(Manager oldManager, Parameter newParameter, Parameter oldParameter)
        {
            var pv = oldManager.InstanceDataSet[oldParameter];
            if (pv != null)
            {
                pv.ParameterRef = newParameter;
                pv.DataSetRef = InstanceDataSet;
                InstanceDataSet[newParameter] = pv;
            }
        }

        /// <summary>
        /// Writes one failure element for each entry of each subdevice, tagged with that
        /// subdevice's NSubDev as subdeviceIndex. Hold and function are lower-cased, and
        /// OnDeSerialize parses both without regard to case.
        /// </summary>
        protected override void OnSerialize(ref StringBuilder _sb)
        {
            _sb.Append("<failureconfig>");

            foreach (DRASATORSubDevice sub in DRASATORKernel.DRASATORDeviceType.SubDevices)
            {
                int index = sub.NSubDev;
                FailureConfigEntry[] failures = mFailuresManager.GetFailureConfigEntries(index);
                foreach (FailureConfigEntry failureFCE in failures)
                {
                    string id = failureFCE.Id;
                    string priority = failureFCE.Priority.ToString();
                    string trafficLigthSetting = failureFCE.TrafficLight.ToString();
                    string failureHold = failureFCE.FailureHold.ToString().ToLower();
                    string function = failureFCE.Function.ToString().ToLower();

                    // The format choice applies to all entries at once. Old-format data writes
                    // only shutDown, while the newer format writes pumpsOn and pumpsOff instead.
                    if (mFailuresManager.HasOldFormat)
                    {
                        // Lower-case hex padded to two digits with a 0x prefix. For example,
                        // ShutDown 5 becomes "0x05". Convert.ToByte with base 16 accepts the
                        // prefix when it is read back.
                        var failureString = failureFCE.ShutDown.ToString("x");
                        failureString = failureString.PadLeft(2, '0');
                        failureString = "0x" + failureString;
                        _sb.Append("<failure subdeviceIndex= \"" + index.ToString() + "\" id= \"" + id + "\" priority= \"" + priority + "\" trafficLightSetting= \"" +
                                  trafficLigthSetting + "\" hold= \"" + failureHold + "\" function= \"" + function + "\" shutDown= \"" + failureString + "\"/>");
                    }
                    else
                    {
                        // Padded to four hex digits. For example, PumpsOn 0x1A3 becomes "0x01a3",
                        // and PumpsOff gets the same treatment.
                        var pumpsOn = failureFCE.PumpsOn.ToString("x");
                        pumpsOn = pumpsOn.PadLeft(4, '0');
                        pumpsOn = "0x" + pumpsOn;
                        var pumpsOff = failureFCE.PumpsOff.ToString("x");
                        pumpsOff = pumpsOff.PadLeft(4, '0');
                        pumpsOff = "0x" + pumpsOff;

                        _sb.Append("<failure subdeviceIndex= \"" + index.ToString() + "\" id= \"" + id + "\" priority= \"" + priority + "\" trafficLightSetting= \"" +
                                   trafficLigthSetting + "\" hold= \"" + failureHold + "\" function= \"" + function + "\" pumpsOn= \"" + pumpsOn + "\" pumpsOff= \"" + pumpsOff + "\"/>");
                    }
                }
            }

            _sb.Append("</failureconfig>");
        }

        protected override void OnDeSerialize(XmlDocument doc)
        {
            // Failures
            XmlNodeList failures = doc.SelectNodes("/InstanceData/failureconfig/failure");
            // Only entries that already exist in FailuresManager are updated. Failure nodes with
            // an unknown id or subdevice index are ignored, and no new entries are created.
            if (failures.Count > 0)
            {
                foreach (XmlNode failureNode in failures)
                {
                    // Errors are caught per node and reported as a file format error, so one bad
                    // failure node does not stop the rest from loading.
                    try
                    {
                        string failureId = failureNode.Attributes["id"].Value;
                        // A missing subdeviceIndex counts as 0. A non-numeric value throws and is
                        // reported by the catch below.
                        int subdeviceIndex = GetSubdeviceIndex(failureNode);
                        FailureConfigEntry newFce = LoadFailure(failureNode);
                        FailureConfigEntry oldFce = FailuresManager.GetFailureConfigEntry(subdeviceIndex, failureId);
                        // LoadFailure returns null after logging a parse error. In that case the
                        // existing entry keeps all of its values.
                        if(oldFce != null && newFce != null)
                        {
                            oldFce.TrafficLight = newFce.TrafficLight;
                            oldFce.Priority = newFce.Priority;
                            oldFce.FailureHold = newFce.FailureHold;
                            oldFce.Function = newFce.Function;
                            // All seven fields are copied. A field whose attribute was absent or
                            // empty keeps the default of a fresh FailureConfigEntry, so that
                            // default overwrites the stored value.
                            oldFce.PumpsOn = newFce.PumpsOn;
                            oldFce.PumpsOff = newFce.PumpsOff;
                            oldFce.ShutDown = newFce.ShutDown;
                        }
                    }
                    catch (Exception ex)
                    {
                        Ixmetia.DTMKit.ErrorHandling.Handler.Error(ErrorNumber.FileFormatNotFit, "'" + ex.Message + "' at node '" + failureNode.Name + "': " + failureNode.InnerXml);
                    }
                }
            }
        }

        private int GetSubdeviceIndex(XmlNode failureNode)
        {
            XmlAttribute subdeviceIndexAttribute = failureNode.Attributes["subdeviceIndex"];
            if (subdeviceIndexAttribute == null)
            {
                return 0;
            }
            return Convert.ToInt32(subdeviceIndexAttribute.Value);
        }

        /// <summary>
        /// Parses one failure element into a new entry. Any parse error is logged and null is
        /// returned, so callers must check for null.
        /// </summary>
        public FailureConfigEntry LoadFailure(XmlNode failureNode)
        {
            try
            {
                string id = Util.Attr(failureNode, "id");
                if (id == null || id.Length == 0)
                {
                    // Without an id the node cannot be matched to an entry. Throwing here sends it
                    // to the catch below, which logs it and returns null.
                    throw new Exception(string.Format("Error on parsing failure from node failure config! Attribut id is not set!" + Environment.NewLine + "{0}", failureNode.OuterXml));
                }

                var failureFce = new FailureConfigEntry();
                failureFce.Id = id;

                string priority = Util.Attr(failureNode, "priority");
                string trafficLight = Util.Attr(failureNode, "trafficLightSetting");
                string hold = Util.Attr(failureNode, "hold");
                string function = Util.Attr(failureNode, "function");
                string pumpsOn = Util.Attr(failureNode, "pumpsOn");
                string pumpsOff = Util.Attr(failureNode, "pumpsOff");
                string shutDown = Util.Attr(failureNode, "shutDown");

                // Priority must parse as a 16-bit integer. Hold must be "true" or "false" in any
                // case.
                failureFce.Priority = Convert.ToInt16(priority);
                // The traffic light name is parsed case-sensitively, whereas function is parsed
                // ignoring case, which matches the lower-cased text that OnSerialize writes.
                failureFce.TrafficLight = (TrafficLightSettingsEnum)Enum.Parse(typeof(TrafficLightSettingsEnum), trafficLight);
                failureFce.FailureHold = Boolean.Parse(hold);
                failureFce.Function = (FailureFunctionEnum)Enum.Parse(typeof(FailureFunctionEnum), function, true);
                // Pump masks and shutDown are optional, so old-format nodes without pumpsOn or
                // pumpsOff still load. Base-16 parsing accepts an optional 0x prefix.
                if (pumpsOn.Length > 0)
                {
                    failureFce.PumpsOn = Convert.ToUInt16(pumpsOn, 16);
                }
                if (pumpsOff.Length > 0)
                {
                    failureFce.PumpsOff = Convert.ToUInt16(pumpsOff, 16);
                }
                if (shutDown.Length > 0)
                {
                    failureFce.ShutDown = Convert.ToByte(shutDown, 16);
                }

                return failureFce;
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Looks up the device container by id, then that container's subdevice of the given type,
        /// then the parameter at its NSubDev and slotAddress. It returns null if any step finds
        /// nothing.
        /// </summary>
        public Parameter GetParameterByDeviceContainerAndDeviceType(int deviceContainerId, DeviceTypesId deviceType, uint slotAddress)
        {
            Parameter deviceParameter = null;

            var deviceContainer = DRASATORKernel.GetDeviceContainerById(deviceContainerId);
            if (deviceContainer != null)
            {
                var subDevice = deviceContainer.GetSubDeviceByDeviceType(deviceType);
                if (subDevice != null)
                {
                    deviceParameter = GetParameter((uint) subDevice.NSubDev, slotAddress);
                }
            }

            return deviceParameter;
        }

        protected override string GetPrintHtml(string project, string pumpName, string customerName, string customerPhone, string languageKey,
            bool showMinMaxRangeOfParameter)
        {
            throw new NotSupportedException();
        }

        private string GetCustomXslStyle()
        {
            return Documentation.File2String(GetXslPrintFile());
        }

        protected override string GetPrintHtml()
        {
            return GetPrintHtml("", "", "", "", Localization.CurrentCulture.Name, true);
        }

        protected override string GetPrintHtml(ParameterAddressing[] paramAddresses,
            string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter)
        {
            throw new NotSupportedException();
        }

        private void BrandParameterAddressingPrintParameter(ParameterAddressing[] paramAddresses)
        {
            foreach (ParameterAddressing address in paramAddresses)
            {
                Parameter p = GetParameter((uint)address.DeviceIndex, (uint)address.InternalId);
                if (p != null)
                {
                    p.IsForParameterAddressingPrint = true;
                }
            }
        }

        /// <summary>
        /// Parameters that have function input parameters are skipped here and get no upload or
        /// download request.
        /// </summary>
        protected override void ParameterIORequestHandler(Parameter p, ParameterDataSet ds, bool upload)
        {
            // no input parameters?
            if (!p.HasFunctionInputParameters)
            {
                base.ParameterIORequestHandler(p, ds, upload);
            }
        }

        /// <summary>
        /// True only when the DTM device id of this BO's type equals 131074.
        /// </summary>
        protected bool IsPumpDriveInsourcing()
        {
            return DTMBO.DeviceID(BO.GetType()) == 131074;
        }

        /// <summary>
        /// Goes from bus id to subdevice index, then to the failure config key, then to the entry.
        /// An unknown bus id gives index -1. The result is an empty string when there is no entry
        /// or no message text.
        /// </summary>
        protected override string GetFailureText(int failureId, int busId)
        {
            string message = "";
            int index = GetDeviceIndexByBusId(busId);
            string failureIdKey = FailuresManager.GetFailureConfigID(index, failureId);
            FailureConfigEntry fce = FailuresManager.GetFailureConfigEntry(index, failureIdKey);
            if (fce != null && fce.MessageText != null)
            {
                message = fce.MessageText.Text.Value;
            }
            return message;
        }

        /// <summary>
        /// Returns the bus id of the subdevice whose NSubDev equals deviceIndex, and otherwise asks
        /// the base class.
        /// </summary>
        protected override int GetBusIdByDeviceIndex(int deviceIndex)
        {
            foreach (var subDevice in DRASATORKernel.DRASATORDeviceType.SubDevices)
            {
                if (subDevice.NSubDev == deviceIndex)
                {
                    return subDevice.Address.BusId;
                }
            }

            return base.GetBusIdByDeviceIndex(deviceIndex);
        }

        /// <summary>
        /// Reverse lookup of GetBusIdByDeviceIndex. It returns the first subdevice with a matching
        /// bus id, or -1 when none matches.
        /// </summary>
        private int GetDeviceIndexByBusId(int busId)
        {
            foreach (var subDevice in DRASATORKernel.DRASATORDeviceType.SubDevices)
            {
                if (subDevice.Address.BusId == busId)
                {
                    return subDevice.NSubDev;
                }
            }

            return -1;
        }

        /// <summary>
        /// Uses device address 0.
        /// </summary>
        public Parameter GetParameter(StandardRegisters register)
        {
            return GetParameter(0, register);
        }

        public Parameter GetParameter(uint deviceAddress, StandardRegisters register)
        {
            // The register is mapped through the device config first, so a configured override
            // takes priority over the register's own numeric value.
            uint internalId = GetMappedInternalId(register);
            return GetParameter(deviceAddress, internalId);
        }

        public ParameterDataType GetDataTypeOfDeviceConfig(StandardRegisters register)
        {
            return mDeviceConfigLoader.GetDataType(register);
        }

        /// <summary>
        /// True only when the device config defines an internal id for this register. Otherwise
        /// GetMappedInternalId falls back to the register's enum value.
        /// </summary>
        public bool IsInternalIdConfiguredInDeviceConfig(StandardRegisters register)
        {
            return mDeviceConfigLoader.GetInternalId(register) != null;
        }

        public uint GetMappedInternalId(StandardRegisters register)
        {
            var internalIdFromConfig = mDeviceConfigLoader.GetInternalId(register);
            // For example, a register with enum value 100 and no configured entry maps to internal
            // id 100, while a configured entry of 250 maps it to 250.
            return internalIdFromConfig ?? (uint) register;
        }
    }
}
