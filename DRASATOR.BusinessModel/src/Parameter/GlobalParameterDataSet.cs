/*
 * Holds the working values of a device description's data objects for a set of devices. Each value
 * is keyed by descriptor and device, except global-domain descriptors, which are stored once under
 * the directly connected device and match any device on lookup. Init must run first: it sets the
 * logic factory and device list, creates one device data set per device and fills every entry with
 * its descriptor default. SetValue and the calls that lead to it revalidate the affected objects,
 * update DataSetState, raise state events and run registered change callbacks. GetCopy makes a
 * child linked back through Parent, which the save, undo and unsaved-change checks compare or copy
 * against.
 */
using System;
using String = System.String;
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
    public class GlobalParameterDataSet : RemotingObject, IGlobalParameterDataSet, IParameterDataSetBase
    {
        /// <summary>
        /// Registered parameters. Validation and dependent-object lookups scan this list, and a
        /// data object with no parameter here is never added to the invalid list.
        /// </summary>
        private readonly List<ParameterDescriptor> mParameterDescriptors;
        private readonly List<DataObjectDescriptor> mDataObjectDescriptors;

        /// <summary>
        /// The stored value for each data object and device. Every read and write of this
        /// dictionary takes mLockObject; the descriptor and callback lists are used without it.
        /// </summary>
        private readonly Dictionary<DeviceDataObject, Object> mValueByDeviceDataObject;
        /// <summary>
        /// Change callbacks, in registration order. RaiseRegisteredCallbacks offers each of them
        /// every SetValue.
        /// </summary>
        private readonly List<ParameterChangeAction> mParameterChangeActions;
        /// <summary>
        /// Data objects whose last check failed. CheckValidity maintains this list, DataSetState is
        /// derived from whether it is empty, and IsDataSetValid builds its report from it.
        /// </summary>
        private readonly List<DeviceDataObject> mInvalidDeviceDataObjects;
        private readonly Protector mProtector = new Protector();

        private readonly object mLockObject = new object();

        private IParameterLogicFactory mParameterLogicFactory;

        private List<DeviceInstance> mDeviceInstances;
        /// <summary>
        /// The device that global-domain entries are stored under. InitInternal sets it to the
        /// first device flagged as directly connected.
        /// </summary>
        private DeviceInstance mDirectlyConnectedDeviceInstance;

        /// <summary>
        /// One device data set per device, which the parameter logic receives as context.
        /// GetDeviceDataSet looks devices up here.
        /// </summary>
        private readonly List<IParameterDataSet> mDeviceDataSets;

        /// <summary>
        /// A null parent gives a root data set. GetCopy passes itself, and ExistUnsavedParameters
        /// and UndoModifiedParameters need that link.
        /// </summary>
        public GlobalParameterDataSet(IGlobalParameterDataSet parentDataSet = null)
        {
            Parent = parentDataSet;

            mDeviceDataSets = new List<IParameterDataSet>();
            mParameterChangeActions = new List<ParameterChangeAction>();
            mValueByDeviceDataObject = new Dictionary<DeviceDataObject, Object>();
            mParameterDescriptors = new List<ParameterDescriptor>();
            mDataObjectDescriptors = new List<DataObjectDescriptor>();
            mInvalidDeviceDataObjects = new List<DeviceDataObject>();
        }

        public event Ixmetia.DTMKit.DeviceDescription.DataSetStateChangedEventHandler DataSetStateChangedEvent;

        /// <summary>
        /// Raised only by UndoModifiedParameters, before the parent's values are copied back.
        /// </summary>
        public event EventHandler BeforeModifiedParametersWereUndone;

        private DataSetState mDataSetState;
        public DataSetState DataSetState
        {
            get { return mDataSetState; }
            // Only CheckValidity assigns this. The setter raises no event; CheckValidity calls
            // OnDataSetStateChanged itself.
            private set
            {
                if (value != mDataSetState)
                    mDataSetState = value;
            }
        }

        /// <summary>
        /// Gets the Parent <see cref="IGlobalParameterDataSet"/>.
        /// </summary>
        /// <remarks>
        /// May be null if there is no Parent.
        /// </remarks>
        public IGlobalParameterDataSet Parent { get; private set; }

        /// <summary>
        /// Runs the full IsDataSetValid check over all devices on every read and returns only the
        /// message text. That text is empty when nothing fails.
        /// </summary>
        public string ValidityInfo
        {
            get
            {
                string invalidDataObjectsText;
                IsDataSetValid(out invalidDataObjectsText);

                return invalidDataObjectsText;
            }
        }

        /// <summary>
        /// Adds a dictionary entry holding the descriptor's default. Int and UInt defaults are
        /// stored as double, so a default of 5 becomes 5.0, and later Equals comparisons see a
        /// double. Array and list defaults get a new array or list, so editing the stored value
        /// leaves the descriptor's defaults unchanged.
        /// </summary>
        private void CreateDeviceDataObject(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            if (dataObjectDescriptor == null)
                throw new ArgumentNullException("dataObjectDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            lock (mLockObject)
            {
                DeviceDataObject deviceDataObject = new DeviceDataObject(dataObjectDescriptor, deviceInstance);

                if (dataObjectDescriptor is UIntDataObjectDescriptor || dataObjectDescriptor is IntDataObjectDescriptor)
                {
                    mValueByDeviceDataObject.Add(deviceDataObject, Convert.ToDouble(dataObjectDescriptor.DefaultValue));
                }
                else if (dataObjectDescriptor is UIntArrayDataObjectDescriptor uIntArrayDataObjectDescriptor)
                {
                    mValueByDeviceDataObject.Add(deviceDataObject, uIntArrayDataObjectDescriptor.DefaultArrayElements.ToArray());
                }
                else if (dataObjectDescriptor is ListDataObjectDescriptor listDataObjectDescriptor)
                {
                    List<UInt16> clone = new List<UInt16>(listDataObjectDescriptor.DefaultElements);
                    mValueByDeviceDataObject.Add(deviceDataObject, clone);
                }
                else
                {
                    mValueByDeviceDataObject.Add(deviceDataObject, dataObjectDescriptor.DefaultValue);
                }
            }
        }

        private void AddDataObjectDescriptor(DataObjectDescriptor dataObjectDescriptor)
        {
            if (dataObjectDescriptor == null)
                throw new ArgumentNullException("dataObjectDescriptor");

            if (!mDataObjectDescriptors.Contains(dataObjectDescriptor))
                mDataObjectDescriptors.Add(dataObjectDescriptor);
        }

        private void AddParameterDescriptor(ParameterDescriptor parameterDescriptor)
        {
            if (parameterDescriptor == null)
                throw new ArgumentNullException("parameterDescriptor");

            if (!mParameterDescriptors.Contains(parameterDescriptor))
                mParameterDescriptors.Add(parameterDescriptor);
        }

        /// <summary>
        /// FirstOrDefault on key/value pairs yields a default pair with a null Key when nothing
        /// matches, so the Key is tested rather than the pair. Any entry of a global descriptor
        /// matches whatever device is passed.
        /// </summary>
        private KeyValuePair<DeviceDataObject, object> GetDeviceDataObjectValuePair(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            if (dataObjectDescriptor == null)
                throw new ArgumentNullException("dataObjectDescriptor");

            KeyValuePair<DeviceDataObject, object> deviceDataObjectValuePair;

            lock (mLockObject)
            {
                deviceDataObjectValuePair =
                    mValueByDeviceDataObject.FirstOrDefault(
                        x =>
                        x.Key.DataObjectDescriptor == dataObjectDescriptor &&
                        (x.Key.DeviceInstance == deviceInstance ||
                         dataObjectDescriptor.Domain == Domain.Global));
            }

            if (deviceDataObjectValuePair.Key == null)
                throw new KeyNotFoundException(
                    string.Format("The requested data object descriptor '{0}: ", dataObjectDescriptor.InternalId) +
                    dataObjectDescriptor.Name + "' for the device with serial number '" + deviceInstance.SerialNumber +
                    "' could not be found in the data set.");

            return deviceDataObjectValuePair;
        }

        /// <summary>
        /// Same match rule as GetDeviceDataObjectValuePair, but it returns only the key. GetValue
        /// and SetValue then index the dictionary with that key.
        /// </summary>
        private DeviceDataObject GetDeviceDataObject(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            DeviceDataObject deviceDataObject;

            lock (mLockObject)
            {
                deviceDataObject = mValueByDeviceDataObject.Keys.FirstOrDefault(x => x.DataObjectDescriptor == dataObjectDescriptor && (x.DeviceInstance == deviceInstance || dataObjectDescriptor.Domain == Domain.Global));
            }

            if (deviceDataObject == null)
                throw new KeyNotFoundException(
                    string.Format("The requested data object descriptor '{0}: ", dataObjectDescriptor.InternalId) +
                    dataObjectDescriptor.Name + "' for the device with serial number '" + deviceInstance.SerialNumber +
                    "' could not be found in the data set.");

            return deviceDataObject;
        }

        /// <summary>
        /// Combines one dependency's conditions. Each condition reads the value of the data object
        /// it depends on and asks that object's logic whether it is fulfilled. With And, the first
        /// false returns false. With Or, the first true returns true, and if none is true the last
        /// result, false, is returned. Never returns false on the first condition. With no
        /// conditions the loop never runs and the result is true for any link type.
        /// </summary>
        private bool AreConditionsFulfilled(DependencyDescriptor dependency, DeviceInstance deviceInstance)
        {
            bool result = true;

            foreach (var condition in dependency.Conditions)
            {
                if (dependency.LinkType == DependencyLinkType.Never)
                    return false;

                var dataObjectValue = GetValue(condition.DependentOnDataObject, deviceInstance);
                IParameterLogic paramLogic = mParameterLogicFactory.GetParameterLogic<IParameterLogic>(condition.DependentOnDataObject);

                IParameterDataSet deviceDataSet = GetDeviceDataSet(deviceInstance);

                if (dependency.LinkType == DependencyLinkType.And)
                {
                    result &= paramLogic.IsDependencyFulfilled(deviceDataSet, condition, dataObjectValue);
                    if (!result)
                        return false;
                }
                else if (dependency.LinkType == DependencyLinkType.Or)
                {
                    result = paramLogic.IsDependencyFulfilled(deviceDataSet, condition, dataObjectValue);
                    if (result)
                        return true;
                }
                else
                    throw new ArgumentOutOfRangeException(string.Format("LinkType '{0}' is not supported for method 'AreConditionsFulfilled'", Enum.GetName(typeof(DependencyLinkType), dependency.LinkType)));
            }

            return result;
        }

        /// <summary>
        /// Rechecks the changed object first, then each object limited by it, so that a new limit
        /// can flip the state of a value that did not change itself.
        /// </summary>
        private void CheckValidityOfDependentDataObjects(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            List<DataObjectDescriptor> dataObjectDescriptors = new List<DataObjectDescriptor> { dataObjectDescriptor };
            dataObjectDescriptors.AddRange(GetDependentDataObjects(dataObjectDescriptor));

            dataObjectDescriptors.ForEach(dataObject => CheckValidity(dataObject, deviceInstance));
        }

        /// <summary>
        /// Finds number parameters whose minimum or maximum data object is the given one and
        /// returns their value data objects. For example, if parameter P has minimum object M, a
        /// change to M yields P's data object.
        /// </summary>
        private IEnumerable<DataObjectDescriptor> GetDependentDataObjects(DataObjectDescriptor dataObject)
        {
            return mParameterDescriptors.OfType<NumberParameterDescriptor>().Where(x => x.MinimumDataObject == dataObject || x.MaximumDataObject == dataObject).Select(x => x.DataObject);
        }

        /// <summary>
        /// Updates the invalid list for one object, then sets DataSetState to ValidModified when
        /// the list is empty and to InvalidModified otherwise. The event fires when the state or
        /// the list size changes. A second object turning invalid changes the count from 1 to 2
        /// without changing the state, and still fires the event.
        /// </summary>
        private void CheckValidity(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            int amountOfInvalidDataObjects = mInvalidDeviceDataObjects.Count;

            DeviceDataObject deviceDataObject = GetDeviceDataObject(dataObjectDescriptor, deviceInstance);

            string dummyText;
            if (IsDataObjectValid(dataObjectDescriptor, deviceInstance, out dummyText))
            {
                if (mInvalidDeviceDataObjects.Contains(deviceDataObject))
                {
                    using (mProtector.Protect)
                        mInvalidDeviceDataObjects.Remove(deviceDataObject);
                }
            }
            else
            {
                // An object without any parameter is never recorded as invalid, even when its
                // validity logic fails.
                if (!mInvalidDeviceDataObjects.Contains(deviceDataObject) && HasAnyParameter(dataObjectDescriptor))
                {
                    using (mProtector.Protect)
                        mInvalidDeviceDataObjects.Add(deviceDataObject);
                }
            }

            DataSetState previousDataSetState = this.DataSetState;

            this.DataSetState = mInvalidDeviceDataObjects.Count == 0 ? DataSetState.ValidModified : DataSetState.InvalidModified;

            if (this.DataSetState != previousDataSetState || mInvalidDeviceDataObjects.Count != amountOfInvalidDataObjects)
                this.OnDataSetStateChanged();
        }

        private bool HasAnyParameter(DataObjectDescriptor dataObjectDescriptor)
        {
            return mParameterDescriptors.Any(x => x.DataObject == dataObjectDescriptor);
        }

        /// <summary>
        /// When parameters use the object, each parameter's current display value is validated and
        /// the first failure returns false with its text. Otherwise the object's own validity logic
        /// checks the raw stored value. The parameter path goes through IsDisplayValueValid, so it
        /// also throws for parameters that are not registered.
        /// </summary>
        private bool IsDataObjectValid(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance, out string invalidText)
        {
            invalidText = "";

            IEnumerable<ParameterDescriptor> parameterDescriptors = mParameterDescriptors.Where(parameter => parameter.DataObject == dataObjectDescriptor);
            IList<ParameterDescriptor> pDescr = parameterDescriptors as IList<ParameterDescriptor> ?? parameterDescriptors.ToList();
            if (pDescr.Any())
            {
                foreach (ParameterDescriptor parameter in pDescr)
                {
                    string displayValue = GetDisplayValue(parameter, deviceInstance);
                    if (!IsDisplayValueValid(parameter, deviceInstance, displayValue, out invalidText))
                        return false;
                }
            }
            else
            {
                IValidityLogic logic = mParameterLogicFactory.GetParameterLogic<IValidityLogic>(dataObjectDescriptor);

                object dataObjectRawValue = GetValue(dataObjectDescriptor, deviceInstance);

                if (!logic.IsValid(dataObjectDescriptor, dataObjectRawValue, out invalidText))
                    return false;
            }

            return true;
        }

        private void OnDataSetStateChanged()
        {
            if (DataSetStateChangedEvent != null)
                DataSetStateChangedEvent(this, new DataSetChangedEventArgs(DataSetState));
        }

        /// <summary>
        /// Every registered action receives every change. Filtering by its execute condition
        /// happens inside ExecuteIfPossible.
        /// </summary>
        private void RaiseRegisteredCallbacks(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            foreach (ParameterChangeAction parameterChangeAction in mParameterChangeActions)
            {
                parameterChangeAction.ExecuteIfPossible(dataObjectDescriptor, deviceInstance);
            }
        }

        /// <summary>
        /// Public entry with no parent device sets, so InitInternal creates a fresh
        /// ParameterDataSet for each device.
        /// </summary>
        public void Init(IParameterLogicFactory parameterLogicFactory, List<DataObjectDescriptor> dataObjectDescriptors, IEnumerable<ParameterDescriptor> parameterDescriptors, List<DeviceInstance> deviceInstances)
        {
            InitInternal(parameterLogicFactory, dataObjectDescriptors, parameterDescriptors, deviceInstances);
        }

        /// <summary>
        /// Validates the arguments, then stores the factory and devices. First throws
        /// InvalidOperationException if no device is directly connected. With devices A, the
        /// directly connected one, and B, a global descriptor G and a local descriptor L, the loop
        /// creates three entries: (G,A), (L,A) and (L,B). The i == 0 check creates G only once, and
        /// always under A, even when A is not first in the list.
        /// </summary>
        private void InitInternal(IParameterLogicFactory parameterLogicFactory, List<DataObjectDescriptor> dataObjectDescriptors, IEnumerable<ParameterDescriptor> parameterDescriptors, List<DeviceInstance> deviceInstances, IEnumerable<IParameterDataSet> parentDeviceDataSets = null)
        {
            if (parameterLogicFactory == null)
                throw new ArgumentNullException("parameterLogicFactory");
            if (dataObjectDescriptors == null)
                throw new ArgumentNullException("dataObjectDescriptors");
            if (parameterDescriptors == null)
                throw new ArgumentNullException("parameterDescriptors");
            if (deviceInstances == null)
                throw new ArgumentNullException("deviceInstances");

            mParameterLogicFactory = parameterLogicFactory;
            mDeviceInstances = deviceInstances;
            mDirectlyConnectedDeviceInstance = mDeviceInstances.First(x => x.IsDirectlyConnected);

            for (int i = 0; i < mDeviceInstances.Count; i++)
            {
                // Without parent sets, the device data sets are created here. With them, they are
                // created after the loop, wrapping the parent's sets, so each device still gets
                // exactly one.
                if (parentDeviceDataSets == null)
                {
                    ParameterDataSet deviceDataSet = new ParameterDataSet(mDeviceInstances[i], this);
                    mDeviceDataSets.Add(deviceDataSet);
                }

                foreach (var dataObjectDescriptor in dataObjectDescriptors)
                {
                    if (dataObjectDescriptor.Domain == Domain.Global)
                    {
                        if (i == 0)
                        {
                            CreateDeviceDataObject(dataObjectDescriptor, mDirectlyConnectedDeviceInstance);
                        }
                    }
                    else
                    {
                        CreateDeviceDataObject(dataObjectDescriptor, mDeviceInstances[i]);
                    }
                }
            }

            // Registration skips duplicates, so repeated descriptors in the input lists do not
            // duplicate validation work.
            foreach (var item in dataObjectDescriptors)
            {
                this.AddDataObjectDescriptor(item);
            }

            foreach (var item in parameterDescriptors)
            {
                this.AddParameterDescriptor(item);
            }

            if (parentDeviceDataSets != null)
            {
                foreach (var parentDeviceDataSet in parentDeviceDataSets)
                {
                    var deviceDataSet = new ParameterDataSet(parentDeviceDataSet.DeviceInstance, this, parentDeviceDataSet);
                    mDeviceDataSets.Add(deviceDataSet);
                }
            }
        }

        /// <summary>
        /// Checks only writable objects, for one device plus global entries, or for all devices
        /// when deviceInstance is null. Values are compared with object.Equals, so a boxed double
        /// matches only an equal double, and arrays or lists match only the same instance. A
        /// missing entry in the other set counts as a difference. An empty selection returns true.
        /// </summary>
        public bool Compare(IGlobalParameterDataSet comparisonDataSet, DeviceInstance deviceInstance = null)
        {
            if (comparisonDataSet == null)
                throw new ArgumentNullException("comparisonDataSet");

            IEnumerable<KeyValuePair<DeviceDataObject, object>> deviceDataObjectValuePairs = GetDeviceDataObjectValuePairs(deviceInstance).Where(x => x.Key.DataObjectDescriptor.Writable);

            foreach (var deviceDataObjectValuePair in deviceDataObjectValuePairs)
            {
                try
                {
                    var comparisonValue = comparisonDataSet.GetValue(deviceDataObjectValuePair.Key.DataObjectDescriptor, deviceDataObjectValuePair.Key.DeviceInstance);
                    if (!deviceDataObjectValuePair.Value.Equals(comparisonValue))
                        return false;
                }
                catch (KeyNotFoundException)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Empties the descriptors, device sets, callbacks, invalid list and values. DataSetState,
        /// Parent, the factory and the device list are left as they are.
        /// </summary>
        public void ClearInternalStorage()
        {
            mDeviceDataSets.Clear();
            mParameterDescriptors.Clear();
            mDataObjectDescriptors.Clear();
            mParameterChangeActions.Clear();
            mInvalidDeviceDataObjects.Clear();
            lock (mLockObject)
            {
                mValueByDeviceDataObject.Clear();
            }
        }

        /// <summary>
        /// Returns true as soon as any value, for the given device plus global entries or for all
        /// devices, differs from the parent's value by Equals. Needs a parent, so it only applies
        /// to data sets made by GetCopy.
        /// </summary>
        public bool ExistUnsavedParameters(DeviceInstance deviceInstance = null)
        {
            if (Parent == null)
                throw new Exception("Parent cannot be null.");

            foreach (var deviceDataObjectValuePair in GetDeviceDataObjectValuePairs(deviceInstance))
            {
                if (!Parent.GetValue(deviceDataObjectValuePair.Key.DataObjectDescriptor, deviceDataObjectValuePair.Key.DeviceInstance).Equals(deviceDataObjectValuePair.Value))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a child from the same factory, descriptors and devices, with device sets wrapping
        /// this set's device sets. Each current value is then written through the child's SetValue,
        /// so values that differ from the defaults also update the child's validity state. The copy
        /// runs under this set's lock.
        /// </summary>
        public IGlobalParameterDataSet GetCopy(bool propagateChangedValuesToChildDataSet)
        {
            GlobalParameterDataSet globalChildDataSet = new GlobalParameterDataSet(this);
            globalChildDataSet.InitInternal(mParameterLogicFactory, mDataObjectDescriptors, mParameterDescriptors, mDeviceInstances, mDeviceDataSets);

            lock (mLockObject)
            {
                foreach (var deviceDataObjectValuePair in mValueByDeviceDataObject)
                {
                    var dataObject = deviceDataObjectValuePair.Key.DataObjectDescriptor;
                    var deviceInstance = deviceDataObjectValuePair.Key.DeviceInstance;

                    globalChildDataSet.SetValue(dataObject, deviceInstance, deviceDataObjectValuePair.Value);
                }
                
            }

            // When requested, every later SetValue on this set pushes the new value into the
            // child. The child is the registration key, so UnregisterForChange(child) removes the
            // link.
            if (propagateChangedValuesToChildDataSet)
            {
                this.RegisterForChange(globalChildDataSet, null, (dataObject, deviceInstance) => { globalChildDataSet.SetValue(dataObject, deviceInstance, GetValue(dataObject, deviceInstance)); });
            }

            return globalChildDataSet;
        }

        /// <summary>
        /// Gets the device <see cref="IParameterDataSet"/> for the given device.
        /// </summary>
        /// <param name="deviceInstance">
        /// The device for which the parameter data set should be returned.
        /// </param>
        /// <remarks>
        /// Never returns null. May throw an exception if parameter is invalid.
        /// </remarks>
        /// <returns>
        /// Returns the device (or parent) parameter data set
        /// </returns>
        public IParameterDataSet GetDeviceDataSet(DeviceInstance deviceInstance)
        {
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            // Matches on the device instance, so the device must be one passed to Init.
            IParameterDataSet deviceDataSet = mDeviceDataSets.FirstOrDefault(x => x.DeviceInstance == deviceInstance);

            if (deviceDataSet == null)
                throw new KeyNotFoundException(String.Format("No data set for the device with serial number '{0}' could be found.", deviceInstance.SerialNumber));

            return deviceDataSet;
        }

        /// <summary>
        /// The descriptor lookup and the indexer each take the lock separately. For a global
        /// descriptor, any device instance returns the one shared value.
        /// </summary>
        public object GetValue(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            if (dataObjectDescriptor == null)
                throw new ArgumentNullException("dataObjectDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            DeviceDataObject deviceDataObject = GetDeviceDataObject(dataObjectDescriptor, deviceInstance);

            lock (mLockObject)
            {
                return mValueByDeviceDataObject[deviceDataObject];
            }
        }

        public string GetDisplayValue(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance)
        {
            return this.GetDisplayValueInternal(parameterDescriptor, deviceInstance, false);
        }

        public string GetCultureInvariantDisplayValue(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance)
        {
            return this.GetDisplayValueInternal(parameterDescriptor, deviceInstance, true);
        }

        /// <summary>
        /// The display text is converted by the parameter's logic and stored only if it differs by
        /// Equals from the current value. Unlike a direct SetValue, unchanged input therefore runs
        /// no callbacks.
        /// </summary>
        public void SetDisplayValue(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, string displayValue)
        {
            if (parameterDescriptor == null)
                throw new ArgumentNullException("parameterDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            IParameterLogic logic = mParameterLogicFactory.GetParameterLogic<IParameterLogic>(parameterDescriptor);
            IParameterDataSet deviceDataSet = GetDeviceDataSet(deviceInstance);

            object dispayValueAsValue = logic.ConvertFromDisplayValueToValue(deviceDataSet, parameterDescriptor, displayValue);

            if (!GetDeviceDataObjectValuePair(parameterDescriptor.DataObject, deviceInstance).Value.Equals(dispayValueAsValue))
            {
                SetValue(parameterDescriptor.DataObject, deviceInstance, dispayValueAsValue);
            }
        }

        /// <summary>
        /// Null values are rejected. The comparison and the replacement happen under one lock.
        /// Validity is rechecked only when the value changed, but callbacks run on every call, even
        /// when the value is unchanged. For global descriptors the shared entry is written, while
        /// the caller's device instance is what validation and callbacks receive.
        /// </summary>
        public void SetValue(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance, object value)
        {
            if (dataObjectDescriptor == null)
                throw new ArgumentNullException("dataObjectDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");
            if (value == null)
                throw new ArgumentNullException("value");

            DeviceDataObject deviceDataObject = GetDeviceDataObject(dataObjectDescriptor, deviceInstance);

            bool isValueChanged;

            lock (mLockObject)
            {
                isValueChanged = !mValueByDeviceDataObject[deviceDataObject].Equals(value);
                mValueByDeviceDataObject[deviceDataObject] = value;
            }

            if (isValueChanged)
            {
                CheckValidityOfDependentDataObjects(dataObjectDescriptor, deviceInstance); //the state is changed for the data set only if the data object value has changed
            }

            RaiseRegisteredCallbacks(dataObjectDescriptor, deviceInstance);
        }

        /// <summary>
        /// Device text is converted by the data object's logic. A null conversion result stores
        /// nothing and runs no callbacks.
        /// </summary>
        public void SetValueFromDevice(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance, string deviceValue)
        {
            if (dataObjectDescriptor == null)
                throw new ArgumentNullException("dataObjectDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            IParameterLogic logic = mParameterLogicFactory.GetParameterLogic<IParameterLogic>(dataObjectDescriptor);

            object convertedValue = logic.ConvertRawValueToLogicSpecificValue(deviceValue);

            if (convertedValue != null)
                SetValue(dataObjectDescriptor, deviceInstance, convertedValue);
        }

        /// <summary>
        /// Validates without an explicit unit by passing null to the full overload.
        /// </summary>
        public bool IsDisplayValueValid(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, string displayValue, out string invalidText)
        {
            return this.IsDisplayValueValid(parameterDescriptor, deviceInstance, displayValue, null, out invalidText);
        }

        /// <summary>
        /// The parameter must be registered in this set, or KeyNotFoundException is thrown. The
        /// device set is looked up before the logic is used, so an unknown device throws even when
        /// the parameter has no validity logic. Without validity logic the value counts as valid
        /// and invalidText stays null.
        /// </summary>
        public bool IsDisplayValueValid(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, string displayValue, UnitDescriptor unit, out string invalidText)
        {
            if (parameterDescriptor == null)
                throw new ArgumentNullException("parameterDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");
            if (!mParameterDescriptors.Contains(parameterDescriptor))
                throw new KeyNotFoundException(String.Format("Current parameter descriptor '{0}' does not exist in this data set.", parameterDescriptor));

            invalidText = null;

            IValidityLogic logic = mParameterLogicFactory.GetParameterLogic<IValidityLogic>(parameterDescriptor);
            IParameterDataSet deviceDataSet = GetDeviceDataSet(deviceInstance);

            return logic == null || logic.IsValid(deviceDataSet, parameterDescriptor, displayValue, unit, out invalidText);
        }

        /// <summary>
        /// Reports only objects already in the invalid list, skipping function and info-node
        /// objects and, when given, other devices. Each of their parameters is validated again, so
        /// an object that now passes adds nothing. Each failure adds a line such as "menu number
        /// (device detection): message", separated by new lines. The result is false if any line
        /// was added.
        /// </summary>
        public bool IsDataSetValid(out string invalidDataObjectsText, DeviceInstance deviceInstance = null)
        {
            bool retVal = true;
            invalidDataObjectsText = "";

            using (mProtector.Protect)
            {
                var invalidDeviceDataObjects =
                    mInvalidDeviceDataObjects.Where(
                        deviceDataObject =>
                        !(deviceDataObject.DataObjectDescriptor is FunctionDataObjectDescriptor) &&
                        !(deviceDataObject.DataObjectDescriptor is InfoNodeDataObjectDescriptor));

                if (deviceInstance != null)
                {
                    invalidDeviceDataObjects =
                        invalidDeviceDataObjects.Where(
                            deviceDataObject =>
                            deviceDataObject.DeviceInstance == deviceInstance);
                }

                foreach (DeviceDataObject deviceDataObject in invalidDeviceDataObjects)
                {
                    DataObjectDescriptor dataObject = deviceDataObject.DataObjectDescriptor;
                    IEnumerable<ParameterDescriptor> parameterDescriptors =
                        mParameterDescriptors.Where(param => param.DataObject == dataObject);
                    IList<ParameterDescriptor> pDescr = parameterDescriptors as IList<ParameterDescriptor> ??
                                                        parameterDescriptors.ToList();
                    if (pDescr.Any())
                    {
                        foreach (ParameterDescriptor parameter in pDescr)
                        {
                            string displayValue = GetDisplayValue(parameter, deviceDataObject.DeviceInstance);
                            string invalidText;
                            if (!IsDisplayValueValid(parameter, deviceDataObject.DeviceInstance, displayValue,
                                                     out invalidText))
                            {
                                if (invalidDataObjectsText.Length > 0)
                                    invalidDataObjectsText += Environment.NewLine;

                                invalidDataObjectsText += parameter.MenuNumber + " (" +
                                                          deviceDataObject.DeviceInstance.DeviceDetection + "): " +
                                                          invalidText;
                                retVal = false;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Checks whether the given dependencies are fulfilled or not.
        /// </summary>
        ///
        /// <remarks>
        ///  If the given dependencies or the conditions involved with the dependencies are null, it indicates no dependency check. These are treated as fulfilled.
        /// </remarks>
        public bool AreDependenciesFulfilled(DependenciesDescriptor dependenciesDescriptor, DeviceInstance deviceInstance)
        {
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            if (dependenciesDescriptor == null || dependenciesDescriptor.Dependencies == null || !dependenciesDescriptor.Dependencies.Any()) return true;
            bool result = true;

            foreach (DependencyDescriptor dependency in dependenciesDescriptor.Dependencies)
            {
                if (dependenciesDescriptor.LinkType == DependencyLinkType.And)
                {
                    result &= AreConditionsFulfilled(dependency, deviceInstance);
                    if (!result)
                        return false;
                }
                else if (dependenciesDescriptor.LinkType == DependencyLinkType.Or)
                {
                    result = AreConditionsFulfilled(dependency, deviceInstance);
                    if (result)
                        return true;
                }
                else if (dependenciesDescriptor.LinkType == DependencyLinkType.Never)
                {
                    return false;
                }
                else
                    throw new ArgumentOutOfRangeException(
                        String.Format(
                            "LinkType '{0}' is not supported for method 'AreDependenciesFulfilled'",
                            Enum.GetName(typeof(DependencyLinkType), dependenciesDescriptor.LinkType)));
            }

            return result;
        }

        /// <summary>
        /// The Where is deferred, so validation runs each time the result is enumerated, against
        /// the values stored at that moment.
        /// </summary>
        public IEnumerable<DataObjectDescriptor> GetInvalidDataObjects(IEnumerable<DataObjectDescriptor> dataObjectDescriptors, DeviceInstance deviceInstance)
        {
            if (dataObjectDescriptors == null)
                throw new ArgumentNullException("dataObjectDescriptors");

            string invalidText;
            return dataObjectDescriptors.Where(
                    dataObject => !IsDataObjectValid(dataObject, deviceInstance, out invalidText));
        }

        /// <summary>
        /// Also deferred: the same validity check as GetInvalidDataObjects, keeping the objects
        /// that pass.
        /// </summary>
        public IEnumerable<DataObjectDescriptor> GetValidDataObjects(IEnumerable<DataObjectDescriptor> dataObjectDescriptors, DeviceInstance deviceInstance)
        {
            if (dataObjectDescriptors == null)
                throw new ArgumentNullException("dataObjectDescriptors");

            string invalidText;
            return dataObjectDescriptors.Where(
                    dataObject => IsDataObjectValid(dataObject, deviceInstance, out invalidText));
        }

        /// <summary>
        /// Compares the parent's stored value with this set's value using the parent value's
        /// Equals. Either lookup throws KeyNotFoundException if the entry is missing.
        /// </summary>
        public bool IsDataObjectValueModified(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance, IGlobalParameterDataSet parentDataSet)
        {
            if (dataObjectDescriptor == null)
                throw new ArgumentNullException("dataObjectDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");
            if (parentDataSet == null)
                throw new ArgumentNullException("parentDataSet");

            var saveState = parentDataSet.GetValue(dataObjectDescriptor, deviceInstance);
            var currentState = GetValue(dataObjectDescriptor, deviceInstance);

            return !saveState.Equals(currentState);
        }

        /// <summary>
        /// Returns null when the parameter has no number logic. The device set is looked up first,
        /// so an unknown device throws even in that case.
        /// </summary>
        public UnitDescriptor GetUnit(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance)
        {
            if (parameterDescriptor == null)
                throw new ArgumentNullException("parameterDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            INumberLogic logic = mParameterLogicFactory.GetParameterLogic<INumberLogic>(parameterDescriptor);
            IParameterDataSet deviceDataSet = GetDeviceDataSet(deviceInstance);

            if (logic == null)
                return null;
            else
                return logic.GetUnit(deviceDataSet, parameterDescriptor);
        }

        /// <summary>
        /// Like the other overload, but passes a unit name for the logic to resolve.
        /// </summary>
        public UnitDescriptor GetUnit(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, string unitName)
        {
            if (parameterDescriptor == null)
                throw new ArgumentNullException("parameterDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            INumberLogic logic = mParameterLogicFactory.GetParameterLogic<INumberLogic>(parameterDescriptor);
            IParameterDataSet deviceDataSet = GetDeviceDataSet(deviceInstance);

            if (logic == null)
                return null;
            else
                return logic.GetUnit(deviceDataSet, parameterDescriptor, unitName);
        }

        /// <summary>
        /// Appends without checking for duplicates, so registering the same object twice makes its
        /// callback run twice per change.
        /// </summary>
        public void RegisterForChange(object registeredObject, Func<DataObjectDescriptor, DeviceInstance, bool> executeCondition, Action<DataObjectDescriptor, DeviceInstance> callback)
        {
            ParameterChangeAction paramChangeAction = new ParameterChangeAction(registeredObject, executeCondition, callback);
            mParameterChangeActions.Add(paramChangeAction);
        }

        /// <summary>
        /// The matches are copied with ToList before removal, because removing from the list while
        /// enumerating it would throw. Every action registered for the object is removed.
        /// </summary>
        public void UnregisterForChange(object objectToUnregister)
        {
            List<ParameterChangeAction> paramChangeActions = mParameterChangeActions.Where(x => x.ActionObject == objectToUnregister).ToList();

            if (paramChangeActions.Any())
            {
                foreach (var paramChangeAction in paramChangeActions)
                {
                    mParameterChangeActions.Remove(paramChangeAction);
                }
            }
        }

        /// <summary>
        /// With no device, each listed object is written for every device set. Global objects are
        /// read and written once per device, so 2 devices and 3 objects give 6 SetValue calls. With
        /// a device, global objects are routed to the directly connected device. Returns true when
        /// at least one SetValue was issued, whether or not any value differed.
        /// </summary>
        public bool SaveTo(IGlobalParameterDataSet globalDestinationDataSet, List<DataObjectDescriptor> dataObjects, DeviceInstance deviceInstance = null)
        {
            if (globalDestinationDataSet == null)
                throw new ArgumentNullException("globalDestinationDataSet");

            bool isAnyDataOrParameterObjectSaved = false;

            if (deviceInstance == null)
            {
                foreach (IParameterDataSet parameterDataSet in mDeviceDataSets)
                {
                    foreach (DataObjectDescriptor dataObjectDescriptor in dataObjects)
                    {
                        object correspondingValue = this.GetValue(dataObjectDescriptor, parameterDataSet.DeviceInstance);
                        globalDestinationDataSet.SetValue(dataObjectDescriptor, parameterDataSet.DeviceInstance, correspondingValue);
                        isAnyDataOrParameterObjectSaved = true;
                    }
                }
            }
            else
            {
                foreach (DataObjectDescriptor dataObjectDescriptor in dataObjects)
                {
                    DeviceInstance useDeviceInstance = dataObjectDescriptor.Domain == Domain.Global ? this.mDirectlyConnectedDeviceInstance : deviceInstance;
                    object correspondingValue = this.GetValue(dataObjectDescriptor, useDeviceInstance);
                    globalDestinationDataSet.SetValue(dataObjectDescriptor, useDeviceInstance, correspondingValue);
                    isAnyDataOrParameterObjectSaved = true;
                }
            }

            return isAnyDataOrParameterObjectSaved;
        }

        /// <summary>
        /// Collects each descriptor whose value differs by Equals from the destination, once even
        /// if several devices differ. SaveTo then writes those descriptors for every selected
        /// device. So when L differs only on device B and no device is given, L is written for both
        /// A and B.
        /// </summary>
        public bool SaveAllModifiedTo(IGlobalParameterDataSet globalDestinationDataSet, DeviceInstance deviceInstance = null)
        {
            if (globalDestinationDataSet == null)
                throw new ArgumentNullException("globalDestinationDataSet");

            List<DataObjectDescriptor> modifiedDataObjects = new List<DataObjectDescriptor>();

            foreach (var deviceDataObjectValuePair in GetDeviceDataObjectValuePairs(deviceInstance))
            {
                if (!globalDestinationDataSet.GetValue(deviceDataObjectValuePair.Key.DataObjectDescriptor, deviceDataObjectValuePair.Key.DeviceInstance).Equals(deviceDataObjectValuePair.Value))
                    if (!modifiedDataObjects.Contains(deviceDataObjectValuePair.Key.DataObjectDescriptor))
                        modifiedDataObjects.Add(deviceDataObjectValuePair.Key.DataObjectDescriptor);
            }

            return this.SaveTo(globalDestinationDataSet, modifiedDataObjects, deviceInstance);
        }

        /// <summary>
        /// With no device, this returns the stored dictionary itself, which callers enumerate after
        /// the lock is released. With a device, it returns a new dictionary holding that device's
        /// entries plus all global entries.
        /// </summary>
        private Dictionary<DeviceDataObject, object> GetDeviceDataObjectValuePairs(DeviceInstance deviceInstance)
        {
            lock (mLockObject)
            {
                return deviceInstance == null ?
                    mValueByDeviceDataObject :
                    mValueByDeviceDataObject.Where(x => x.Key.DeviceInstance == deviceInstance || x.Key.DataObjectDescriptor.Domain == Domain.Global).ToDictionary(x => x.Key, y => y.Value); ;
            }
        }

        /// <summary>
        /// Reads the stored value first, so a missing entry throws KeyNotFoundException before any
        /// logic is involved. The device set is passed to the logic as context for the conversion.
        /// </summary>
        private string GetDisplayValueInternal(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance, bool cultureInvariant)
        {
            if (parameterDescriptor == null)
                throw new ArgumentNullException("parameterDescriptor");
            if (deviceInstance == null)
                throw new ArgumentNullException("deviceInstance");

            KeyValuePair<DeviceDataObject, object> deviceDataObjectValuePair = GetDeviceDataObjectValuePair(parameterDescriptor.DataObject, deviceInstance);

            IParameterLogic logic = mParameterLogicFactory.GetParameterLogic<IParameterLogic>(parameterDescriptor);
            IParameterDataSet deviceDataSet = GetDeviceDataSet(deviceInstance);

            if (cultureInvariant)
                return logic.ConvertFromValueToCultureInvariantDisplayValue(deviceDataSet, parameterDescriptor, deviceDataObjectValuePair.Value);

            return logic.ConvertFromValueToDisplayValue(deviceDataSet, parameterDescriptor, deviceDataObjectValuePair.Value);
        }

        /// <summary>
        /// Raises the event first, then has the parent save its differing values into this set.
        /// That overwrites local edits, for one device plus global entries or for all devices,
        /// through this set's SetValue, which revalidates and runs callbacks.
        /// </summary>
        public void UndoModifiedParameters(DeviceInstance deviceInstance = null)
        {
            if (Parent == null)
                throw new NullReferenceException("Parent cannot be null.");

            BeforeModifiedParametersWereUndone?.Invoke(this, EventArgs.Empty);

            Parent.SaveAllModifiedTo(this, deviceInstance);
        }      
    }
}
