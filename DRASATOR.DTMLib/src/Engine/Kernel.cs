using Jigfdt.Fdt100;
using DRASATOR.DTMLib.Login;
using DRASATOR.DTMLib.Proxies;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.DiagnosticScan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Text;
using System.Windows.Threading;
using System.Xml;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.DTMExtension;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.StandardDTM;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.ProtocolContract;
using Ixmetia.IDTMKitRemote.Exceptions;

namespace DRASATOR.DTMLib.Engine
{
    /// <summary>
    /// Extension methods for the <see cref="Kernel"/> class.
    /// </summary>
    public static class KernelExtensions
    {
        /// <summary>
        /// Requests QuaneVel to close the open menu (if there is one).
        /// </summary>
        public static void CloseQuaneVelMenus(this Ixmetia.DTMKit.Engine.Kernel kernel)
        {
            // The cast is needed because the extension targets the base kernel type; any other
            // kernel is silently ignored.
            Kernel drasatorKernel = kernel as Kernel;
            if (drasatorKernel != null)
            {
                // Only the QuaneVel 5 callback proxy can close menus, so any other callback type
                // makes this a no-op.
                ProxyExtensionPlugInCallbackPW5 pw5Callback = drasatorKernel.ExtensionPlugInCallback as ProxyExtensionPlugInCallbackPW5;
                if (pw5Callback != null)
                {
                    pw5Callback.CloseOpenQuaneVelMenu();
                }
            }
        }
    }

    /// <summary>
    /// DRASATOR implementation of the DTM-Engine.
    /// </summary>
    public abstract class Kernel : Ixmetia.DTMKit.StandardDTM.Kernel, IDtmSubdevices
    {
        #region FIELDS

        /// <summary>
        /// Nested lists matching the hierarchy of the available Hardware
        /// </summary>
        protected List<DeviceContainer> mDeviceContainers = new List<DeviceContainer>();

        /// <summary>
        /// a flag if this dtm has a beta version
        /// </summary>
        protected bool mDtmHasBetaVersion;

        /// <summary>
        /// Holds data of all available sub devices of the current device.
        /// </summary>
        protected DRASATORSubDevice[] mAllSubDevices;

        /// <summary>
        /// Kept only when the business object is a DTMBO, so the event subscriptions can be removed
        /// again on release.
        /// </summary>
        private DTMBO mDeviceBo;

        /// <summary>
        /// Set by every read request and reused by SetDeviceState, so a response always answers the
        /// most recent read request; it stays null until the first request arrives.
        /// </summary>
        private string mDiagnosticReadRequestInvokeID;
        
        /// <summary>
        /// The operating mode which allows the DTM to run in different online states (attended/unattended)
        /// </summary>
        protected OperationMode mOperatingMode;
        /// <summary>
        /// Holds the addresses of the Device
        /// </summary>
        private DeviceAddress[] mAddresses;

        /// <summary>
        /// Hold the current DRASATOR-Device-Type.
        /// </summary>
        protected DRASATORDevice mDRASATORDeviceType;

        /// <summary>
        /// Dongle user rights
        /// </summary>
        protected UserRights mDongleUserRights;

        #endregion

        /// <summary>
        /// Gets the tag of the DTM.
        /// </summary>
        public abstract override string Tag { get; }

        #region CONSTRUCTION

        /// <summary> 
        /// Initializes a new instance of the kernel.
        /// </summary>
        /// <param name="bo">BusinessObject.</param>
        /// <param name="configuration">Host configuration object.</param>
        /// <param name="information">Device type description.</param>
        /// <param name="ksbtype">SoftConfig-Headers</param>
        /// <param name="dtmHasBetaVersion">Whether this DTM is a beta version.</param>
        /// <param name="localization">Localization Manager of the DTM</param>
        protected Kernel(DTMBObase bo, KernelConfiguration configuration, DTMInformation information, DRASATORDevice ksbtype, bool dtmHasBetaVersion, Ixmetia.Common.Localization.ILocalizationManager localization)
            : base(bo, configuration, information, localization)
        {
            // ksbtype must not be null; its addresses and sub-device array are shared by
            // reference, not copied.
            mDRASATORDeviceType = ksbtype;
            mAddresses = ksbtype.Addresses;
            mAllSubDevices = ksbtype.SubDevices;
            // Built before OnInitNew runs, which uses it for the beta check.
            mDongleUserRights = new UserRights(dtmHasBetaVersion);
            mDtmHasBetaVersion = dtmHasBetaVersion;

            this.mDeviceBo = bo as DTMBO;
            if (this.mDeviceBo != null)
            {
                // These handlers must be detached in OnPrepareToRelease, or the business object
                // keeps this kernel alive and keeps calling it.
                this.mDeviceBo.OnItemListRequestEvent += this.OnItemListRequestEventHandler;
                this.mDeviceBo.OnReadRequestEvent += this.OnReadRequestEventHandler;
            }
        }

        #endregion

        #region OVERRIDE METHODS

        #region INITIALIZATION

        /// <summary>
        /// Creates the FDT user information.
        /// </summary>
        /// <returns></returns>
        public override UserInformation CreateFDTUserInformation()
        {
            // Starts with no rights; the real level is set later by SetUserRights when
            // configuration data arrives.
            return new UserInformation(new DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.NONE));
        }

        /// <summary>
        /// Is called when a new instance is initialized.
        /// Refuses the initialization of a beta version if the dongle
        /// does not grant the beta version rights.
        /// </summary>
        /// <param name="_devtyp"></param>
        /// <returns></returns>
        protected override bool OnInitNew(DTMDeviceType _devtyp)
        {
            // Non-beta DTMs always initialize; a beta DTM is refused unless the dongle grants beta
            // rights for this device family.
            if (mDtmHasBetaVersion)
            {
                if (!mDongleUserRights.CheckBetaVersion(mDRASATORDeviceType.DeviceFamily))
                {
                    this.ShowMessageBetaVersionRightsNeeded();
                    // Returning false refuses the initialization after the user has been told why.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a error message, that the current wibu key does not allow
        /// to use this dtm.
        /// </summary>
        protected void ShowMessageBetaVersionRightsNeeded()
        {
            String header = Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_HEADER_DTM_NOT_INITIALIZABLE");
            String error = Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_MESSAGE_DTM_NOT_INITIALIZABLE");
            // Header and message are joined with one space into a single error text.
            BO.Kernel.OnError(string.Format("{0} {1}", header, error));
        }

        /// <summary>
        /// Gets or sets the operating mode property.
        /// </summary>
        public OperationMode OperatingMode
        {
            get { return mOperatingMode; }
            set { mOperatingMode = value; }
        }

        /// <summary>
        /// Deletes the default device configuration.
        /// </summary>
        public void DeleteDefaultDeviceConfiguration()
        {
            // Simulates a unplugging of all subdevices.
            foreach (DRASATORSubDevice subdev in this.mAllSubDevices)
            {
                // Sub-devices are only disabled, not removed, so the array keeps its size and
                // indices for a later configuration.
                subdev.IsEnabled = false;
            }
            this.mDeviceContainers.Clear();
        }

        /// <summary>
        /// Sets the default device configuration.
        /// </summary>
        protected virtual void SetDefaultDeviceConfiguration()
        {
            // Will be overriden in derived dtms
        }

        /// <summary>
        /// All available sub devices of the current device.
        /// </summary>
        public DRASATORSubDevice[] AllSubDevices
        {
            get
            {
                return this.mAllSubDevices;
            }
        }

        public List<DeviceContainer> DeviceContainers
        {
            get
            {
                return this.mDeviceContainers;
            }
        }

        /// <summary>
        /// plug-in extensions Callback (for this DTM instance) from QuaneVel
        /// </summary>
        public IExtensionPlugInCallback ExtensionPlugInCallback { get; set; }

        /// <summary>
        /// plug-in extensions GetCallback (for this DTM class)
        /// </summary>
        public IGetExtensionPlugInCallback GetExtensionPlugInCallback { get; set; }

        #endregion

        #region GATEWAY DTM - DEVICE DTM CO-ORDINATION

        /// <summary>
        /// Environment call-back method.
        /// </summary>
        /// <returns></returns>
        protected override bool OnEnvironment()
        {
            return true;
        }
        /// <summary>
        /// Is called when configuration data is passed; sets the user rights.
        /// </summary>
        /// <param name="xmldoc">contains the configuration data as XML document</param>
        /// <returns></returns>
        protected override bool OnConfig(string xmldoc)
        {
            // Rights are recalculated on every configuration call; the XML content itself is not
            // evaluated.
            this.SetUserRights(this.mDRASATORDeviceType.DeviceFamily);
            
            return true;
        }
        /// <summary>
        /// Retrieves a record that specifies the maximum access rights
        /// a user has on this dtm instance.
        /// </summary>
        /// <returns>
        /// An enum that specifies the maximum access rights a user has on this dtm instance. 
        /// </returns>
        protected override Ixmetia.IDTMKitRemote.AccessRights OnGetCurrentDongleUserRights()
        {
            // A fresh UserRights is built so the dongle is queried again instead of using the
            // cached instance.
            UserRights rights = new UserRights(this.mDtmHasBetaVersion);
            return rights.GetDrasatorAccessLevel(mDRASATORDeviceType.DeviceFamily);
        }

        /// <summary>
        /// Ddetects the device family
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        protected DeviceFamily GetDeviceFamily(int channelIndex)
        {
            // The mapping is crossed: the pump control channel gives LevelControl and the high
            // level channel gives PumpDrive; every other index gives NoFamily.
            if (channelIndex == DRASATOR.DTMLib.Config.PUMP_CONTROL_CHANNEL_INDEX)
            {
                return DeviceFamily.LevelControl;
            }
            if (channelIndex == DRASATOR.DTMLib.Config.HIGHLEVEL_CHANNEL_INDEX)
            {
                return DeviceFamily.PumpDrive;
            }
            return DeviceFamily.NoFamily;
        }

        protected void SetUserRights(DeviceFamily deviceFamily)
        {
            // Rights must be replaced before OnUserRightsChanged runs, since that call reads the
            // new access level.
            UserInformation.Rights = new DRASATORAccessRights(DongleUserRights.GetDrasatorAccessLevel(deviceFamily));
            // Notifies the base kernel of the new access level.
            this.OnUserRightsChanged(this.UserInformation.Rights.GetAccessLevel());
        }

        /// <summary>
        /// call-back method.
        /// </summary>
        /// <returns></returns>
        protected override bool OnSetCommunicationAfterStateOnline()
        {
            // The function list is only refreshed for devices with a known family.
            if (this.DRASATORDeviceType.DeviceFamily != DeviceFamily.NoFamily)
            {
                Configuration.Functions.Changed();
            }
            return base.OnSetCommunicationAfterStateOnline();
        }

        #endregion

        protected override bool OnPrepareToRelease()
        {
            if (mDeviceBo != null)
            {
                // Undoes the subscriptions made in the constructor.
                mDeviceBo.OnItemListRequestEvent -= this.OnItemListRequestEventHandler;
                mDeviceBo.OnReadRequestEvent -= this.OnReadRequestEventHandler;
            }

            return base.OnPrepareToRelease();
        }

        #region Diagnostic

        /// <summary>
        /// Announces a single diagnostic item, id 1, holding the device state as a byte with the
        /// listed enumeration values.
        /// </summary>
        private void OnItemListRequestEventHandler(object sender, ItemListRequestEventArgs e)
        {
            string response = null;
            
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\"?>");
            sb.Append("<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">");
            sb.Append("<DtmItemInfoList>");
            sb.Append("<DtmItemInfo fdt:id=\"1\" fdt:name=\"DeviceState\" fdt:dataType=\"byte\" itemType=\"standard\">");
            sb.Append("<fdt:SemanticInformation semanticId=\"DeviceState\" applicationDomain=\"QuaneVel\"/>");
            sb.Append("<ItemKind itemKind=\"diagnostic\"/>");
            sb.Append("<ValueDescription>");
            sb.Append("<PossibleEnumerations>");
            sb.Append("<fdt:EnumeratorEntries>");
             sb.Append("<fdt:EnumeratorEntry index=\"0\" name=\"DIAGNOSIS_ACTIVE\" />");
            sb.Append("<fdt:EnumeratorEntry index=\"1\" name=\"MAINTENANCE_REQUIRED\" />");
            sb.Append("<fdt:EnumeratorEntry index=\"3\" name=\"FAILURE\" />");
            sb.Append("<fdt:EnumeratorEntry index=\"4\" name=\"OUT_OF_SPECIFICATION\" />");
            sb.Append("<fdt:EnumeratorEntry index=\"7\" name=\"CHECK_FUNCTION\" />");
            sb.Append("<fdt:EnumeratorEntry index=\"254\" name=\"DIAGNOSIS_PASSIVE\" />");
            sb.Append("<fdt:EnumeratorEntry index=\"255\" name=\"NOT_SUPPORTED\" />");
            sb.Append("</fdt:EnumeratorEntries>");
            sb.Append("</PossibleEnumerations>");
            sb.Append("</ValueDescription>");
            sb.Append("</DtmItemInfo>");
            sb.Append("</DtmItemInfoList>");
            sb.Append("</FDT>");
            response = sb.ToString();

            // Answered at once with the same invoke id as the request.
            this.OnItemListResponse(e.InvokeId, response);
        }

        private void OnReadRequestEventHandler(object sender, ReadRequestEventArgs e)
        {
            // No answer is sent here; the read response is sent later by SetDeviceState using this
            // id.
            this.mDiagnosticReadRequestInvokeID = e.InvokeId;
        }

        private int NumberOfActiveFailures { get; set; }

        private int NumberOfActiveFailuresResponses { get; set; }

        private int NumberOfActiveFailuresRequests { get; set; }

        /// <summary>
        /// Creates one GetFailures command for each enabled sub-device, keyed by its bus id;
        /// disabled sub-devices are skipped, so no sub-device enabled gives an empty list.
        /// </summary>
        private List<Command> CreateReadFailuresCommandsForAllSubdevices()
        {
            List<Command> readFailureCommands = new List<Command>();
            List<DRASATORSubDevice> drasaTorSubDevices = new List<DRASATORSubDevice>(this.AllSubDevices);
            drasaTorSubDevices.ForEach(
                subDevice =>
                {
                    if (subDevice.IsEnabled)
                    {
                        int busId = subDevice.Address.BusId;
                        GetFailures command = ((IHighLevelCommandFactory)this.BO).CreateHighLevelCommand<GetFailures>(busId, IORequest.FromDevice);
                        readFailureCommands.Add(command);
                    }
                });

            return readFailureCommands;
        }

        /// <summary>
        /// Failures are summed across responses; the state is only reported once the number of
        /// responses equals the number of requests.
        /// </summary>
        private void GetFailuresCommandFinishedEventhandler(Command resultCommand)
        {
            this.NumberOfActiveFailuresResponses++;
            // A direct cast throws for another command type, so the null branch is reached only
            // for a null result.
            GetFailures failuresCommand = (GetFailures)resultCommand;
            DeviceStateEnum? deviceState = null;
            if (failuresCommand == null)
            {
                // A missing result is reported as NotSupported straight away, without waiting for
                // the other responses.
                deviceState = DeviceStateEnum.NotSupported;
            }
            else
            {
                // Example: 3 requests whose responses carry 0, 2 and 1 failures give a total of 3
                // and report Failure on the third response.
                this.NumberOfActiveFailures = this.NumberOfActiveFailures + failuresCommand.ActiveFailures.Count;

                // These counters are never reset here, so they must be cleared before a new round
                // of requests, or the counts carry over.
                if (this.NumberOfActiveFailuresResponses == this.NumberOfActiveFailuresRequests)
                {

                    if (this.NumberOfActiveFailures > 0)
                    {
                        deviceState = DeviceStateEnum.Failure;
                    }
                    else
                    {
                        deviceState = DeviceStateEnum.DiagnosisActive;
                    }
                }
            }
            if (deviceState != null)
            {
                this.SetDeviceState((int)deviceState);
            }
        }

        /// <summary>
        /// Sends the state as a read response for the last stored invoke id; the timestamp is local
        /// time with its offset.
        /// </summary>
        protected void SetDeviceState(int state)
        {
            string response = null;
            DateTime requestResponseDate = DateTime.Now;
            
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\"?>");
            sb.Append("<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">");
            sb.Append("<DtmItemList>");
            sb.Append("<DtmItem fdt:id=\"1\">");
            sb.Append(string.Format("<TimeStamp fdt:time=\"{0}\"/>", XmlConvert.ToString(requestResponseDate, "yyyy-MM-ddTHH:mm:ss.fffffffzzzzzz")));
            sb.Append("<Quality qualityBits=\"good\"/>");
            sb.Append("<fdt:Variant dataType=\"byte\">");
            // The item is declared as a byte, so state should stay in the range 0 to 255.
            sb.Append(string.Format("<fdt:NumberData number=\"{0}\"/>", state.ToString()));
            sb.Append("</fdt:Variant>");
            sb.Append("</DtmItem>");
            sb.Append("</DtmItemList>");
            sb.Append("</FDT>");
            response = sb.ToString();
            this.IDtmSingleDeviceDataAccessEvents.OnReadResponse(this.mDiagnosticReadRequestInvokeID, response);
        }

        private void OnItemListResponse(string invokeId, string response)
        {
            this.IDtmSingleDeviceDataAccessEvents.OnItemListResponse(invokeId, response);
        }

        private IDtmSingleDeviceDataAccessEvents IDtmSingleDeviceDataAccessEvents
        {
            get
            {
                // Null when the container does not implement the data access events, so the item
                // list and read responses then throw.
                return this.IFdtContainer as IDtmSingleDeviceDataAccessEvents;
            }
        }

        #endregion

        /// <summary>
        /// Gets the validation identification info (extended device type info).
        /// </summary>
        /// <param name="protocolID">The protocol ID.</param>
        /// <returns></returns>
        public virtual string GetDeviceIdentificationInfo(string protocolID)
        {
            // Defaults to <empty>
            return string.Empty;
        }

        /// <summary>
        /// The live list for this DTM instance
        /// </summary>
        public virtual DeviceAddress[] Addresses
        {
            get { return this.mAddresses; }
            set
            {
                mAddresses = value;
                // Raises a change of the "tag" parameter, because the displayed address is built
                // from these addresses.
                Configuration.Parameters.OnParametersChanged("tag");
            }
        }

        /// <summary>
        /// Device address for graphical display.
        /// Derived classes can override this implementation.
        /// </summary>
        public override string Address
        {
            get { return this.GetDeviceAddress(); }
        }

        /// <summary>
        /// global Device parameters 
        /// </summary>
        public Parameters DRASATORParameters
        {
            get { return this.Configuration.Parameters as Parameters; }
        }

        /// <summary>
        /// creates a drasator topology manager.
        /// </summary>
        /// <param name="bo">
        /// The business object.
        /// </param>
        /// <returns>
        /// A topology manager. 
        /// </returns>
        protected override Ixmetia.DTMKit.Engine.TopologyManager OnCreateTopologyManager(DTMBObase bo)
        {
            return new TopologyManager(bo);
        }

        public DRASATORDevice DRASATORDeviceType
        {
            get
            {
                return this.mDRASATORDeviceType;
            }
        }

        public UserRights DongleUserRights
        {
            get
            {
                return this.mDongleUserRights;
            }
        }

        /// <summary>
        /// When several containers share the id, the last one wins; null if none matches.
        /// </summary>
        public DeviceContainer GetDeviceContainerById(int deviceContainerId)
        {
            DeviceContainer deviceContainer = null;
            foreach (DeviceContainer c in this.mDeviceContainers)
            {
                if (c.Id == deviceContainerId)
                {
                    deviceContainer = c; 
                }
            }
            return deviceContainer;
        }

        public static HMIType GetHMIType(DeviceTypesId devType)
        {
            switch (devType)
            {
                case DeviceTypesId.PumpDriveHMI: return HMIType.Basic;
                case DeviceTypesId.PumpDriveAdvancedHMI: return HMIType.Advanced;
                case DeviceTypesId.PumpDriveDPM: return HMIType.Dpm;
                default: return HMIType.None;
            }
        }

        public static FieldbusModuleType GetFieldbusType(DeviceTypesId deviceTypesId)
        {
            switch (deviceTypesId)
            {
                case DeviceTypesId.PumpDriveLON:
                    {
                        return FieldbusModuleType.LON;
                    }
                case DeviceTypesId.PumpDrivePROFI:
                    {
                        return FieldbusModuleType.Profibus;
                    }
                default:
                    {
                        // Unknown types map to the undefined value -1 instead of throwing, so
                        // callers must check for it.
                        return (FieldbusModuleType)(-1);
                    }
            }
        }

        /// <summary>
        /// Gets the displayed name of the device family.
        /// </summary>
        public override string DeviceFamilyDisplayedName
        {
            get
            {
                return this.DRASATORDeviceType.DeviceFamilyDisplayedName;
            }
        }

        /// <summary>
        /// Gets the displayed name of the product derivate.
        /// </summary>
        public override string DeviceProductDisplayedName
        {
            get
            {
                 return this.DRASATORDeviceType.DeviceProductDisplayedName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the internal ID of an I/O-Module
        /// should be displayed in the gui controls of the hardware dtm.
        /// </summary>
        public virtual bool ShowInternalIdInGui
        {
            get
            {
                // Only factory or developer level on the LevelControl family shows internal ids,
                // whatever the device family.
                if (this.DongleUserRights.FactoryLevel(DeviceFamily.LevelControl) ||
                    this.DongleUserRights.DeveloperLevel(DeviceFamily.LevelControl))
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// Returns null when no sub-device is enabled.
        /// </summary>
        public DRASATORSubDevice GetTheFirstEnabledSubDevice()
        {
            DRASATORSubDevice enabledSubDevice = null;
            foreach (DRASATORSubDevice subDevice in AllSubDevices)
            {
                if (subDevice.IsEnabled)
                {
                    enabledSubDevice = subDevice;
                    break;
                }
            }
            return enabledSubDevice;
        }

        #region IDtmSubdevices Members

        IDtmSubdevice[] IDtmSubdevices.DtmSubdevices
        {
            get
            {
                // Collect all sub devices from all device containers.
                ArrayList list = new ArrayList();
                // Only sub-devices placed in containers are reported, not all entries of
                // AllSubDevices.
                foreach (DeviceContainer container in DeviceContainers)
                {
                    foreach (DRASATORSubDevice subdevice in container.ContainedSubDevices)
                    {
                        list.Add(subdevice);
                    }
                }

                // The ArrayList typed cast produces an IDtmSubdevice array; empty when there are
                // no containers.
                return list.ToArray(typeof(IDtmSubdevice)) as IDtmSubdevice[];
            }
        }

        int IDtmSubdevices.GetSubdeviceIndex(int busId)
        {
            IDtmSubdevice subdevice = GetSubdeviceByBusId(busId);
            // Throws SubdeviceNotFoundException when no enabled sub-device has this bus id.
            return subdevice.DeviceIndex;
        }

        IDtmSubdevice IDtmSubdevices.GetSubdeviceInfoByDeviceIndex(int enabledDeviceIndex)
        {
            // Unlike the bus id lookup, this also matches disabled sub-devices; the first match
            // wins.
            var result = new List<DRASATORSubDevice>(this.AllSubDevices).Find(dev => ((IDtmSubdevice)dev).DeviceIndex == enabledDeviceIndex);
            if (result == null)
            {
                throw new SubdeviceNotFoundException(string.Format("Subdevice to passed DeviceIndex: {0} not found!", enabledDeviceIndex));
            }

            return result;                
        }

        IDtmSubdevice IDtmSubdevices.GetSubdeviceInfoByBusId(int busId)
        {
            return GetSubdeviceByBusId(busId);
        }

        private IDtmSubdevice GetSubdeviceByBusId(int busId)
        {
            // Only enabled sub-devices match; the first match wins.
            var result = new List<DRASATORSubDevice>(this.AllSubDevices).Find(dev => dev.IsEnabled && ((IDtmSubdevice)dev).BusId == busId);
            if (result == null)
            {
                throw new SubdeviceNotFoundException(string.Format("Subdevice to passed BusId: {0} not found!", busId));
            }

            return result;
        }

        public DRASATORSubDevice GetSubDeviceOfFirstMatchingDeviceType(ModuleType? moduleType, HMIType? hmiType = null, FieldbusModuleType? fieldbusModuleType = null)
        {
            // A null module type always gives null.
            if (moduleType != null)
            {
                foreach (DRASATORSubDevice subDevice in AllSubDevices)
                {
                    if (subDevice.IsEnabled && subDevice.ModuleType == moduleType)
                    {
                        // Drives match on module type alone; HMI and fieldbus modules also need
                        // the matching subtype, and a null subtype never matches.
                        if (subDevice.ModuleType == ModuleType.Drive)
                        {
                            return subDevice;
                        }

                        if (subDevice.ModuleType == ModuleType.HMI && hmiType != null && hmiType == subDevice.HmiType)
                        {
                            return subDevice;
                        }

                        if (subDevice.ModuleType == ModuleType.Fieldbus && fieldbusModuleType != null && fieldbusModuleType == subDevice.FieldbusModuleType)
                        {
                            return subDevice;
                        }
                    }
                }
            }
            return null;
        }

        public DRASATORSubDevice[] GetAllSubDeviceForModuleType(ModuleType moduleType)
        {
            // Returns an empty array when nothing matches, never null.
            return new List<DRASATORSubDevice>(this.AllSubDevices).FindAll(subDevice => subDevice.IsEnabled && subDevice.ModuleType == moduleType).ToArray();
        }

        public DeviceContainer GetDeviceContainerBySubdeviceIndex(int subdeviceIndex)
        {
            // Matches on NSubDev, not on DeviceIndex; null when no container holds the index.
            return this.DeviceContainers.FirstOrDefault(deviceContainer => deviceContainer.ContainedSubDevices.FirstOrDefault(subdevice => subdevice.NSubDev == subdeviceIndex) != null);
        }

        #endregion

        /// <summary>
        /// Builds the address of the device for graphical display
        /// from the ids of all device addresses, separated by colons.
        /// </summary>
        /// <returns>The device address.</returns>
        protected string GetDeviceAddress()
        {
            // HMIs of a pump drive are shown by their CAN id, all others by their user id;
            // example: ids 5 and 12 give "5:12".
            IEnumerable<int> ids = this.mAddresses.Select(addr => addr.IsHmiOfPumpDrive ? addr.CanId : addr.UserId);
            return string.Join(":", ids);
        }
    }

    /// <summary>
    /// Provides drasator persistence methods that can be overriden.
    /// </summary>
    public abstract class Persistence : Ixmetia.DTMKit.Engine.Persistence
    {
        /// <summary>
        /// Initializes a new instance of the DRASATOR Persistence.
        /// </summary>
        /// <param name="bo">
        /// The business object.
        /// </param>
        public Persistence(DTMBObase bo)
            : base(bo)
        {            
        }       

        /// <summary>
        /// Writes the /drasator record: device family data, the device containers with their
        /// sub-devices, and the binaries of the device views.
        /// </summary>
        protected override bool OnSave(System.Runtime.InteropServices.UCOMIStream pb)
        {
            Kernel kernel = (Kernel)BO.Kernel;
            StringBuilder sb = new StringBuilder("<drasator>");
            OnSaveDeviceFamilySpecificInformation(sb);
            sb.Append("<deviceContainers>");
            foreach (DeviceContainer container in kernel.DeviceContainers)
            {
                sb.Append("<deviceContainer><subDevices>");
                foreach (DRASATORSubDevice subDevice in container.ContainedSubDevices)
                {
                    sb.Append("<subDevice subDeviceIndex=\"" + subDevice.NSubDev + "\">");
                    OnSaveSubDeviceSpecificInformation(sb, subDevice);
                    sb.Append("</subDevice>");
                }
                sb.Append("</subDevices></deviceContainer>");
            }
            sb.Append("</deviceContainers>");
            if (kernel.Configuration.Parameters is DRASATOR.DTMLib.Parameters parameters)
            {
                foreach (DRASATORSubDevice subDevice in kernel.AllSubDevices)
                {
                    if (subDevice.IsEnabled && parameters.DRASATORManager.Views[subDevice.NSubDev] is DeviceView view && view.Binary != null)
                    {
                        sb.Append("<Binary subDeviceIndex=\"" + subDevice.NSubDev + "\" version=\"" + view.DeviceFirmwareVersion + "\">");
                        sb.Append("<parameter>" + Ixmetia.DTMKit.XML.Util.ToString(view.Binary.ParameterFile) + "</parameter>");
                        sb.Append("<help>" + Ixmetia.DTMKit.XML.Util.ToString(view.Binary.HelpFile) + "</help>");
                        sb.Append("<unit>" + Ixmetia.DTMKit.XML.Util.ToString(view.Binary.UnitFile) + "</unit></Binary>");
                    }
                }
            }
            sb.Append("</drasator>");
            return Save(pb, sb.ToString());
        }

        /// <summary>
        /// Reads the /drasator record written by OnSave. Stored containers replace the default
        /// device configuration.
        /// </summary>
        protected override bool OnLoad(System.Runtime.InteropServices.UCOMIStream pb)
        {
            string xml = "";
            Load(pb, ref xml);
            if (xml.Length == 0)
                return true;
            Kernel kernel = (Kernel)BO.Kernel;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNodeList containerNodes = doc.SelectNodes("/drasator/deviceContainers/deviceContainer");
            if (containerNodes.Count > 0)
            {
                kernel.DeleteDefaultDeviceConfiguration();
                foreach (XmlNode containerNode in containerNodes)
                {
                    DeviceContainer container = CreateDeviceContainer(kernel);
                    foreach (XmlNode subDeviceNode in containerNode.SelectNodes("subDevices/subDevice"))
                    {
                        DRASATORSubDevice subDevice = kernel.DRASATORDeviceType.GetDRASATORSubDevice(Ixmetia.DTMKit.XML.Util.AttrToInt(subDeviceNode, "subDeviceIndex"));
                        subDevice.IsEnabled = true;
                        container.AddSubDevice(subDevice);
                        LoadSubDeviceSpecificToDeviceFamily(kernel, subDeviceNode, subDevice);
                    }
                    kernel.DeviceContainers.Add(container);
                }
            }
            OnLoadDeviceFamilySpecificInformation(doc);
            LoadReelDeviceDescription(doc);
            return true;
        }

        /// <summary>The bytes stored as hex text in the child element name of a Binary node; null if empty.</summary>
        protected byte[] GetBinary(XmlNode binaryNode, string name)
        {
            XmlNode node = binaryNode.SelectSingleNode(name);
            return node == null || node.InnerText.Length == 0 ? null : Ixmetia.DTMKit.XML.Util.FromString(node.InnerText);
        }

        protected virtual DeviceContainer CreateDeviceContainer(Kernel kernel) => new DeviceContainer(kernel);
        protected virtual void LoadSubDeviceSpecificToDeviceFamily(Kernel kernel, XmlNode subDeviceNode, DRASATORSubDevice subDevice) { }
        protected virtual void LoadReelDeviceDescription(XmlDocument document) { }
        protected virtual void OnLoadDeviceFamilySpecificInformation(XmlDocument doc) { }
        protected virtual void OnSaveDeviceFamilySpecificInformation(StringBuilder sb) { }
        protected virtual void OnSaveSubDeviceSpecificInformation(StringBuilder sb, DRASATORSubDevice subDevice) { }
    }
}
