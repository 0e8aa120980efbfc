namespace DRASATOR.BusinessModel.Parameter
{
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

    /// <summary>Model class for ParameterDataSet.</summary>
    public class ParameterDataSet : RemotingObject, IParameterDataSet, IParameterDataSetBase
    {
        /// <summary>Initializes a new instance of the <see cref="ParameterDataSet"/> class.</summary>
        /// <param name="deviceInstance">The device instance.</param>
        /// <param name="globalParameterDataSet">DataSet for global DataObjects which are valid for all devices.</param>
        /// <param name="parentDataSet">The parent dataset.</param>
        public ParameterDataSet(DeviceInstance deviceInstance, IGlobalParameterDataSet globalParameterDataSet, IParameterDataSet parentDataSet = null)
        {
            this.DeviceInstance = deviceInstance;
            this.GlobalParameterDataSet = globalParameterDataSet;
            // Parent is only kept here; none of the comparison or save methods below use it, and
            // they take an explicit data set argument instead.
            this.Parent = parentDataSet;
        }

        /// <summary>Occurs before the modified parameters are going to be undone.</summary>
        public event EventHandler BeforeModifiedParametersWereUndone;

        /// <summary>Occurs when data set state has been changed.</summary>
        public event DataSetStateChangedEventHandler DataSetStateChangedEvent;

        /// <summary>Gets the state of the data set.</summary>
        /// <value>The state of the data set.</value>
        public DataSetState DataSetState
        {
            get
            {
                // State and validity info come from the shared global set, so they are the same
                // for every device and not only for this one.
                return this.GlobalParameterDataSet.DataSetState;
            }
        }

        /// <summary>Gets validation message. It is listed in parameter manager.</summary>
        /// <value>Information about the parameter validity.</value>
        public string ValidityInfo
        {
            get
            {
                return this.GlobalParameterDataSet.ValidityInfo;
            }
        }

        /// <summary>Gets the parents dataset of this PDS.</summary>
        /// <value>The parents dataset of this PDS.</value>
        public IParameterDataSet Parent { get; private set; }

        /// <summary>Gets the global parameter data set.</summary>
        /// <value>The DataSet for global data objects which are valid for all devices.</value>
        public IGlobalParameterDataSet GlobalParameterDataSet { get; private set; }

        /// <summary>Gets the device instance.</summary>
        /// <value>The device instance.</value>
        public DeviceInstance DeviceInstance { get; private set; }

        /// <summary>Compares with the specified data set.</summary>
        /// <param name="comparisonDataSet">The other data set.</param>
        /// <returns>
        /// True if the parameter values are all equal.
        /// </returns>
        public bool Compare(IParameterDataSet comparisonDataSet)
        {
            // Only the global set of the other data set is used, and this set's device instance is
            // used for both sides, so the other set's own device instance is ignored.
            return this.GlobalParameterDataSet.Compare(comparisonDataSet.GlobalParameterDataSet, this.DeviceInstance);
        }

        /// <summary>Returns true if unsaved parameters exist.</summary>
        /// <returns>True if there are unsaved parameters.</returns>
        public bool ExistUnsavedParameters()
        {
            return this.GlobalParameterDataSet.ExistUnsavedParameters(this.DeviceInstance);
        }

        /// <summary>Gets the internal value of the data object.</summary>
        /// <param name="dataObjectDescriptor">The data object to request the value for.</param>
        /// <returns>The internal value of the data object.</returns>
        public object GetValue(DataObjectDescriptor dataObjectDescriptor)
        {
            return this.GlobalParameterDataSet.GetValue(dataObjectDescriptor, this.DeviceInstance);
        }

        /// <summary>Gets the display value of the parameter.</summary>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <returns>The display value.</returns>
        public string GetDisplayValue(ParameterDescriptor parameterDescriptor)
        {
            return this.GlobalParameterDataSet.GetDisplayValue(parameterDescriptor, this.DeviceInstance);
        }

        /// <summary>Gets the display value of the parameter in invariant culture (Decimal seperator is '.').</summary>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <returns>The localized display value.</returns>
        public string GetCultureInvariantDisplayValue(ParameterDescriptor parameterDescriptor)
        {
            return this.GlobalParameterDataSet.GetCultureInvariantDisplayValue(parameterDescriptor, this.DeviceInstance);
        }

        /// <summary>Sets the display value of the parameter.</summary>
        /// <param name="parameterDescriptor">The parameter to set the value for.</param>
        /// <param name="displayValue">The display value to set.</param>
        public void SetDisplayValue(ParameterDescriptor parameterDescriptor, string displayValue)
        {
            this.GlobalParameterDataSet.SetDisplayValue(parameterDescriptor, this.DeviceInstance, displayValue);
        }

        /// <summary>Sets from device.</summary>
        /// <param name="dataObjectDescriptor">The data object to set.</param>
        /// <param name="deviceValue">The device value as string.</param>
        public void SetValueFromDevice(DataObjectDescriptor dataObjectDescriptor, string deviceValue)
        {
            this.GlobalParameterDataSet.SetValueFromDevice(dataObjectDescriptor, this.DeviceInstance, deviceValue);
        }

        /// <summary>Sets the value of the data object.</summary>
        /// <param name="dataObjectDescriptor">The data object descriptor to set the value for.</param>
        /// <param name="value">The value to set.</param>
        public void SetValue(DataObjectDescriptor dataObjectDescriptor, object value)
        {
            this.GlobalParameterDataSet.SetValue(dataObjectDescriptor, this.DeviceInstance, value);
        }

        /// <summary>Determines whether the provided display value is valid for the parameter.</summary>
        /// <param name="parameterDescriptor">The parameter descriptor whose value should be checked.</param>
        /// <param name="displayValue">The display value.</param>
        /// <param name="invalidText">The formatted text containing validation errors.</param>
        /// <returns>True if the provided value is valid.</returns>
        public bool IsDisplayValueValid(ParameterDescriptor parameterDescriptor, string displayValue, out string invalidText)
        {
            // A null unit means the value is checked without a unit conversion.
            return this.IsDisplayValueValid(parameterDescriptor, displayValue, null, out invalidText);
        }

        /// <summary>Determines whether the provided display value and unit is valid for the parameter.</summary>
        /// <param name="parameterDescriptor">The parameter descriptor whose value should be checked.</param>
        /// <param name="displayValue">The display value.</param>
        /// <param name="unit">The unit of the display value.</param>
        /// <param name="invalidText">The formatted text containing validation errors.</param>
        /// <returns>True if the combination of value and unit is valid.</returns>
        public bool IsDisplayValueValid(ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText)
        {
            return this.GlobalParameterDataSet.IsDisplayValueValid(parameterDescriptor, this.DeviceInstance, displayValue, unit, out invalidText);
        }

        /// <summary>Determines whether all current values of the data objects are valid.</summary>
        /// <param name="invalidDataObjectsText">If set to false the formatted string containing the invalid data objects.</param>
        /// <returns>True if the whole data set is valid.</returns>
        public bool IsDataSetValid(out string invalidDataObjectsText)
        {
            // The out parameter comes first here, while the global set receives the device
            // instance after it.
            return this.GlobalParameterDataSet.IsDataSetValid(out invalidDataObjectsText, this.DeviceInstance);
        }

        /// <summary>Checks if the dependencies are fulfilled, e.g. relevant data objects are valid.</summary>
        /// <param name="dependenciesDescriptor">The dependency descriptor.</param>
        /// <returns>True if all dependencies are fulfilled; otherwise false.</returns>
        public bool AreDependenciesFulfilled(DependenciesDescriptor dependenciesDescriptor)
        {
            return this.GlobalParameterDataSet.AreDependenciesFulfilled(dependenciesDescriptor, this.DeviceInstance);
        }

        /// <summary>Retrieves all invalid data objects which are contained in the given data objects.</summary>
        /// <param name="dataObjects">The date objects to check.</param>
        /// <returns>All invalid data objects.</returns>
        public IEnumerable<DataObjectDescriptor> GetInvalidDataObjects(IEnumerable<DataObjectDescriptor> dataObjects)
        {
            return this.GlobalParameterDataSet.GetInvalidDataObjects(dataObjects, this.DeviceInstance);
        }

        /// <summary>Gets all valid data objects from the given data objects.</summary>
        /// <param name="dataObjects">The data objects to check.</param>
        /// <returns>All valid data objects.</returns>
        public IEnumerable<DataObjectDescriptor> GetValidDataObjects(IEnumerable<DataObjectDescriptor> dataObjects)
        {
            return this.GlobalParameterDataSet.GetValidDataObjects(dataObjects, this.DeviceInstance);
        }

        /// <summary>Checks if the data object is modified compared to the given dataset.</summary>
        /// <param name="parameterDescriptor">The parameter of the data object.</param>
        /// <param name="parentDataSet">The parent data set to compare.</param>
        /// <returns>True if the data object is modified.</returns>
        public bool IsDataObjectValueModified(ParameterDescriptor parameterDescriptor, IParameterDataSet parentDataSet)
        {
            // A parameter is compared by its underlying data object, so two parameters that share
            // a data object give the same result.
            return this.IsDataObjectValueModified(parameterDescriptor.DataObject, parentDataSet);
        }

        /// <summary>Checks if the data object is modified compared to the given dataset.</summary>
        /// <param name="dataObjectDescriptor">The data object descriptor to check.</param>
        /// <param name="parentDataSet">The parent data set to compare.</param>
        /// <returns>True if the data object is modified.</returns>
        public bool IsDataObjectValueModified(DataObjectDescriptor dataObjectDescriptor, IParameterDataSet parentDataSet)
        {
            // The parent argument must not be null, because its global set is read directly; a
            // null parent throws NullReferenceException.
            return this.GlobalParameterDataSet.IsDataObjectValueModified(dataObjectDescriptor, this.DeviceInstance, parentDataSet.GlobalParameterDataSet);
        }

        /// <summary>Returns the first unit of the given unit descriptor, that has a conversion to the current value's unit. i.e. calibrated AI and AO. May return null, if both units are equal.</summary>
        /// <param name="parameterDescriptor">The descriptor to get the unit for.</param>
        /// <returns>The unit related to the current value, null if no conversion is possible.</returns>
        public UnitDescriptor GetUnit(ParameterDescriptor parameterDescriptor)
        {
            return this.GlobalParameterDataSet.GetUnit(parameterDescriptor, this.DeviceInstance);
        }

        /// <summary>Get's the unit for the given data object from its alternative. May return null, if both units are equal.</summary>
        /// <param name="parameterDescriptor">The data object to get the unit for.</param>
        /// <param name="unitName">The unit name to use.</param>
        /// <returns>The unit related to the current value and the given unit name, null if no conversion is possible.</returns>
        public UnitDescriptor GetUnit(ParameterDescriptor parameterDescriptor, string unitName)
        {
            return this.GlobalParameterDataSet.GetUnit(parameterDescriptor, this.DeviceInstance, unitName);
        }

        /// <summary>Registers an object for change of a specific data object.</summary>
        /// <param name="registeredObject">The object to register.</param>
        /// <param name="executeCondition">The condition when to execute the action.</param>
        /// <param name="callback">The action to execute.</param>
        public void RegisterForChange(object registeredObject, Predicate<DataObjectDescriptor> executeCondition, Action<DataObjectDescriptor> callback)
        {
            // The caller's single-argument predicate is wrapped with a device filter, because
            // change notifications from the shared global set arrive for every device.
            Func<DataObjectDescriptor, DeviceInstance, bool> localExecuteCondition = (dataObject, deviceInstance) =>
            {
                // Check whether the event raised from our DeviceInstance or whether the data object is domain wide.
                bool deviceInstanceCondition = deviceInstance == this.DeviceInstance || dataObject.Domain == Domain.Global;
                // The caller's condition is only evaluated after the device check succeeds, so it
                // never sees changes from other devices' local data objects.
                return deviceInstanceCondition && executeCondition(dataObject);
            };
            // The device instance is dropped here, so the callback cannot tell which device raised
            // a global change.
            Action<DataObjectDescriptor, DeviceInstance> localCallback = (dataObject, deviceInstance) => { callback.Invoke(dataObject); };

            // Registration happens on the shared global set under registeredObject, so
            // unregistering through any data set on the same global set removes it.
            this.GlobalParameterDataSet.RegisterForChange(registeredObject, localExecuteCondition, localCallback);
        }

        /// <summary>Unregisters the object for change.</summary>
        /// <param name="objectToUnregister">The object to unregister.</param>
        public void UnregisterForChange(object objectToUnregister)
        {
            // Every registration stored under this object is removed, not only those made through
            // this data set.
            this.GlobalParameterDataSet.UnregisterForChange(objectToUnregister);
        }

        /// <summary>Saves the given data object descriptors to the destination dataset.</summary>
        /// <param name="destinationDataSet">The destination data set.</param>
        /// <param name="dataObjectDescriptors">The data objects to save.</param>
        /// <returns>True if all data objects are valid before saving them.</returns>
        public bool SaveTo(IParameterDataSet destinationDataSet, IEnumerable<DataObjectDescriptor> dataObjectDescriptors)
        {
            // The descriptor sequence is materialised once with ToList, so a lazy query is
            // enumerated only a single time during the save.
            return this.GlobalParameterDataSet.SaveTo(destinationDataSet.GlobalParameterDataSet, dataObjectDescriptors.ToList(), this.DeviceInstance);
        }

        /// <summary>Saves all modified values to the specified destination dataset.</summary>
        /// <param name="destinationDataSet">The destination data set.</param>
        /// <returns>True if all data objects are valid before saving them.</returns>
        public bool SaveAllModifiedTo(IParameterDataSet destinationDataSet)
        {
            // The save writes into the destination's global set, using this data set's device
            // instance to choose which values are saved.
            return this.GlobalParameterDataSet.SaveAllModifiedTo(destinationDataSet.GlobalParameterDataSet, this.DeviceInstance);
        }

        /// <summary>Undoes all modified parameters.</summary>
        public void UndoModifiedParameters()
        {
            // BeforeModifiedParametersWereUndone and DataSetStateChangedEvent are declared above
            // but never raised in this class; undoing is left entirely to the global set.
            this.GlobalParameterDataSet.UndoModifiedParameters(this.DeviceInstance);
        }
    }
}
