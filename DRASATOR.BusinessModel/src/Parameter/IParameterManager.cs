/*
 * Declares the central parameter store of a device description. It covers the state manager per
 * device instance, the read-only lists of data objects, parameters, function parameters, online
 * actions and device instances, the two global data sets and the logic factory. It also covers
 * loading or exchanging the description and lookups by id. FunctionDialogViewModel indexes
 * StateManagerByDeviceInstance with its edit data set's DeviceInstance to reach the
 * write-dependency manager.
 */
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

    public interface IParameterManager
    {
        /// <summary>
        /// Keyed by device instance, so a caller's instance must be among the keys before it asks
        /// for that device's states.
        /// </summary>
        ReadOnlyDictionary<DeviceInstance, IStateManager> StateManagerByDeviceInstance { get; }
        ReadOnlyCollection <DataObjectDescriptor> DataObjects { get; }
        ReadOnlyCollection <ParameterDescriptor> ParameterDescriptors { get; }
        ReadOnlyCollection<FunctionParameterDescriptor> FunctionParameterObjects { get; }
        ReadOnlyCollection<OnlineActionDescriptor> OnlineActions { get; }
        ReadOnlyCollection<DeviceInstance> DeviceInstances { get; }
        IGlobalParameterDataSet GlobalInstanceDataSet { get; }
        IGlobalParameterDataSet GlobalEditDataSet { get; }
        DeviceDescriptor DeviceDescription { get; }
        IParameterLogicFactory ParameterLogicFactory { get; }
        string CompatibilityVersion { get; }
        /// <summary>
        /// Takes an already parsed DeviceDescriptor, while ExchangeDeviceDescription takes a file
        /// path plus a mapping view model for the device instances.
        /// </summary>
        void LoadDeviceDescription(DeviceDescriptor deviceDescription, List<DeviceInstance> deviceInstances, string compatibilityVersion);
        void ExchangeDeviceDescription(string deviceDescriptionFilePath, DeviceInstancesMappingViewModel deviceInstancesMappingViewModel, List<DeviceInstance> deviceInstances, string compatibilityVersionOfConnectedDevice);
        ParameterDescriptor GetParameter(string id);
        /// <summary>
        /// Parameters are looked up by string id, by int internal id or by internal menu id. Alerts
        /// and data objects use uint internal ids instead.
        /// </summary>
        ParameterDescriptor GetParameter(int internalId);
        ParameterDescriptor GetParameterByInternalMenuId(int internalMenuId);
        AlertDescriptor GetAlert(uint internalId);
        DataObjectDescriptor GetDataObject(uint internalId);
        IEnumerable<DataObjectDescriptor> GetDataObjects(IEnumerable<ParameterDescriptor> parameterDescriptors);
        IEnumerable<DataObjectDescriptor> GetDataObjectsWhichAreNotFromFunctionInAndOutParameters();
        IEnumerable<ParameterDescriptor> GetParameterDescriptors(IEnumerable<DataObjectDescriptor> dataObjects);
        /// <summary>
        /// Declared as a plain member rather than inherited from IDisposable, so callers invoke it
        /// explicitly; a using statement on an IParameterManager reference does not compile.
        /// </summary>
        void Dispose();
    }
}
