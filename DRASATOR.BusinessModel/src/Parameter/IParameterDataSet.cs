/*
 * Declares the single-device counterpart of the global parameter data set. It has the same
 * reading, writing, validating, comparing, saving and undoing members but no DeviceInstance
 * arguments. The device it covers and the global set it belongs to are exposed as properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel.Parameter
{
    public interface IParameterDataSet
    {
        event EventHandler BeforeModifiedParametersWereUndone;
        event DataSetStateChangedEventHandler DataSetStateChangedEvent;
        DataSetState DataSetState { get; }
        string ValidityInfo { get; }
        IParameterDataSet Parent { get; }
        /// <summary>
        /// GlobalParameterDataSet and DeviceInstance tie this set to one device of a global set,
        /// the reverse of GetDeviceDataSet on the global interface.
        /// </summary>
        IGlobalParameterDataSet GlobalParameterDataSet { get; }
        DeviceInstance DeviceInstance { get; }
        bool Compare(IParameterDataSet comparisonDataSet);
        bool ExistUnsavedParameters();
        object GetValue(DataObjectDescriptor dataObjectDescriptor);
        string GetDisplayValue(ParameterDescriptor parameterDescriptor);
        string GetCultureInvariantDisplayValue(ParameterDescriptor parameterDescriptor);
        void SetDisplayValue(ParameterDescriptor parameterDescriptor, string displayValue);
        void SetValueFromDevice(DataObjectDescriptor dataObjectDescriptor, string deviceValue);
        void SetValue(DataObjectDescriptor dataObjectDescriptor, object value);
        bool IsDisplayValueValid(ParameterDescriptor parameterDescriptor, string displayValue, out string invalidText);
        bool IsDisplayValueValid(ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText);
        bool IsDataSetValid(out string invalidDataObjectsText);
        bool AreDependenciesFulfilled(DependenciesDescriptor dependenciesDescriptor);
        IEnumerable<DataObjectDescriptor> GetInvalidDataObjects(IEnumerable<DataObjectDescriptor> dataObjects);
        IEnumerable<DataObjectDescriptor> GetValidDataObjects(IEnumerable<DataObjectDescriptor> dataObjects);
        /// <summary>
        /// Modification can be checked for a ParameterDescriptor or for any DataObjectDescriptor,
        /// each against a given parent set.
        /// </summary>
        bool IsDataObjectValueModified(ParameterDescriptor parameterDescriptor, IParameterDataSet parentDataSet);
        bool IsDataObjectValueModified(DataObjectDescriptor dataObjectDescriptor, IParameterDataSet parentDataSet);
        UnitDescriptor GetUnit(ParameterDescriptor parameterDescriptor);
        UnitDescriptor GetUnit(ParameterDescriptor parameterDescriptor, string unitName);
        /// <summary>
        /// The condition is a Predicate over the descriptor alone and the callback receives only
        /// the descriptor, because DeviceInstance already fixes the device for this set.
        /// </summary>
        void RegisterForChange(object registeredObject, Predicate<DataObjectDescriptor> executeCondition, Action<DataObjectDescriptor> callback);
        void UnregisterForChange(object objectToUnregister);
        /// <summary>
        /// SaveTo accepts any IEnumerable of descriptors here, where the global version requires a
        /// List.
        /// </summary>
        bool SaveTo(IParameterDataSet destinationDataSet, IEnumerable<DataObjectDescriptor> dataObjectDescriptors);
        bool SaveAllModifiedTo(IParameterDataSet destinationDataSet);
        void UndoModifiedParameters();
    }
}
