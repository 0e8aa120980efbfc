using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Alerts;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Parser;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.ExtensionMethods;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Parameter
{
    using Ixmetia.Common.Collections;

    /// <summary>
    /// 
    /// Stores device instances, devices instance, currently, editable, global and local data sets, device description.
    /// 
    /// </summary>
    public class ParameterManager : RemotingObject, IParameterManager, IDisposable
    {
        #region Fields

        private readonly IKernel mKernel;
        private readonly IDeviceDescriptionXmlParser mDeviceDescriptionXmlParser;
        private IParameterLogicFactory mParameterLogicFactory;

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// A collection containing all devices of the online network which were traversed by the device description.
        /// State managers encapsulate the local logic of the parameter and expose an event adding each time a value changes.
        /// 
        /// </summary>
        public ReadOnlyDictionary<DeviceInstance, IStateManager> StateManagerByDeviceInstance { get; private set; }

        public ReadOnlyCollection <DataObjectDescriptor> DataObjects { get; private set; }

        public ReadOnlyCollection <ParameterDescriptor> ParameterDescriptors { get; private set; }

        public ReadOnlyCollection<FunctionParameterDescriptor> FunctionParameterObjects { get; private set; }

        public ReadOnlyCollection<OnlineActionDescriptor> OnlineActions { get; private set; }
        
        public ReadOnlyCollection<DeviceInstance> DeviceInstances { get; private set; }
        
        /// <summary>
        /// 
        /// The current online data set on device basis.
        /// 
        /// </summary>
        public IGlobalParameterDataSet GlobalInstanceDataSet { get; private set; }

        /// <summary>
        /// 
        /// The editable parameter data set on device basis.
        /// 
        /// </summary>
        public IGlobalParameterDataSet GlobalEditDataSet { get; private set; }

        public DeviceDescriptor DeviceDescription { get; private set; }

        /// <summary>
        /// 
        /// The factory to get logic instances from.
        /// 
        /// </summary>
        public IParameterLogicFactory ParameterLogicFactory
        {
            get
            {
                // Reading this property before a factory is set throws rather than returning null.
                if (this.mParameterLogicFactory == null)
                    throw new InvalidOperationException(
                        "The parameter logic factory won't be created until the device description has been loaded!");

                return this.mParameterLogicFactory;
            }
            private set
            {
                if (value != this.mParameterLogicFactory)
                    mParameterLogicFactory = value;

            }
        }

        #endregion

        #region Constructors

        public ParameterManager(IKernel kernel, IDeviceDescriptionXmlParser deviceDescriptionXmlParser)
        {
            this.mKernel = kernel;
            this.mDeviceDescriptionXmlParser = deviceDescriptionXmlParser;

            // The instance set exists from construction and receives its content through Init when
            // a description is loaded. GlobalEditDataSet stays null until then.
            this.GlobalInstanceDataSet = new GlobalParameterDataSet(null);
            // A factory is present from construction onward, so the getter below throws only if it
            // has been set to null.
            this.ParameterLogicFactory = new ParameterLogicFactory(this.mKernel, this);
            this.DeviceInstances = new ReadOnlyCollection<DeviceInstance>(new List<DeviceInstance>());

            this.DataObjects = new ReadOnlyCollection<DataObjectDescriptor>(new List<DataObjectDescriptor>());
            this.ParameterDescriptors = new ReadOnlyCollection<ParameterDescriptor>(new List<ParameterDescriptor>());
            this.FunctionParameterObjects = new ReadOnlyCollection<FunctionParameterDescriptor>(new List<FunctionParameterDescriptor>());
            this.OnlineActions = new ReadOnlyCollection<OnlineActionDescriptor>(new List<OnlineActionDescriptor>());
            this.StateManagerByDeviceInstance = new ReadOnlyDictionary<DeviceInstance, IStateManager>();
        }

        #endregion

        #region Methods

        public string CompatibilityVersion { get; private set; }

        /// <summary>
        /// 
        /// This loader is called as soon after the device description is available.
        /// 
        /// </summary>
        /// <param name="deviceDescription">the device description</param>
        /// <param name="deviceInstances">the list of device instances</param>
        /// <param name="compatibilityVersion">the compatibility version</param>
        public void LoadDeviceDescription(DeviceDescriptor deviceDescription, List<DeviceInstance> deviceInstances, string compatibilityVersion)
        {
            // This method replaces every descriptor collection and data set. References to the
            // previous collections or state managers held elsewhere become stale.
            this.DeviceDescription = deviceDescription;

            // Instances are kept sorted by DeviceDetection. RestoreDeviceDataSets treats index 0
            // of this order as the instance that reports missing parameters.
            var deviceInstancesSorted = deviceInstances.OrderBy(x => x.DeviceDetection).ToList();

            this.DeviceInstances = new ReadOnlyCollection<DeviceInstance>(deviceInstancesSorted);
            CompatibilityVersion = compatibilityVersion;
            this.DataObjects = new ReadOnlyCollection<DataObjectDescriptor>(this.DeviceDescription.DataObjects.Values.ToList());

            var allParameterDescriptors = GetAllParameterDescriptors(this.DeviceDescription.RootMenus.Cast<MenuDescriptor>());
            this.ParameterDescriptors = new ReadOnlyCollection<ParameterDescriptor>(allParameterDescriptors);
            this.FunctionParameterObjects = GetAllFunctionParameterDescriptors(allParameterDescriptors);
            this.OnlineActions = new ReadOnlyCollection<OnlineActionDescriptor>(this.DeviceDescription.OnlineActions);

            // The factory is created again for the new description before Init, which receives it
            // and needs it.
            this.ParameterLogicFactory = new ParameterLogicFactory(this.mKernel, this);

            //Initialize the parameter data set
            this.GlobalInstanceDataSet.Init(this.ParameterLogicFactory, GetUpDownloadableDataObjects(this.DataObjects).ToList(), GetUpDownloadableParameters(this.ParameterDescriptors), this.DeviceInstances.ToList());

            //For online parameter management, this data set will later be redefined, i.E. only the device data set of the device to connect to will be used
            this.GlobalEditDataSet = this.GlobalInstanceDataSet.GetCopy(true);

            // This must run after GlobalEditDataSet is assigned, because each state manager is
            // bound to that instance's device data set in the edit set.
            StateManagerByDeviceInstance = new ReadOnlyDictionary<DeviceInstance, IStateManager>(CreateStateManagerByDeviceInstance());
        }

        private IDictionary<DeviceInstance, IStateManager> CreateStateManagerByDeviceInstance()
        {
            var managerDict = new Dictionary<DeviceInstance, IStateManager>();
            foreach (var deviceInstance in DeviceInstances)
            {
                // Add throws on a duplicate key. DeviceInstances must not contain two equal
                // instances.
                managerDict.Add(deviceInstance, new StateManager(GlobalEditDataSet.GetDeviceDataSet(deviceInstance), this.mKernel, DeviceDescription.RootMenus));
            }
            return managerDict;
        }

        /// <summary>
        /// Walks the menu tree depth first. Groups contribute their items, and a function parameter
        /// is followed by the in and out parameters of all its stages and nested sub stages. A
        /// parameter reachable by more than one path appears more than once.
        /// </summary>
        private static List<ParameterDescriptor> GetAllParameterDescriptors(IEnumerable<MenuDescriptor> menuDescriptors)
        {
            var parameterDescriptors = new List<ParameterDescriptor>();

            foreach (var menuDescriptor in menuDescriptors)
            {
                if (menuDescriptor is MenuGroupDescriptor)
                {
                    var menuGroupDescriptor = menuDescriptor as MenuGroupDescriptor;
                    // A group with null or empty Items contributes nothing.
                    if (menuGroupDescriptor.Items != null && menuGroupDescriptor.Items.Any())
                    {
                        parameterDescriptors.AddRange(GetAllParameterDescriptors(menuGroupDescriptor.Items));
                    }
                }
                else if (menuDescriptor is ParameterDescriptor)
                {
                    var parameterDescriptor = menuDescriptor as ParameterDescriptor;
                    parameterDescriptors.Add(parameterDescriptor);

                    if (parameterDescriptor is FunctionParameterDescriptor)
                    {
                        var functionParameterDescriptor = parameterDescriptor as FunctionParameterDescriptor;

                        // Flatten also includes SubFunctionStages at every depth, so nested stages
                        // are covered without further recursion here.
                        var subFunctionStageDescriptors = functionParameterDescriptor.FunctionStages.Flatten(x => x.SubFunctionStages);

                        foreach (var functionStage in subFunctionStageDescriptors)
                        {
                            parameterDescriptors.AddRange(GetAllParameterDescriptors(functionStage.InParameter.Cast<MenuDescriptor>()));
                            parameterDescriptors.AddRange(GetAllParameterDescriptors(functionStage.OutParameter.Cast<MenuDescriptor>()));
                        }
                    }
                }
            }

            return parameterDescriptors;
        }

        private static ReadOnlyCollection<FunctionParameterDescriptor> GetAllFunctionParameterDescriptors(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            var allfunctionParameterDescriptors = new List<FunctionParameterDescriptor>();

            foreach (var parameterDescriptor in parameterDescriptors)
            {
                // This is an exact type comparison, so subclasses of FunctionParameterDescriptor
                // are left out. GetFunctionParametersOnly uses OfType, which includes them.
                if (parameterDescriptor.GetType() == typeof(FunctionParameterDescriptor))
                {
                    allfunctionParameterDescriptors.Add((FunctionParameterDescriptor)parameterDescriptor);
                }
            }

            return new ReadOnlyCollection<FunctionParameterDescriptor>(allfunctionParameterDescriptors);
        }

        /// <summary>
        /// The order of steps here matters. The parameter list and the backup copy of the edit data
        /// set must both be taken before LoadDeviceDescription runs, because that call replaces
        /// ParameterDescriptors, re-initialises GlobalInstanceDataSet and replaces
        /// GlobalEditDataSet with a fresh copy.
        /// </summary>
        public void ExchangeDeviceDescription(string deviceDescriptionFilePath,
            DeviceInstancesMappingViewModel deviceInstancesMappingViewModel,
            List<DeviceInstance> deviceInstances,
            string compatibilityVersionOfConnectedDevice)
        {
            string occurredExceptionsText;
            string nonExistingParametersText;

            // Materialised with ToList so that the filter runs over the descriptors of the old
            // description now, not over the new ones after the reload.
            var previousUpDownloadableParameters = GetUpDownloadableParameters(this.ParameterDescriptors).ToList();

            //getting the data set as it is from now; it might have to be mapped on multiple devices
            IGlobalParameterDataSet globalBackupDataSet = this.GlobalEditDataSet.GetCopy(false);

            // Clearing happens after the backup copy is taken, so the backup still holds the
            // previous values when the new description is loaded.
            GlobalInstanceDataSet.ClearInternalStorage();

            //Loading device description file
            DeviceDescriptor deviceDescription;

            //Always load device description if compatibility between versions is broken. However if it is valid, use instance in working set
            if (this.CompatibilityVersion != compatibilityVersionOfConnectedDevice)
            {
                deviceDescription = mDeviceDescriptionXmlParser.LoadDeviceDescriptionFromXmlFile(deviceDescriptionFilePath);
            }
            else
            {
                deviceDescription = DeviceDescription;
            }
            // Restored values go into GlobalInstanceDataSet. GlobalEditDataSet and the state
            // managers are rebuilt here from the freshly initialised instance set, so they do not
            // carry the restored values.
            LoadDeviceDescription(deviceDescription, deviceInstances, compatibilityVersionOfConnectedDevice);

            var currentUpDownloadableParameters = GetUpDownloadableParameters(this.ParameterDescriptors).ToList();
          

            // A failed value does not abort the restore. Every failure message is collected and
            // reported once as a single error afterwards.
            RestoreDeviceDataSets(globalBackupDataSet, deviceInstancesMappingViewModel, previousUpDownloadableParameters, currentUpDownloadableParameters, out occurredExceptionsText, out nonExistingParametersText);

            // Each of the two texts is raised through OnError only when something was collected.
            // An exchange where every value maps cleanly therefore raises no error.
            if (!string.IsNullOrEmpty(occurredExceptionsText))
                mKernel.OnError(occurredExceptionsText);

            if (!string.IsNullOrEmpty(nonExistingParametersText))
                mKernel.OnError(mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_EXCHANGE_DEVICE_DESCRIPTION_PARAMETERS_DO_NOT_EXIST") + nonExistingParametersText);
        }

        /// <summary>
        /// 
        /// Restores the data sets for the passed device instances and checks whether the passed parameters still exist in the current description.
        /// 
        /// </summary>
        /// <param name="globalBackupDataSet">the data set to be restored on previous instances</param>
        /// <param name="deviceInstancesMappingViewModel">a view model holding the projection into new instances</param>
        /// <param name="oldParameters">the list of parameters whose values will be restored</param>
        /// <param name="newParameters">the list of the current device description parameters to check for valid parameter descriptors</param>
        /// <param name="occurredExceptionsText">writes the exception text in this variable if exceptions have to be thrown</param>
        /// <param name="nonExistingParametersText">writes the text regarding non existing parameters to handle them accordingly</param>
        private void RestoreDeviceDataSets(IGlobalParameterDataSet globalBackupDataSet, DeviceInstancesMappingViewModel deviceInstancesMappingViewModel, List<ParameterDescriptor> oldParameters, List<ParameterDescriptor> newParameters, out string occurredExceptionsText, out string nonExistingParametersText)
        {
            // Both outputs start empty so the caller can test them with string.IsNullOrEmpty.
            nonExistingParametersText = string.Empty;
            occurredExceptionsText = string.Empty;

            // The loop runs over the new DeviceInstances, which are sorted by DeviceDetection. A
            // backup is looked up for each new instance, not for each old one.
            for (int instanceCount = 0; instanceCount < this.DeviceInstances.Count; instanceCount++)
            {
                // A null mapping view model means every new instance takes the backup of the equal
                // instance directly.
                var isAutomaticMapping = deviceInstancesMappingViewModel == null;

                IParameterDataSet targetDataSet = GlobalInstanceDataSet.GetDeviceDataSet(DeviceInstances[instanceCount]);
                var backupDeviceDataSet = GetBackupDeviceDataSet(globalBackupDataSet, DeviceInstances[instanceCount], deviceInstancesMappingViewModel, isAutomaticMapping);

                // A null backup means the default data set was chosen for this instance. Its
                // target keeps the values set by Init, and it reports neither restore errors nor
                // missing parameters.
                if (backupDeviceDataSet != null)
                {
                    //Restore all parameter values as far as possible
                    foreach (ParameterDescriptor oldParameter in oldParameters)
                    {
                        // Old and new parameters are matched by the InternalId of their data
                        // object, not by Id or label. When several new parameters share that data
                        // object, the first one in menu order is used.
                        var newParameter = newParameters.FirstOrDefault(newParameter => newParameter.DataObject.InternalId == oldParameter.DataObject.InternalId);

                        if (newParameter != null)
                        {
                            try
                            {
                                targetDataSet.SetValue(newParameter.DataObject,
                                    backupDeviceDataSet.GetValue(oldParameter.DataObject));
                            }
                            catch (Exception ex)
                            {
                                occurredExceptionsText += ex.Message + Environment.NewLine;
                            }
                        }
                        //Handle parameters which do not exist any more and write text containing them to the return parameter (check for one instance is enough)
                        else
                        {
                            // Missing parameters depend only on the two descriptor lists, so they
                            // are collected for the first instance only, which avoids repeating
                            // each name once per device. If the first instance uses the default
                            // data set, the list stays empty.
                            if (instanceCount <= 0)
                            {
                                if (nonExistingParametersText != string.Empty)
                                {
                                    nonExistingParametersText += ", ";
                                }

                                // Each entry is quoted, with the internal id in hexadecimal. For
                                // example, Id "P1" with InternalId 255 and label "Flow" gives "P1
                                // (FF) Flow", and entries are joined with ", ".
                                nonExistingParametersText +=
                                    string.Format("\"{0} ({1:X}) {2}\"", oldParameter.Id, oldParameter.DataObject.InternalId, oldParameter.Label.Text.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the backup data set whose values should be written into deviceInstance, or null
        /// when the default data set is selected for it.
        /// </summary>
        private static IParameterDataSet GetBackupDeviceDataSet(IGlobalParameterDataSet globalBackupDataSet, DeviceInstance deviceInstance, DeviceInstancesMappingViewModel deviceInstancesMappingViewModel, bool isAutomaticMapping)
        {
            if (isAutomaticMapping) return globalBackupDataSet.GetDeviceDataSet(deviceInstance);

            // First throws InvalidOperationException when the view model has no item for this
            // detected instance. Every new instance must therefore appear in the mapping.
            var selectedDataSetItem = deviceInstancesMappingViewModel.DeviceInstanceMappingItemViewModels.First(x => x.DetectedDeviceInstance.Equals(deviceInstance));

            if (selectedDataSetItem.IsDefaultDataSetSelected)
                return null;

            // With manual mapping, a detected device can take the values of a different previous
            // instance, given by ProjectedDeviceInstance.
            return globalBackupDataSet.GetDeviceDataSet(selectedDataSetItem.ProjectedDeviceInstance);
        }

        public static IEnumerable<ParameterDescriptor> GetUpDownloadableParameters(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            // Only parameters whose data object allows up and download take part in Init and in a
            // description exchange.
            return parameterDescriptors.Where(parameter => parameter.DataObject.IsUpDownloadAllowed);
        }

        public static IEnumerable<ParameterDescriptor> GetParametersWithoutInfoNodes(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            return parameterDescriptors.Where(parameter => !(parameter is InfoNodeParameterDescriptor));
        }

        public static IEnumerable<ParameterDescriptor> GetParametersWithoutFunctions(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            return parameterDescriptors.Where(parameter => !(parameter is FunctionParameterDescriptor));
        }

        public static IEnumerable<FunctionParameterDescriptor> GetFunctionParametersOnly(
             IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            return parameterDescriptors.OfType<FunctionParameterDescriptor>();
        }

        public static IEnumerable<ParameterDescriptor> GetParametersWithoutFunctionsAndInfoNodes(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            return parameterDescriptors.Where(parameter => !(parameter is FunctionParameterDescriptor) && !(parameter is InfoNodeParameterDescriptor));
        }

        public static IEnumerable<InfoNodeParameterDescriptor> GetInfoNodeParametersOnly(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            return parameterDescriptors.OfType<InfoNodeParameterDescriptor>();
        }
        
        public static IEnumerable<DataObjectDescriptor> GetUpDownloadableDataObjects(IEnumerable<DataObjectDescriptor> dataObjectDescriptors)
        {
            return dataObjectDescriptors.Where(dataObject => dataObject.IsUpDownloadAllowed);
        }

        public static IEnumerable<DataObjectDescriptor> GetDataObjectsWithoutInfoNodes(IEnumerable<DataObjectDescriptor> dataObjectDescriptors)
        {
            return dataObjectDescriptors.Where(dataObject => !(dataObject is InfoNodeDataObjectDescriptor));
        }

        public static IEnumerable<DataObjectDescriptor> GetDataObjectsWithoutFunctions(IEnumerable<DataObjectDescriptor> dataObjectDescriptors)
        {
            return dataObjectDescriptors.Where(dataObject => !(dataObject is FunctionDataObjectDescriptor));
        }

        public static IEnumerable<FunctionDataObjectDescriptor> GetFunctionDataObjectsOnly(
            IEnumerable<DataObjectDescriptor> dataObjectDescriptors)
        {
            return dataObjectDescriptors.OfType<FunctionDataObjectDescriptor>();
        }

        public static IEnumerable<DataObjectDescriptor> GetDataObjectsWithoutFunctionsAndInfoNodes(IEnumerable<DataObjectDescriptor> dataObjectDescriptors)
        {
            return dataObjectDescriptors.Where(dataObject => !(dataObject is FunctionDataObjectDescriptor) && !(dataObject is InfoNodeDataObjectDescriptor));
        }

        public static IEnumerable<DeviceDataObject> GetDeviceDataObjectsWithoutFunctionsAndInfoNodes(IEnumerable<DeviceDataObject> deviceDataObjects)
        {
            return deviceDataObjects.Where(deviceDataObject => !(deviceDataObject.DataObjectDescriptor is FunctionDataObjectDescriptor) && !(deviceDataObject.DataObjectDescriptor is InfoNodeDataObjectDescriptor));
        }

        public static IEnumerable<DeviceDataObject> GetUpDownloadableDeviceDataObjects(IEnumerable<DeviceDataObject> deviceDataObjects)
        {
            return deviceDataObjects.Where(deviceDataObject => deviceDataObject.DataObjectDescriptor.IsUpDownloadAllowed);
        }

        /// <summary>
        /// 
        /// Looks for a parameter with the passed id in the current file-based device description.
        /// 
        /// </summary>
        /// <param name="id">the id of the desired parameter</param>
        /// <returns>The parameter with the desired id or null if the parameter is not existing</returns>
        public ParameterDescriptor GetParameter(string id)
        {
            // Returns the first match in menu order. Ids are compared with ordinal string
            // equality.
            return this.ParameterDescriptors.FirstOrDefault(parameter => parameter.Id == id);
        }

        /// <summary>
        /// 
        /// Looks for the ParameterDescriptionRef() of the parameter with the passed DataObject described
        /// by its internal id.
        /// 
        /// </summary>
        /// <param name="internalId">The internal id of the data object of the parameter to look for</param>
        /// <returns>Null if the parameter is not found, otherwise the desired ref object</returns>
        public ParameterDescriptor GetParameter(int internalId)
        {
            return this.ParameterDescriptors.FirstOrDefault(pd => pd.DataObject.InternalId == internalId);
        }

        /// <summary>
        /// 
        /// Looks for the ParameterDescriptionRef() of the parameter with the internal menu id passed.
        /// 
        /// </summary>
        /// <param name="internalMenuId">the internal menu id of the desired parameter</param>
        /// <returns>The parameter with the desired internal menu id or null if the parameter is not existing</returns>
        public ParameterDescriptor GetParameterByInternalMenuId(int internalMenuId)
        {
            return this.ParameterDescriptors.FirstOrDefault(x => x.InternalId == internalMenuId);
        }

        /// <summary>
        /// 
        /// Looks for an alert description with the passed id in the current file-based device description.
        /// 
        /// </summary>
        /// <param name="internalId">the internalId of the desired alert</param>
        /// <returns>The alert with the desired internalId or null if the alert is not existing</returns>
        public AlertDescriptor GetAlert(uint internalId)
        {
            // DeviceDescription is null until a description is loaded, so calling this earlier
            // throws NullReferenceException.
            return this.DeviceDescription.Alerts.FirstOrDefault(alertDescriptor => alertDescriptor.DataObject.InternalId == internalId);
        }

        /// <summary>
        /// 
        /// Returns the descriptor of the data object with the passed internal id.
        /// 
        /// </summary>
        /// <param name="internalId">the internal id of the requested data object</param>
        public DataObjectDescriptor GetDataObject(uint internalId)
        {
            // Null when no loaded data object has this internal id, and also before any load.
            return this.DataObjects.FirstOrDefault(dod => dod.InternalId == internalId);
        }

        /// <summary>
        /// 
        /// Returns only those data objects the parameter descriptors have been passed for.
        /// 
        /// </summary>
        /// <param name="parameterDescriptors">the parameter descriptors to get the data objects of</param>
        public IEnumerable<DataObjectDescriptor> GetDataObjects(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            var outputDataObjectDescriptors = new List<DataObjectDescriptor>();

            foreach (var parameterDescriptor in parameterDescriptors)
            {
                // Duplicates are removed through Contains, keeping the order of first appearance.
                // Parameters that share a data object yield it only once.
                if (!outputDataObjectDescriptors.Contains(parameterDescriptor.DataObject))
                    outputDataObjectDescriptors.Add(parameterDescriptor.DataObject);
            }

            return outputDataObjectDescriptors;
        }

        /// <summary>
        /// 
        /// Returns all QovComponentDataObjectDescriptors which are not function in and out parameters.
        /// This method is used for redundancy checking with function subcomponents only. For any other
        /// components all data objects are returned.
        /// 
        /// </summary>
        public IEnumerable<DataObjectDescriptor> GetDataObjectsWhichAreNotFromFunctionInAndOutParameters()
        {
            //Get all parameters which are not function in out out descriptors...
            var filteredParameters = GetParameterDescriptors(this.DataObjects).Where(parameter => !parameter.IsFunctionParameter);

            //...and return the data object descriptors which the data objects of the filtered parameters link
            return GetDataObjects(filteredParameters);
        }

        /// <summary>
        /// 
        /// Returns those ParameterDescriptors for all passed DataObjectDescriptors. There might be more than one 
        /// menu descriptor with the same data object assigned.
        /// 
        /// </summary>
        /// <param name="dataObjects">the selected DataObjectDescriptors</param>
        /// <returns>The linked parameter descriptors</returns>
        public IEnumerable<ParameterDescriptor> GetParameterDescriptors(IEnumerable<DataObjectDescriptor> dataObjects)
        {
            var refDict = new List<ParameterDescriptor>();

            foreach (var dataObject in dataObjects)
            {
                // The == operator is used to find every parameter bound to the data object, since
                // several menu entries may share one.
                refDict.AddRange(this.ParameterDescriptors.Where(x => x.DataObject == dataObject));
            }

            return refDict;
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            // Only the instance set is cleared. The edit set and the state managers are left as
            // they are.
            if (GlobalInstanceDataSet != null)
            {
                GlobalInstanceDataSet.ClearInternalStorage();
            }
        }

        #endregion
    }
}
