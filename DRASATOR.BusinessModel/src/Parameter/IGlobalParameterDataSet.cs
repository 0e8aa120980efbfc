/*
 * Declares a parameter data set that holds values for several device instances at once. Init
 * supplies the logic factory, descriptors and device instances. Values are then read, written,
 * validated and compared per DeviceInstance, and GetDeviceDataSet returns an IParameterDataSet for
 * one device. A set can be copied and has a Parent; modified values can be saved into another
 * global set or undone, and change callbacks are registered and removed per owner object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Util;

namespace DRASATOR.BusinessModel.Parameter
{
    public interface IGlobalParameterDataSet : IParameterDataSetBase
    {
        event Ixmetia.DTMKit.DeviceDescription.DataSetStateChangedEventHandler DataSetStateChangedEvent;
        event EventHandler BeforeModifiedParametersWereUndone;
        DataSetState DataSetState { get; }
        IGlobalParameterDataSet Parent { get; }
        string ValidityInfo { get; }
        void Init(IParameterLogicFactory parameterLogicFactory, List<DataObjectDescriptor> dataObjectDescriptors, IEnumerable<ParameterDescriptor> parameterDescriptors, List<DeviceInstance> deviceInstances);
        bool Compare(IGlobalParameterDataSet comparisonDataSet, DeviceInstance deviceInstance = null);
        void ClearInternalStorage();
        bool ExistUnsavedParameters(DeviceInstance deviceInstance = null);
        IGlobalParameterDataSet GetCopy(bool propagateChangedValuesToChildDataSet);
        IParameterDataSet GetDeviceDataSet(DeviceInstance deviceInstance);
        /// <summary>
        /// Value access always names the device instance. Compare, ExistUnsavedParameters,
        /// IsDataSetValid and the save and undo members take it only as an optional argument that
        /// defaults to null.
        /// </summary>
        object GetValue(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance);
        string GetDisplayValue(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance);
        string GetCultureInvariantDisplayValue(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance);
        void SetDisplayValue(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, string displayValue);
        void SetValue(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance, object value);
        /// <summary>
        /// Values arrive in three forms: a typed object through SetValue, a display string through
        /// SetDisplayValue, and a device string through SetValueFromDevice.
        /// </summary>
        void SetValueFromDevice(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance, string deviceValue);
        /// <summary>
        /// The second overload also names the unit the display value is written in; both return a
        /// text through invalidText.
        /// </summary>
        bool IsDisplayValueValid(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, string displayValue, out string invalidText);
        bool IsDisplayValueValid(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, string displayValue, UnitDescriptor unit, out string invalidText);
        bool IsDataSetValid(out string invalidDataObjectsText, DeviceInstance deviceInstance = null);
        bool AreDependenciesFulfilled(DependenciesDescriptor dependenciesDescriptor, DeviceInstance deviceInstance);
        IEnumerable<DataObjectDescriptor> GetInvalidDataObjects(IEnumerable<DataObjectDescriptor> dataObjectDescriptors, DeviceInstance deviceInstance);
        IEnumerable<DataObjectDescriptor> GetValidDataObjects(IEnumerable<DataObjectDescriptor> dataObjectDescriptors, DeviceInstance deviceInstance);
        /// <summary>
        /// Modification is judged against the parent data set passed in, which need not be the one
        /// in Parent.
        /// </summary>
        bool IsDataObjectValueModified(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance, IGlobalParameterDataSet parentDataSet);
        UnitDescriptor GetUnit(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance);
        UnitDescriptor GetUnit(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, string unitName);
        /// <summary>
        /// A registration is a condition over the changed descriptor and device plus a callback
        /// with the same two arguments; UnregisterForChange takes the object that was given as
        /// registeredObject.
        /// </summary>
        void RegisterForChange(object registeredObject, Func<DataObjectDescriptor, DeviceInstance, bool> executeCondition, Action<DataObjectDescriptor, DeviceInstance> callback);
        void UnregisterForChange(object objectToUnregister);
        /// <summary>
        /// SaveTo takes an explicit list of data objects, while SaveAllModifiedTo takes none; both
        /// name a destination global set and return bool.
        /// </summary>
        bool SaveTo(IGlobalParameterDataSet globalDestinationDataSet, List<DataObjectDescriptor> dataObjects, DeviceInstance deviceInstance = null);
        bool SaveAllModifiedTo(IGlobalParameterDataSet globalDestinationDataSet, DeviceInstance deviceInstance = null);
        void UndoModifiedParameters(DeviceInstance deviceInstance = null);
    }
}
