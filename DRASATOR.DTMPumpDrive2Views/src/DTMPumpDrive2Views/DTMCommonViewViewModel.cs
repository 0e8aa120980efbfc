/*
 * Gives views text and WinForms access to device parameters held by a parameter manager and a
 * global data set. Descriptors are found by menu number, node id or internal id and rendered
 * through a %Placeholder% template. Device instances are listed and selected, the root menu list
 * is read from the device through a high-level command, data objects are registered for cyclic
 * upload, and parameter controls are created together with matching view models. Most methods work
 * on the selected device instance, which is either chosen lazily as the first instance or set by
 * SelectDeviceInstance. GetInfo also rewrites DeviceSerialNumber and SampleParameterValue, so
 * calls share that state. The expected order is: construct with a parameter manager, call Init
 * with the data set and BO, then set DtmGuiManager and OnlineManager before uploading, reading the
 * root menu, building controls or writing edits back under ParametersetMutex.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.FDT;
using Ixmetia.GUILib.Command;
using Ixmetia.IDTMKitRemote;
using Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl;
using Ixmetia.ProtocolContract;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.GUILib.Parameter;
using System.Windows.Forms;
using System.Resources;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;

namespace DRASATOR.DTMPumpDrive2Views
{
    public class DTMCommonViewViewModel
    {
        /// <summary>
        /// An empty string means the serial has not been read yet. The DeviceSerialNumber getter
        /// fills it lazily from the selected instance, and every GetInfo call that gets far enough
        /// overwrites it with the serial of the instance it used.
        /// </summary>
        string mDeviceSerialNumber = "";
        /// <summary>
        /// Uses the same empty-string rule as the serial: the DeviceName getter fills it on first
        /// read, and SelectDeviceInstance refreshes it directly when it switches instance.
        /// </summary>
        string mDeviceName = "";
        /// <summary>
        /// Built once by getDeviceDescriptions and returned unchanged afterwards, so instances
        /// added to or removed from the parameter manager later are not reflected.
        /// </summary>
        protected DeviceDescription[] DeviceDescriptions;
        /// <summary>
        /// Assigned only in RegisterDOList, from the result of TryStartCyclicUpload after a
        /// successful registration.
        /// </summary>
        bool bRunning = false;
        /// <summary>
        /// Update period in milliseconds that RegisterDOList and StopUpload give to the cyclic
        /// updater; the default 1500 is an interval of 1.5 seconds.
        /// </summary>
        public int mUpdateIntervallInMSEC = 1500;
        /// <summary>
        /// Filled by ReadRootMenuParametersFinishedCallback from the root menu entries, in entry
        /// order. GetInfo joins their internal ids when it formats a list node descriptor.
        /// </summary>
        public List<ParameterDescriptor> RootMenuParameters = new List<ParameterDescriptor>();
        bool mRootMenuParametersAvailable = false;
        /// <summary>
        /// Cache of synthetic descriptors that GetUINTParameter creates for data objects without a
        /// descriptor. It is searched by data object internal id, so each data object gets at most
        /// one.
        /// </summary>
        List<ParameterDescriptor> ListOfDummyParameterDescriptors = new List<ParameterDescriptor>();

        /// <summary>
        /// Next internal id for a synthetic descriptor. It starts at 9999 and goes up by one per
        /// creation, so the first descriptor gets 9999 and the second 10000.
        /// </summary>
        internal int DummyID = 9999;

        /// <summary>
        /// LogInfo writes a message when its numeric type is at least this level. When LogActive is
        /// true, every message is written whatever its type.
        /// </summary>
        public LogLevelType LogLevel;
        public bool LogActive;

        /// <summary>
        /// Maps each control built by CreateControl to its view model. GetViewModel, UpdateControl
        /// and DeleteControl work only through this map.
        /// </summary>
        Dictionary<Control, ParameterViewModel> ListOfDTMControls = new Dictionary<Control, ParameterViewModel>();

        Ixmetia.DTMKit.Controls.Parameter.ParameterControlFactory parameterControlFactory = new Ixmetia.DTMKit.Controls.Parameter.ParameterControlFactory();

        private readonly IParameterManager mParameterManager;

        private readonly CommandInfo mCommandInfo;

        private IHighLevelCommandFactory mHighLevelCommandFactory;

        private IGlobalParameterDataSet mGlobalParameterDataSet;

        private IDtmGuiManagerNew mDtmGuiManager;

        private IOnlineManager mOnlineManager;

        private DeviceInstance mdeviceInstance;

        /// <summary>
        /// Serializes write-back of modified parameters. OnAcceptChangedParameter_Received takes it
        /// with a one-second timeout, and callers can take it through AccessParametersetMutex. A
        /// Mutex has to be released by the thread that acquired it.
        /// </summary>
        public Mutex ParametersetMutex = new Mutex();

        /// <summary>
        /// Each view model that CreateParameterViewModel builds and initializes is appended here;
        /// this class never removes entries.
        /// </summary>
        public List<ParameterUIItemViewModel> ChildrenVM = new List<ParameterUIItemViewModel>();

        /// <summary>
        /// Each control CreateControl builds is appended here; DeleteControl does not remove
        /// entries from this list.
        /// </summary>
        public List<ParameterControl> ChildrenPC = new List<ParameterControl>();

        /// <summary>
        /// Passed unchanged into every parameter view model constructor in
        /// CreateParameterViewModel.
        /// </summary>
        public bool ShowInternalId = true;


        /// <summary>
        /// The parameter manager serves as the high-level command factory when it implements that
        /// interface. Otherwise the factory stays null until DtmGuiManager is assigned. The
        /// collected text only goes to the log, so commandInfo may be null.
        /// </summary>
        public DTMCommonViewViewModel(IParameterManager parameterManager, CommandInfo commandInfo)
        {
            this.mParameterManager = parameterManager;
            this.mCommandInfo = commandInfo;
            mHighLevelCommandFactory = parameterManager as IHighLevelCommandFactory;
            string strInfo = string.Format("mParameterManager={0}, mCommandInfo={1}, mHighLevelCommandFactory={2}",this.mParameterManager,this.mCommandInfo,mHighLevelCommandFactory);
            if (mCommandInfo != null)
            {
                strInfo +="\r\n\tmCommandInfo.DeviceSerialNumber: " + mCommandInfo.DeviceSerialNumber;
                strInfo +="\r\n\tmCommandInfo.UniqueMenuId: " + mCommandInfo.UniqueMenuId;
            }
            LogInfo(LogInfoType.Info, strInfo);
        }
        /// <summary>
        /// Assigning a manager that has a dispatcher also adopts that dispatcher for GUI
        /// marshalling and replaces the command factory with the manager's Bo. A null manager, or
        /// one without a dispatcher, clears GuiDispatcher but keeps the previous factory.
        /// </summary>
        public IDtmGuiManagerNew DtmGuiManager
        {
            get { return mDtmGuiManager; }
            set
            {
                mDtmGuiManager = value;
                if ((mDtmGuiManager != null) && (mDtmGuiManager.Dispatcher != null))
                {
                    GuiDispatcher = mDtmGuiManager.Dispatcher;
                    mHighLevelCommandFactory = mDtmGuiManager.Bo;
                }
                else
                    GuiDispatcher = null;
            }
        }
        /// <summary>
        /// Executes the root menu command and downloads modified values when online, and is passed
        /// into each view model; it must be set before those calls.
        /// </summary>
        public IOnlineManager OnlineManager
        {
            get { return mOnlineManager; }
            set 
            {
                mOnlineManager = value;
            }
        }
        /// <summary>
        /// Used by ReadRootMenuParametersFinishedCallback to move the callback onto the GUI thread,
        /// and handed to every view model.
        /// </summary>
        public IDispatcher GuiDispatcher { get; set; }

        /// <summary>
        /// Stores the data set from which GetInfo and CreateParameterViewModel read values, units,
        /// dependencies and per-device data sets.
        /// </summary>
        public void Init(IGlobalParameterDataSet globalParameterDataSet)
        {
            mGlobalParameterDataSet = globalParameterDataSet;
        }

        public DTMBObase BO { get; set; }

        /// <summary>
        /// Use this overload when dummy descriptors, controls or view models will be created,
        /// because those paths read BO.Kernel.
        /// </summary>
        public void Init(IGlobalParameterDataSet iGlobalParameterDataSet, DTMBObase bo)
        {
            this.Init(iGlobalParameterDataSet);
            this.BO = bo;

        }



        public ParameterDescriptor SampleParameter { get; private set; }

        /// <summary>
        /// Holds the display text computed by the most recent GetInfo call. GetInfo copies it into
        /// %Value%, so it carries state from one call to the next.
        /// </summary>
        public string SampleParameterValue { get; private set; }

        public DRASATOR.DeviceDescription.Alerts.AlertDescriptor SampleAlert { get; private set; }

        /// <summary>
        /// Returns two CRLF-terminated lines, or an empty string when the constructor received no
        /// command info.
        /// </summary>
        public string GetCommandInfo()
        {
            string strInfo = "";
            if(mCommandInfo!=null)
            {
                strInfo += "DeviceSerialNumber: " + mCommandInfo.DeviceSerialNumber +"\r\n";
                strInfo += "UniqueMenuId: " + mCommandInfo.UniqueMenuId + "\r\n";
            }

            return strInfo;
        }
        /// <summary>
        /// Builds a count line followed by one GetInfo row per descriptor in the default
        /// tab-separated format. Each row reads live values, so this touches every descriptor in
        /// the data set. The result is empty when there is no parameter manager.
        /// </summary>
        public string GetParameterInfo()
        {
            string strInfo = "";
            if (mParameterManager != null)
            {
                strInfo = "ParameterDescriptors.Count: " + mParameterManager.ParameterDescriptors.Count.ToString();
                strInfo+="\r\n";
                for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
                {
                    strInfo+=GetInfo(mParameterManager.ParameterDescriptors[i]);
                    strInfo+="\r\n";
                }
            }
            return strInfo;
        }
        /// <summary>
        /// strFilter is a regular expression that may match anywhere in each MenuNumber. For
        /// example, "^2-1" keeps "2-1-4" and "2-10" but drops "12-1". An empty filter keeps every
        /// descriptor. An invalid pattern throws from the Regex constructor.
        /// </summary>
        public string[] GetParameterInfoSet(string strFilter)
        {
            List<string> strList = new List<string>();
            if (mParameterManager != null)
            {
                Regex rgx = new Regex(strFilter);

                for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
                {
                    if (strFilter == "")
                    {
                        strList.Add(GetInfo(mParameterManager.ParameterDescriptors[i]));
                    }
                    else if(rgx.IsMatch ( mParameterManager.ParameterDescriptors[i].MenuNumber ))
                    {
                        strList.Add(GetInfo(mParameterManager.ParameterDescriptors[i]));
                    }
                }
            }
            return strList.ToArray();
        }
        /// <summary>
        /// Formats the first descriptor whose data object internal id equals InternalDOID and
        /// returns an empty string when none matches. A null devInstance makes the formatting
        /// overload use the selected instance.
        /// </summary>
        public string GetInfo(uint InternalDOID, string strFormat, DeviceInstance devInstance = null)
        {
            ParameterDescriptor parDesc = null;
            string strInfo = "";
            if (mParameterManager != null)
            {
                for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
                {
                    parDesc = mParameterManager.ParameterDescriptors[i];
                    if (parDesc.DataObject.InternalId == InternalDOID)
                    {
                        strInfo = GetInfo(parDesc, strFormat, devInstance);
                        break;
                    }

                }
            }
            return strInfo;
        }

        /// <summary>
        /// Gets the parameter descriptor whose data object has the given internal id.
        /// </summary>

        protected ParameterDescriptor GetParameterDescriptor(uint InternalDOID)
        {
            // Returns null when there is no manager, no descriptor list or no match; when several
            // descriptors match, only the first counts.
            ParameterDescriptor parDesc = null;
            if ((mParameterManager != null) && (mParameterManager.ParameterDescriptors != null))
            {
                for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
                {
                    if (mParameterManager.ParameterDescriptors[i].DataObject.InternalId == InternalDOID)
                    {
                        parDesc = mParameterManager.ParameterDescriptors[i];
                        break;
                    }
                }
            }
            return parDesc;
        }

        public string GetInfo(ParameterDescriptor parameterDescriptor)
        {
            // The default format gives one tab-separated row: menu number, label, menu id, value,
            // unit, data object internal id, minimum and maximum.
            return GetInfo(parameterDescriptor, "%MenuNumber%\t%Label%\t%MenuID%\t%Value%\t%Unit%\t%InternalID%\t%MinValue%\t%MaxValue%");
        }

        /// <summary>
        /// Gets the selected device instance; defaults to the first one.
        /// </summary>

        protected DeviceInstance deviceInstance
        {
            // Lazily selects the first device instance on first use; if the manager has no
            // instances, the index access throws.
            get
            {
                if (mdeviceInstance == null)
                {
                    mdeviceInstance = mParameterManager.DeviceInstances[0];
                }
                return mdeviceInstance;
            }
            set
            {
                mdeviceInstance = value;
            }
        }
        /// <summary>
        /// GetInfo writes this property on each call, so its value follows the instance used by the
        /// last GetInfo call, not only the one chosen by SelectDeviceInstance.
        /// </summary>
        public string DeviceSerialNumber
        {
            get
            {
                if (mDeviceSerialNumber == "")
                {
                    mDeviceSerialNumber = deviceInstance.SerialNumber;
                }
                return mDeviceSerialNumber;
            }
            set
            {
                mDeviceSerialNumber = value;
            }
        }
        public string DeviceName
        {
            get
            {
                if (mDeviceName == "")
                {
                    // The text is the display value of the parameter whose data object internal id
                    // is 609 on the selected instance. An empty result leaves the cache empty, so
                    // the lookup runs again on the next read.
                    mDeviceName = GetInfo(609, "%Value%", deviceInstance );
                }
                return mDeviceName;
            }
            set
            {
                mDeviceName = value;
            }
        }
        public string[] getDeviceSerialNumbers()
        {
            // Entry i pairs instance i's value for data object 609 with its serial; a value "X"
            // and serial "S1" give "X/S1". Because of the GetInfo calls, DeviceSerialNumber ends
            // up as the last instance's serial.
            string[] strSerials = new string[mParameterManager.DeviceInstances.Count];
            for (int i = 0; i < mParameterManager.DeviceInstances.Count; i++)
            {
                strSerials[i] = GetInfo(609, "%Value%", mParameterManager.DeviceInstances[i]);
                strSerials[i] += "/";
                strSerials[i] += mParameterManager.DeviceInstances[i].SerialNumber;
            }
            return strSerials;
        }
        public DeviceDescription[] getDeviceDescriptions()
        {
            
            // Built once per object: one description per device instance, in the same order, each
            // named from the value of data object 609 on that instance.
            if (DeviceDescriptions == null)
            {
                DeviceDescriptions = new DeviceDescription[mParameterManager.DeviceInstances.Count];
                for (int i = 0; i < mParameterManager.DeviceInstances.Count; i++)
                {
                    DeviceDescriptions[i] = new DeviceDescription(mParameterManager.DeviceInstances[i]);
                    DeviceDescriptions[i].DeviceName = GetInfo(609, "%Value%", mParameterManager.DeviceInstances[i]);
                }
            }
            return DeviceDescriptions;
        }
        /// <summary>
        /// Returns 1 when the current serial already equals the argument, compared
        /// case-sensitively; 0 after switching to an instance whose serial matches ignoring case;
        /// and -1 when nothing matches. Example: with current serial "ab12" and argument "AB12",
        /// the first check fails, the loop matches and the result is 0.
        /// </summary>
        public int SelectDeviceInstance(string strDeviceSerialNumber)
        {
            int iRet = -1;
            if (DeviceSerialNumber == strDeviceSerialNumber)
            {
                iRet = 1;
            }
            else
            {
                for (int i = 0; i < mParameterManager.DeviceInstances.Count; i++)
                {
                    if (mParameterManager.DeviceInstances[i].SerialNumber.ToLower() == strDeviceSerialNumber.ToLower())
                    {
                        deviceInstance = mParameterManager.DeviceInstances[i];
                        // The serial is taken from the instance rather than from the argument, so
                        // its casing follows the device.
                        DeviceSerialNumber = mParameterManager.DeviceInstances[i].SerialNumber;
                        mDeviceName = GetInfo(609, "%Value%", mParameterManager.DeviceInstances[i]);
                        iRet = 0;
                        break;
                    }
                }

            }
            // When nothing matched, this still logs the unchanged selection, which the getter may
            // lazily set to instance 0.
            LogInfo(LogInfoType.Info, "SelectDeviceInstance: set device instance to " + deviceInstance.SerialNumber);

            return iRet;
        }

        /// <summary>
        /// Resolves the device instance, then collects display value, raw value, unit, limits,
        /// internal id and visibility, and finally substitutes the placeholders in strFormat. Any
        /// exception is logged and the string built up to that point is returned. That string is
        /// empty when the failure happens before substitution starts.
        /// </summary>
        public string GetInfo(ParameterDescriptor parameterDescriptor, string strFormat, DeviceInstance devInstance = null)
        {
            string strReturn = "";

            // Defaults
            string value = "";
            string rawvalue = "";
            string unit = string.Empty;
            string defaultValue = "";
            string minValue = string.Empty;
            string maxValue = string.Empty;
            int DOId = 0;

            try
            {
                // A null argument means the selected instance. The getter for the selected
                // instance falls back to instance 0, so the branch below only runs if that
                // instance is itself null.
                if (devInstance == null)
                {
                    devInstance = deviceInstance;
                    LogInfo(LogInfoType.Info, "GetInfo: set device instance to " + deviceInstance.SerialNumber);
                }
                if (devInstance == null)
                {
                    if ((mCommandInfo == null) || (mCommandInfo.DeviceSerialNumber == ""))
                    {
                        devInstance = mParameterManager.DeviceInstances[0];
                    }
                    else
                    {
                        // First throws when no instance has the command info serial; the outer
                        // catch then produces an empty result.
                        devInstance = mParameterManager.DeviceInstances.First(devInst=>devInst.SerialNumber== mCommandInfo.DeviceSerialNumber);
                    }
                }
                LogInfo(LogInfoType.Info, "GetInfo for DataObjectID=0x" + parameterDescriptor.DataObject.InternalId.ToString("X"));
                // Side effect: the selected serial now follows the instance used by this call.
                DeviceSerialNumber = devInstance.SerialNumber;

                if (parameterDescriptor != null)
                {
                    try
                    {
                        // A list node has no single value. Its value becomes the comma-joined
                        // internal ids of RootMenuParameters, so entries 12, 15 and 40 give
                        // "12,15,40". Before the root menu has been read, the value is the literal
                        // "MultipleListViewNode".
                        if (parameterDescriptor is MultipleListViewNodeDescriptor)
                        {
                            string selection = "";
                            if (RootMenuParameters.Count > 0)
                            {
                                foreach (ParameterDescriptor menuEntry in RootMenuParameters)
                                {
                                    if (selection != "")
                                        selection += ",";
                                    selection += menuEntry.InternalId.ToString();
                                }
                                defaultValue = selection;
                                SampleParameterValue = selection;
                            }
                            else
                            {
                                defaultValue = "MultipleListViewNode";
                                SampleParameterValue = defaultValue;
                            }
                        }
                        else
                        {
                            // The display text feeds %Value%. The raw value is the ToString of the
                            // data set value and feeds %RawValue%, which GetUINTParameter parses
                            // as a number.
                            SampleParameterValue = mGlobalParameterDataSet.GetDisplayValue(parameterDescriptor, devInstance);

                            rawvalue = mGlobalParameterDataSet.GetValue(parameterDescriptor.DataObject, devInstance).ToString();

                            // Only number descriptors produce minimum, maximum and unit; other
                            // descriptor types leave those placeholders empty.
                            if (parameterDescriptor is NumberParameterDescriptor) //class NumberParameterDescriptor: ParameterDescriptor
                            {
                                NumberParameterDescriptor float_descriptor = (parameterDescriptor as NumberParameterDescriptor);
                                // Min-Value
                                if (float_descriptor.MinimumValue != null)
                                {
                                    minValue = float_descriptor.MinimumValue.ToString();
                                }
                                // Max-Value
                                if (float_descriptor.MaximumValue != null)
                                {
                                    maxValue = float_descriptor.MaximumValue.ToString();
                                }
                                // A referenced minimum or maximum data object overrides the fixed
                                // limit with that object's current display value on the same
                                // instance.
                                if (float_descriptor.MinimumDataObject != null)
                                {
                                    //Min DataObject
                                    NumberParameterDescriptor minParameterDescriptor = GetParameterDescriptor((UInt32)float_descriptor.MinimumDataObject.InternalId) as NumberParameterDescriptor;
                                    if (minParameterDescriptor != null)
                                    {
                                        minValue = mGlobalParameterDataSet.GetDisplayValue(minParameterDescriptor, devInstance);
                                    }
                                }
                                if (float_descriptor.MaximumDataObject != null)
                                {
                                    //Max DataObject
                                    NumberParameterDescriptor maxParameterDescriptor = GetParameterDescriptor((UInt32)float_descriptor.MaximumDataObject.InternalId) as NumberParameterDescriptor;
                                    if (maxParameterDescriptor != null)
                                    {
                                        maxValue = mGlobalParameterDataSet.GetDisplayValue(maxParameterDescriptor, devInstance);
                                    }
                                }

                                // The parameter logic limits, formatted with invariant culture,
                                // replace both values computed above. Without a matching logic
                                // both become null, and String.Replace removes a placeholder whose
                                // replacement is null, so %MinValue% and %MaxValue% come out
                                // empty.
                                var parameterLogicFactory = mParameterManager.ParameterLogicFactory;
                                var parameterLogic = parameterLogicFactory.GetParameterLogic<NumberParameterLogic>(float_descriptor);
                                string upperLimit = parameterLogic?.GetHighLimit(mGlobalParameterDataSet.GetDeviceDataSet(devInstance), float_descriptor).ToString(CultureInfo.InvariantCulture);
                                string lowerLimit = parameterLogic?.GetLowLimit(mGlobalParameterDataSet.GetDeviceDataSet(devInstance), float_descriptor).ToString(CultureInfo.InvariantCulture);




                                maxValue = upperLimit;
                                minValue = lowerLimit;

                                // Unit label text, or null when the data set returns no unit,
                                // which Replace likewise turns into an empty substitution.
                                unit = mGlobalParameterDataSet.GetUnit(parameterDescriptor, devInstance)?.Label.Text.Value;
                            }
                            if (parameterDescriptor.DataObject != null)
                            {
                                DOId = parameterDescriptor.DataObject.InternalId;
                            }
                        }
                    }
                    catch (KeyNotFoundException)
                    {
                    }

                    // A missing key in the data set ends the lookups above silently. The value
                    // then takes whatever SampleParameterValue holds, which comes from an earlier
                    // call if the exception occurred before it was assigned.
                    value = SampleParameterValue;
                }

                // Visible is true only when read dependencies exist and are fulfilled. A
                // descriptor without dependencies, or a failing check, reports False.
                bool bVisible = false;
                try
                {
                    if (parameterDescriptor.ReadDependenciesDescriptor != null)
                    {
                        bVisible = mGlobalParameterDataSet.AreDependenciesFulfilled(parameterDescriptor.ReadDependenciesDescriptor, devInstance);
                    }
                }
                catch (Exception e)
                {
                    LogInfo(LogInfoType.Exception, "GetInfo ReadDependenciesDescriptor: " + e.Message);
                }
                // Each placeholder is replaced wherever it appears. For example, "%Label%: %Value%
                // %Unit%" with label "Speed", value "1450" and unit "rpm" gives "Speed: 1450 rpm".
                // Text that is not a listed placeholder stays as typed.
                strReturn = strFormat.Replace("%MenuNumber%", parameterDescriptor.MenuNumber);
                strReturn = strReturn.Replace("%Label%", parameterDescriptor.Label.Text.Value);
                strReturn = strReturn.Replace("%Help%", parameterDescriptor.Label.Help.Value);
                strReturn = strReturn.Replace("%Value%", value);
                strReturn = strReturn.Replace("%RawValue%", rawvalue);
                strReturn = strReturn.Replace("%DefaultValue%", defaultValue);
                strReturn = strReturn.Replace("%Unit%", unit);
                strReturn = strReturn.Replace("%MenuID%", parameterDescriptor.Id);
                strReturn = strReturn.Replace("%Visible%", (bVisible.ToString()));
                strReturn = strReturn.Replace("%InternalID%", DOId.ToString());
                strReturn = strReturn.Replace("%MinValue%", minValue);
                strReturn = strReturn.Replace("%MaxValue%", maxValue);
            }
            catch (Exception e)
            {
                LogInfo(LogInfoType.Exception, "GetInfo: " + e.Message);
            }
            return strReturn;
        }

        /// <summary>
        /// Get info by parameter node reference
        /// </summary>
        /// <param name="NodeIDRef"></param>
        /// <param name="Format"></param>
        /// <returns></returns>
        public string GetInfoByNodeRef(string NodeIDRef, string Format)
        {
            // Matches the descriptor Id string exactly, and the first match wins. With no match,
            // GetInfo receives null, logs the resulting exception and returns an empty string.
            ParameterDescriptor parDesc = null;

            for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
            {
                if (mParameterManager.ParameterDescriptors[i].Id == NodeIDRef)
                {
                    parDesc = mParameterManager.ParameterDescriptors[i];
                    break;
                }
            }

            return GetInfo(parDesc, Format);
        }


        /// <summary>
        /// Get info by menu number
        /// </summary>
        /// <param name="MenuNumber"></param>
        /// <param name="Format"></param>
        /// <returns></returns>
        public string GetInfoByMenuNumber(string MenuNumber, string Format)
        {
            // Menu numbers are compared exactly, so "2-1" does not find "2-01"; the first match
            // wins, and no match yields an empty string.
            ParameterDescriptor parDesc = null;

            for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
            {
                if (mParameterManager.ParameterDescriptors[i].MenuNumber == MenuNumber)
                {
                    parDesc = mParameterManager.ParameterDescriptors[i];
                    break;
                }
            }

            return GetInfo(parDesc, Format);
        }


        /// <summary>
        /// Get info by internal menu id.
        /// </summary>
        /// <param name="InternalMenuID"></param>
        /// <param name="Format"></param>
        /// <returns></returns>
        public string GetInfoByInternalMenuID(int InternalMenuID, string Format)
        {
            // Compares the descriptor's own InternalId, not its data object's internal id as
            // GetInfo(uint, ...) does.
            ParameterDescriptor parDesc = null;


            for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
            {
                if (mParameterManager.ParameterDescriptors[i].InternalId == InternalMenuID)
                {
                    parDesc = mParameterManager.ParameterDescriptors[i];
                    break;
                }
            }

            return GetInfo(parDesc, Format);
        }

        /// <summary>
        /// Get the unsigned interger value for the 
        /// parameter value with the given internal id.
        /// </summary>
        /// <param name="InternalDOID"></param>
        /// <returns></returns>
        public uint GetUINTParameter(int InternalDOID)
        {
            uint MaxSpeed = 0;
            bool bFound = false;

            // First pass: find a real descriptor whose data object id matches and parse its raw
            // value as an unsigned 32-bit integer. A parse failure is swallowed and leaves bFound
            // false, so the synthetic path below runs for that data object as well.
            for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
            {
                if (mParameterManager.ParameterDescriptors[i].DataObject != null)
                {
                    if (mParameterManager.ParameterDescriptors[i].DataObject.InternalId == InternalDOID)
                    {
                        try
                        {

                            MaxSpeed = Convert.ToUInt32(GetInfo(mParameterManager.ParameterDescriptors[i], "%RawValue%"));
                            bFound = true;
                        }
                        catch (Exception)
                        {

                        }
                        break;
                    }
                }

            }
            // Second pass, for data objects without a usable descriptor: a cached or newly created
            // synthetic descriptor wraps the data object so that GetInfo can read its raw value. A
            // conversion failure here is not caught and reaches the caller.
            if (!bFound)
            {
                var dataObject = mParameterManager.DataObjects.FirstOrDefault(x => x.InternalId == InternalDOID);
                if (dataObject == null)
                {
                    LogInfo(LogInfoType.Warning, $"Unable to find a 'DataObject' with 'InternalId' '{InternalDOID}'.");
                }
                ParameterDescriptor dummyParameterDescriptor = GetDummyParameterDescriptor(dataObject);
                if (dummyParameterDescriptor == null)
                {
                    dummyParameterDescriptor = CreateDummyParameterDescriptor(dataObject);
                    ListOfDummyParameterDescriptors.Add(dummyParameterDescriptor);
                }


                MaxSpeed = Convert.ToUInt32(GetInfo(dummyParameterDescriptor, "%RawValue%"));
                bFound = true;
            }

            return MaxSpeed;
        }

        /// <summary>
        /// Linear search of the synthetic cache by data object internal id; returns null when the
        /// data object has no entry yet.
        /// </summary>
        private ParameterDescriptor GetDummyParameterDescriptor(DataObjectDescriptor dataObject)
        {
            ParameterDescriptor parameterDescriptor = null;
            foreach (var lodpd in ListOfDummyParameterDescriptors)
            {
                if (lodpd.DataObject.InternalId == dataObject.InternalId)
                {
                    parameterDescriptor = lodpd;
                    break;
                }
            }
            return parameterDescriptor;
        }
        /// <summary>
        /// Maps the data object type to a matching descriptor type; for any other type dummyParameterDescriptor
        /// stays null and the assignment of DataObject throws.
        /// </summary>
        private ParameterDescriptor CreateDummyParameterDescriptor(DataObjectDescriptor dataObjectDescriptor)
        {
            ParameterDescriptor dummyParameterDescriptor = null;
            if (dataObjectDescriptor is EnumDataObjectDescriptor)
            {
                dummyParameterDescriptor = new EnumParameterDescriptor();
            }
            else if (dataObjectDescriptor is FloatDataObjectDescriptor)
            {
                dummyParameterDescriptor = new FloatParameterDescriptor();
            }
            else if (dataObjectDescriptor is FunctionDataObjectDescriptor)
            {
                dummyParameterDescriptor = new FunctionParameterDescriptor();
            }
            else if (dataObjectDescriptor is UIntDataObjectDescriptor)
            {
                dummyParameterDescriptor = new UIntParameterDescriptor();
            }
            else if (dataObjectDescriptor is IntDataObjectDescriptor)
            {
                dummyParameterDescriptor = new IntParameterDescriptor();
            }
            else if (dataObjectDescriptor is StringDataObjectDescriptor)
            {
                dummyParameterDescriptor = new StringParameterDescriptor();
            }
            else if (dataObjectDescriptor is ListDataObjectDescriptor)
            {
                dummyParameterDescriptor = new MultipleListViewNodeDescriptor();
            }

            // Example: with DummyID at 9999 the descriptor gets label "DummyParameter-9999", menu
            // number "9-9-9-9999", Id "Menu.9-9-9.99999" and internal id 9999; the next one gets
            // 10000.
            string strDummyId = string.Format("{0}", DummyID);
            dummyParameterDescriptor.DataObject = dataObjectDescriptor;
            // The label is built from BO.Kernel.Localization, so Init with a BO must have run
            // before this point.
            dummyParameterDescriptor.Label = new Ixmetia.Common.Localization.Label(BO.Kernel.Localization, "DummyParameter-" + strDummyId, "DummyParameter-" + strDummyId);
            dummyParameterDescriptor.MenuNumber = "9-9-9-" + strDummyId;
            dummyParameterDescriptor.InternalId = DummyID;
            dummyParameterDescriptor.Id = "Menu.9-9-9.9" + strDummyId;
            dummyParameterDescriptor.ReadLevel = Ixmetia.IDTMKitRemote.AccessRights.ReadRightsDisabled;
            dummyParameterDescriptor.WriteLevel = Ixmetia.IDTMKitRemote.AccessRights.WriteRightsDisabled;
            DummyID++;

            LogInfo(LogInfoType.Info, "CreateDummyParameterDescriptor for DataobjectID=0x" + dataObjectDescriptor.InternalId.ToString("X"));

            return dummyParameterDescriptor;
        }
        /// <summary>
        ///  cyclic upload for a list of DataObject IDs. After reading the values
        ///  the dialog class must be informed with invoke
        /// </summary>
        /// <param name="arrIDs"></param>
        /// <returns></returns>
        public int StartUpload(uint[] arrIDs, Type dlgType)
        {
            // IDs without a descriptor are skipped silently. Each data object is bound to the
            // currently selected device instance, and the method returns 0 regardless of the
            // outcome.
            List<DeviceDataObject> lddo = new List<DeviceDataObject>();
            for (int i = 0; i < arrIDs.Length; i++)
            {
                ParameterDescriptor pDesc = GetParameterDescriptor(arrIDs[i]);
                if (pDesc != null)
                {
                    lddo.Add(new DeviceDataObject(pDesc.DataObject, deviceInstance));
                }
            }
            // A null type falls back to this class's own type, as StopUpload and RegisterDOList
            // do, so start and stop must pass the same type to address the same registration.
            if (dlgType == null)
            {
                dlgType = this.GetType();
            }
            RegisterDOList(lddo, dlgType);

            return 0;
        }
        /// <summary>
        /// stop the cyclic upload registered for a view type
        /// </summary>
        /// <param name="dlgType"></param>
        /// <returns></returns>
        public int StopUpload(Type dlgType)
        {
            if (dlgType == null)
            {
                dlgType = this.GetType();
            }
            // Unregisters the view registered under dlgType, then applies this object's update
            // interval to the updater again.
            mDtmGuiManager.OnlineServices.CyclicUpdater.UnregisterView(dlgType);
            mDtmGuiManager.OnlineServices.CyclicUpdater.UpdateInterval = this.mUpdateIntervallInMSEC;
            return 0;
        }
        void CyclicUploadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
        }

        public void RegisterDOList(List<DeviceDataObject> deviceDataObjects, Type dlgType)
        {
            if (dlgType == null)
            {
                dlgType = this.GetType();
            }
            // The interval is set before registration. TryStartCyclicUpload is attempted only when
            // registration succeeds, and bRunning records its result.
            mDtmGuiManager.OnlineServices.CyclicUpdater.UpdateInterval = this.mUpdateIntervallInMSEC;
            if ( mDtmGuiManager.OnlineServices.CyclicUpdater.RegisterUploadDeviceDataObjects(deviceDataObjects, dlgType))
            {
                bRunning = mDtmGuiManager.OnlineServices.CyclicUpdater.TryStartCyclicUpload();
            }
        }


        /// <summary>
        /// Becomes true once a root menu read completes without errors, and is reset to false at
        /// the start of each read.
        /// </summary>
        public bool RootMenuParametersAvailable { get { return mRootMenuParametersAvailable; } }

        public int ReadRootMenuParametersFromDevice()
        {
            LogInfo(LogInfoType.Info, "ReadRootMenuParametersFromDevice()");
            // Only the first list node descriptor is read. The method returns 0 whether one exists
            // or not, and the entries arrive through ReadRootMenuParametersFinishedCallback.
            for (int iParameterdesc = 0; iParameterdesc < mParameterManager.ParameterDescriptors.Count; iParameterdesc++)
            {
                if (mParameterManager.ParameterDescriptors[iParameterdesc] is MultipleListViewNodeDescriptor)
                {
                    LogInfo(LogInfoType.Info, "ReadRootMenuParametersFromDevice() - read");
                    MultipleListViewNodeDescriptor list_descriptor = mParameterManager.ParameterDescriptors[iParameterdesc] as MultipleListViewNodeDescriptor;
                    ReadRootMenuParametersFromDevice(list_descriptor);
                    break;
                }
            }
            return 0;
        }
        private void ReadRootMenuParametersFromDevice(MultipleListViewNodeDescriptor mMultipleListViewNodeDescriptor)
        {
            LogInfo(LogInfoType.Info, "ReadRootMenuParametersFromDevice(MultipleListViewNodeDescriptor mMultipleListViewNodeDescriptor) - enter");
            // Cleared first; it returns to true only when the callback processes an error-free
            // result.
            mRootMenuParametersAvailable = false;
            try
            {
                // The command targets the selected instance's device address and reads from the
                // device. The list data object id set next tells it which list to fetch.
                RootMenu rootmenucommand = mHighLevelCommandFactory.CreateHighLevelCommand<RootMenu>(deviceInstance.DeviceAddress, IORequest.FromDevice);
                LogInfo(LogInfoType.Info, "ReadRootMenuParametersFromDevice(MultipleListViewNodeDescriptor mMultipleListViewNodeDescriptor) - CreateHighLevelCommand ok for device " + deviceInstance.SerialNumber);

                rootmenucommand.InternalIdOfListDataObject = mMultipleListViewNodeDescriptor.DataObject.InternalId;

                List<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = new List<Action<Command, IGlobalParameterDataSet>>();
                LogInfo(LogInfoType.Info, "ReadRootMenuParametersFromDevice(MultipleListViewNodeDescriptor mMultipleListViewNodeDescriptor) - finishedCallbacks = new List<Action<Command, IGlobalParameterDataSet>>() ok");
                finishedCallbacks.Add(ReadRootMenuParametersFinishedCallback);
                LogInfo(LogInfoType.Info, "ReadRootMenuParametersFromDevice(MultipleListViewNodeDescriptor mMultipleListViewNodeDescriptor) - finishedCallbacks.Add ok");

                // A false return is only logged. Exceptions from creating or executing the command
                // are logged as well, so nothing reaches the caller.
                if (!mOnlineManager.ExecuteHighLevelCommand<RootMenu>(rootmenucommand, mGlobalParameterDataSet, ProgressDisplay.WithProgress, finishedCallbacks.AsEnumerable()))
                {
                    LogInfo(LogInfoType.Error, "ExecuteHighLevelCommand == false");
                }


            }
            catch (Exception e)
            {
                LogInfo(LogInfoType.Exception, e.ToString());
            }
            LogInfo(LogInfoType.Info, "ReadRootMenuParametersFromDevice(MultipleListViewNodeDescriptor mMultipleListViewNodeDescriptor)");
        }
        private void ReadRootMenuParametersFinishedCallback(Command command, IGlobalParameterDataSet parameterDataSet)
        {
            LogInfo(LogInfoType.Info, "ReadRootMenuParametersFinishedCallback - enter");

            // When InvokeIfRequired returns true, it has taken over the call with this same method
            // and arguments, so this invocation returns and the dispatched one does the work.
            // GuiDispatcher must be set through DtmGuiManager before the callback fires.
            if(GuiDispatcher.InvokeIfRequired<Command, IGlobalParameterDataSet>(ReadRootMenuParametersFinishedCallback,new object[] { command, parameterDataSet }))
            {
                return;
            }
            // On command errors the previous RootMenuParameters are kept and the availability flag
            // stays false.
            if (command.Errors.Any())
            {
                LogInfo(LogInfoType.Info, "ReadRootMenuParametersFinishedCallback - command.Errors.Any()");
                return;
            }

            RootMenu rootmenucommand = command as RootMenu;
            if (rootmenucommand != null)
            {
                // Rebuilt from scratch on each successful read, in entry order. Each entry's
                // MenuIndex is matched against a descriptor's InternalId.
                RootMenuParameters.Clear();
                
                foreach(var rootMenuEntry in rootmenucommand.Entries)
                {
                    ParameterDescriptor parameterDescriptor = mParameterManager.ParameterDescriptors.FirstOrDefault(x => x.InternalId== rootMenuEntry.MenuIndex);
                    RootMenuParameters.Add(parameterDescriptor);

                    LogInfo(LogInfoType.Info, "ReadRootMenuParametersFinishedCallback - add " + parameterDescriptor.MenuNumber);


                }
                mRootMenuParametersAvailable = true;
            }
            LogInfo(LogInfoType.Info, "ReadRootMenuParametersFinishedCallback - exit with RootMenuParameters.Count=" + string.Format("{0}", RootMenuParameters.Count));
        }
        public uint GetInternaIDForNodeRef(string NodeRef)
        {
            // uint.MaxValue marks "not found". The loop has no break, so when several descriptors
            // share the Id, the last match wins.
            uint InternalID = uint.MaxValue;

            for (int i = 0; i < mParameterManager.ParameterDescriptors.Count; i++)
            {
                if (mParameterManager.ParameterDescriptors[i].Id == NodeRef)
                {
                    InternalID = (uint)mParameterManager.ParameterDescriptors[i].DataObject.InternalId;
                }
            }
            return InternalID;

        }
        public void LogInfo( LogInfoType Type, string Info)
        {
            // Example: with LogActive false, a message whose type value is below LogLevel is
            // dropped and one at or above it is written. Every written message goes through the
            // Info method of the kit's error logger.
            bool WriteLog = LogActive;
            if ((int)Type >= (int)LogLevel)
            {
                WriteLog = true;
            }
            if (WriteLog)
            {
                KitLogger.GetErrorLogger().Info(Info);
            }
        }
        public Control CreateControl(uint internalDOID)
        {
            return CreateControl(internalDOID, SystemColors.Control);
        }

        public Control CreateControl(uint internalDOID, Color BackgroundColor)
        {
            // Returns null when no descriptor has that data object id, when
            // CreateParameterViewModel yields no view model, or when creation throws, which is
            // logged.
            ParameterControl parameterControl = null;
            DRASATOR.BusinessModel.ViewModels.ParameterViewModel parameterViewModel = null;
            ParameterDescriptor parameterDescriptor = GetParameterDescriptor(internalDOID);
            try
            {
                if (parameterDescriptor != null)
                {


                    parameterViewModel = CreateParameterViewModel(parameterDescriptor);


                    if (parameterViewModel != null)
                    {
                        parameterViewModel.PropertyChanged += new PropertyChangedEventHandler(OnParameterUIViewModelChanged);
                        // The factory receives the background colour and a fixed 35; the resulting
                        // control is then made 50 pixels wider.
                        parameterControl = DRASATOR.GUILib.Parameter.ParameterControlFactory.CreateParameterControl(parameterViewModel, BO.Kernel, BackgroundColor, 35);
                        if (parameterControl != null)
                        {
                            parameterControl.Size = new Size(parameterControl.Size.Width + 50, parameterControl.Size.Height);
                            // Validation events are subscribed twice, through the wrapper and
                            // directly on the control. Both go to ParameterValidEventHandler,
                            // which only logs.
                            EventWrapper eventWrapper = new EventWrapper(parameterControl);
                            eventWrapper.ParameterValidEvent += new ParameterValidEventHandler(ParameterValidEventHandler);
                            parameterControl.ParameterValidEvent += new ParameterValidEventHandler(ParameterValidEventHandler);
                            ChildrenPC.Add(parameterControl);
                            LogInfo(LogInfoType.Info, parameterControl.ToString());
                            // The map guards against a duplicate key, while ChildrenPC receives
                            // the control in every case.
                            if (ListOfDTMControls.ContainsKey(parameterControl) == false)
                            {
                                ListOfDTMControls.Add(parameterControl, parameterViewModel); 
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogInfo(LogInfoType.Exception, "CreateControl " + e.Message);
            }

            return parameterControl;
        }


        public bool AccessParametersetMutex(int TimeoutMSEC)
        {
            // Returns false on timeout. A true result must be paired with ReleaseParametersetMutex
            // on the same thread.
            return (ParametersetMutex.WaitOne(TimeoutMSEC));
        }
        public void ReleaseParametersetMutex()
        {
            ParametersetMutex.ReleaseMutex();
        }

        public void OnAcceptChangedParameter_Received(ParameterControl pctrl)
        {
            // If the mutex is not obtained within 1000 ms, the changes are neither downloaded nor
            // saved, and no error is reported.
            if (ParametersetMutex.WaitOne(1000) == true)
            {
                // Online, modified values are downloaded through the online manager; in
                // any other state they are saved from the DTM data set into the global data set
                // for the selected device.
                if (BO.Kernel.State == DTMState.Online)
                {
                    OnlineManager.DownloadModified(mGlobalParameterDataSet, ProgressDisplay.NoProgress);
                }
                else
                {
                    mDtmGuiManager.Dtm2DataSet.SaveAllModifiedTo(mGlobalParameterDataSet, deviceInstance);
                }
                ParametersetMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Creates the view model matching the type of the parameter descriptor.
        /// </summary>

        public ParameterViewModel CreateParameterViewModel(ParameterDescriptor parameterDescriptor)
        {
            ParameterViewModel parameterViewModel = null;
            // strDebugLine records the current step, so the exception log shows where creation
            // failed.
            string strDebugLine = "";
            try
            {

                strDebugLine = "globalParameterDataSet.GetDeviceDataSet(" + deviceInstance;
                // Every view model is bound to the per-device data set of the selected instance. A
                // null data set yields no view model.
                IParameterDataSet iPDS = mGlobalParameterDataSet.GetDeviceDataSet(deviceInstance);

                if (iPDS != null)
                {
                    strDebugLine = "parameterDescriptor";
                    // Float and UInt descriptors share FloatParameterViewModel. The function and
                    // list node view models also receive the GUI manager's menu manager, so
                    // DtmGuiManager must be set for those types.
                    if (parameterDescriptor is FloatParameterDescriptor || parameterDescriptor is UIntParameterDescriptor)
                    {

                        parameterViewModel = new FloatParameterViewModel(iPDS,
                        BO.Kernel, OnlineManager, mParameterManager, parameterDescriptor, GuiDispatcher, ShowInternalId);
                    }
                    else if (parameterDescriptor is EnumParameterDescriptor enumParameterDescriptor)
                    {
                        strDebugLine = string.Format("EnumParameterDescriptor {0}/{1}/{2}/{3}/{4}/{5}/{6}",  iPDS, BO.Kernel, OnlineManager, mParameterManager, parameterDescriptor, GuiDispatcher, ShowInternalId);
                        parameterViewModel = new EnumParameterViewModel(iPDS, BO.Kernel, OnlineManager, mParameterManager,enumParameterDescriptor, GuiDispatcher, ShowInternalId);
                        
                    }
                    else if (parameterDescriptor is StringParameterDescriptor)
                    {
                        parameterViewModel = new StringParameterViewModel(
                            iPDS, BO.Kernel, OnlineManager, mParameterManager,
                            parameterDescriptor as StringParameterDescriptor, GuiDispatcher, ShowInternalId);
                    }
                    else if (parameterDescriptor is BoolParameterDescriptor)
                    {
                        parameterViewModel = new BoolParameterViewModel(
                            iPDS, BO.Kernel, OnlineManager, mParameterManager,
                            parameterDescriptor as BoolParameterDescriptor, GuiDispatcher, ShowInternalId);
                    }
                    else if (parameterDescriptor is FunctionParameterDescriptor)
                    {
                        parameterViewModel = new FunctionParameterViewModel(
                            iPDS, BO.Kernel, OnlineManager, mParameterManager,
                            parameterDescriptor as FunctionParameterDescriptor, GuiDispatcher, ShowInternalId, mDtmGuiManager.MenuManager);
                    }
                    else if (parameterDescriptor is MultipleListViewNodeDescriptor)
                    {
                        parameterViewModel = new MultipleListViewNodeViewModel(
                            iPDS, BO.Kernel, OnlineManager, mParameterManager,
                            parameterDescriptor as MultipleListViewNodeDescriptor, GuiDispatcher, ShowInternalId, mDtmGuiManager.MenuManager);
                    }
                    else if (parameterDescriptor is BitMaskParameterDescriptor)
                    {
                        parameterViewModel = new BitMaskParameterViewModel(
                                               iPDS, BO.Kernel, OnlineManager, mParameterManager,
                                                                                              parameterDescriptor as BitMaskParameterDescriptor, GuiDispatcher, ShowInternalId);
                    }
                    else if (parameterDescriptor is UIntArrayParameterDescriptor)
                    {
                        parameterViewModel = new UIntArrayParameterViewModel(
                            iPDS, BO.Kernel, OnlineManager, mParameterManager,
                            parameterDescriptor as UIntArrayParameterDescriptor, GuiDispatcher, ShowInternalId);
                    }
                    // If Init throws, the exception is logged and the view model is still
                    // returned, but it is not added to ChildrenVM or subscribed.
                    if (parameterViewModel != null)
                    {
                        strDebugLine = "parameterViewModel.Init()";
                        parameterViewModel.Init();
                        strDebugLine = "Children.Add(parameterViewModel);";
                        ChildrenVM.Add(parameterViewModel);


                        parameterViewModel.PropertyChanged += new PropertyChangedEventHandler(ParameterUIViewModelPropertyChangedEventHandler);
                    }
                }
                else
                {
                    LogInfo(LogInfoType.Info, "iPDS == null");
                }
            }
            catch (Exception e)
            {
                LogInfo(LogInfoType.Exception, "CreateParameterViewModel - " + strDebugLine + " - " + parameterDescriptor.MenuNumber + " " + e.Message);
            }
            return parameterViewModel;
        }

        private void ParameterUIViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
        }

        public void ParameterValidEventHandler(ParameterValidEventArgs e)
        {
            // Logs the failure text, internal id and validity of each validation event; it has no
            // other effect.
            LogInfo(LogInfoType.Info, e.FailureText + " for " + e.InternalId.ToString() + " + valid=" + e.IsValid.ToString());
        }

        public void OnParameterUIViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Get the corresponding view model for a parameter control.
        /// </summary>
        public ParameterViewModel GetViewModel(Control controlItem)
        {
            // Returns null for controls that CreateControl did not build or that DeleteControl has
            // already removed.
            ParameterViewModel parameterViewModel = null;
            if (ListOfDTMControls.ContainsKey(controlItem))
            {
                ListOfDTMControls.TryGetValue(controlItem, out parameterViewModel);
            }
            return parameterViewModel;
        }

        /// <summary>
        /// Shows the control and enables it only while its view model is visible.
        /// </summary>

        public void UpdateControl(Control controlItem)
        {
            ParameterViewModel vm = GetViewModel(controlItem);
            if (vm != null)
            {
                if (vm.Visible)
                {
                    controlItem.Visible = true;
                    controlItem.Enabled = true;
                }
                else
                {
                    controlItem.Visible = true;
                    controlItem.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Used to delete controls that were created but get invisible after a GUI change.
        /// </summary>
        /// <param name="controlItem"> Control to be deleted</param>
        /// <returns>always 0</returns>
        public int DeleteControl(Control controlItem)
        {
            // Only the map entry is removed. The control is not disposed and stays in ChildrenPC,
            // so afterwards GetViewModel returns null for it and UpdateControl leaves it
            // unchanged.
            if (controlItem != null)
            {
                if (ListOfDTMControls.ContainsKey(controlItem))
                {
                    ListOfDTMControls.Remove(controlItem);
                }
            }
            return 0;
        }




    }

}
