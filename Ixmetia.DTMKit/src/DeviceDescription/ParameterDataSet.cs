/*
 * Holds a table of parameter values keyed by Parameter, and supports a copy-and-save workflow
 * between one dataset and working copies made from it. GetCopy clones this dataset into a child
 * whose Parent is this dataset, gives the child its own cloned values, and subscribes them to
 * change events for source values, unit-referencing parameters and dependent parameters.
 * PrepareToRelease removes the source, unit, dependent-parameter and online-state subscriptions
 * again. Save writes values from the copy into a target dataset, runs Check on the copy, and when
 * at least one value was written passes the validity text and state on to the target. The validity
 * flag, validity text and DataSetState are updated by Check and announced through events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixmetia.Common.Localization;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.FDT;

namespace Ixmetia.DTMKit.DeviceDescription
{
    public class ParameterDataSet : RemotingObject, IParameterDataSetBase
    {
        #region Private attributes

        /// <summary>
        /// Keys are Parameter objects and values are ParameterValue objects. Read and the indexer
        /// return null for a missing key, and Hashtable.Add throws on a duplicate key.
        /// </summary>
        private readonly Hashtable mParameters = new Hashtable();

        /// <summary>
        /// Starts true and is overwritten only by the Valid setter, Check and CopyFrom.
        /// </summary>
        private bool mValid = true;
        private DataSetState mDataSetState;
        private DataSourceState mDataSourceState;
        private string mValidityInfo = "";
        private readonly ILocalizationManager mLocalization;
        /// <summary>
        /// Set to the source dataset when created through Clone; UndoModifiedParameters needs it to
        /// be non-null.
        /// </summary>
        private readonly ParameterDataSet mParent;
        private bool mIsOnlineData;
        /// <summary>
        /// A new GUID for each instance, so a copy never shares its source's id.
        /// </summary>
        private readonly string mUniqueId;

        public delegate void DataSetSaveRequestDelegate(ParameterDataSet ds);
        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign or invoke it
        /// directly; SaveDataSet raises it on the dataset values are saved from.
        /// </summary>
        public DataSetSaveRequestDelegate DataSetSaveRequestEvent;
        public delegate void OnlineStateChangedEventHandler(bool isOnline);
        /// <summary>
        /// Raised by the DataSetState setter on every assignment, even when the state does not
        /// change.
        /// </summary>
        public event DataSetStateChangedEventHandler DataSetStateChangedEvent;
        public event OnlineStateChangedEventHandler OnlineStateChangedEvent;
        #endregion

        /// <summary>
        /// Raised on the target dataset through OnSaved at the end of each SaveDataSet call.
        /// </summary>
        public event EventHandler<DataSetSavedEventArgs> Saved;

        #region Constructors / Destructors

        /// <summary>
        /// Localization is required; parent may be null for a dataset that has no owner.
        /// </summary>
        public ParameterDataSet(ILocalizationManager localization, ParameterDataSet parent, bool isOnline)
        {
            if (localization == null) throw new ArgumentNullException("localization");
            mLocalization = localization;
            mParent = parent;
            mIsOnlineData = isOnline;
            mUniqueId = Guid.NewGuid().ToString();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Owner of this dataset. Parent = null if there is no owner.
        /// </summary>
        public ParameterDataSet Parent { get { return mParent; } }

        public bool IsOnlineData
        {
            get { return mIsOnlineData; }
            // Raises OnlineStateChangedEvent on every assignment. Copies from GetCopy subscribe to
            // it, so a change on the source reaches each copy, and from there any copies made of
            // those copies.
            set
            {
                mIsOnlineData = value;

                if (OnlineStateChangedEvent != null)
                {
                    OnlineStateChangedEvent(mIsOnlineData);
                }
            }
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        protected Hashtable Parameters
        {
            get { return mParameters; }
        }


        /// <summary>
        /// Returns whether there are parameters in the Dataset which are modified but not saved to the instance dataset.
        /// </summary>
        /// <value><c>true</c> if [exists unsaved parameters]; otherwise, <c>false</c>.</value>
        public bool ExistsUnsavedParameters
        {
            // Returns on the first modified writable parameter; an empty dataset gives false.
            get
            {
                foreach (Parameter parameter in mParameters.Keys)
                {
                    if (IsParameterModifiedAndNotReadOnly(parameter)) return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the modified Parameters
        /// </summary>
        public List<Parameter> ModifiedParameters
        {
            get
            {
                var modifiedParameters = new List<Parameter>();
                foreach (Parameter parameter in mParameters.Keys)
                {
                    if (IsParameterModifiedAndNotReadOnly(parameter))
                    {
                        modifiedParameters.Add(parameter);
                    }
                }

                return modifiedParameters;
            }
        }

        public bool IsParameterModifiedAndNotReadOnly(Parameter p)
        {
            // Read returns null for a parameter that is not a key here, so p must belong to this
            // dataset or a NullReferenceException follows.
            return (Read(p).Modified && !p.ReadOnly);
        }


        /// <summary>
        /// Returned the Parameters of the DataSet as Array
        /// </summary>
        public Parameter[] ParameterList
        {
            get
            {
                // The array follows Hashtable key order, which is not defined, so callers must not
                // rely on any ordering.
                var parameterList = new Parameter[mParameters.Count];

                mParameters.Keys.CopyTo(parameterList, 0);

                return parameterList;
            }
        }





        /// <summary>
        /// Replaces the flags, state and all values with those of dataSet. The same Parameter
        /// objects are used as keys, but each value is cloned with this dataset passed as its new
        /// owner, so the copy's values are separate objects. Setting DataSetState through the
        /// property raises DataSetStateChangedEvent, but a fresh clone has no subscribers yet.
        /// </summary>
        private void CopyFrom(ParameterDataSet dataSet)
        {
            //if valid is not set writedatasettoDevice() returns. And when uploaded from device the parameterdataset should be valid in general.
            mValid = dataSet.Valid;
            mDataSourceState = dataSet.DataSourceState;
            mParameters.Clear();
            mValidityInfo = dataSet.ValidityInfo;
            DataSetState = dataSet.DataSetState;

            foreach (var param in dataSet.Parameters.Keys)
            {
                //Clone the copy
                var paramValue = dataSet.Read((Parameter)param).Clone(this);
                mParameters.Add(param, paramValue);
            }
        }

        /// <summary>
        /// The new dataset's parent is this dataset, which is what later lets
        /// UndoModifiedParameters save back from the source.
        /// </summary>
        private ParameterDataSet Clone(bool isonline)
        {
            var clone = new ParameterDataSet(mLocalization, this, isonline);
            clone.CopyFrom(this);

            return clone;
        }

        /// <summary>
        /// Assigns the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="objVal">The objVal.</param>
        /// <returns><c>true</c> if ..., otherwise <c>false</c>.</returns>
        public bool Add(Parameter parameter, object objVal)
        {
            // Both Add overloads throw from Hashtable.Add if the parameter is already present, and
            // return true otherwise.
            mParameters.Add(parameter, new ParameterValue(mLocalization, parameter, this, objVal));
            return true;
        }

        public bool Add(Parameter parameter, ParameterValue paramValue)
        {
            mParameters.Add(parameter, paramValue);
            return true;
        }

        public ParameterValue this[Parameter parameter]
        {
            // Unlike Add, setting through the indexer inserts or replaces without throwing.
            set { mParameters[parameter] = value; }
            get { return (ParameterValue)mParameters[parameter]; }
        }

        public bool Valid
        {
            set { mValid = value; }
            get { return mValid; }
        }

        /// <summary>
        /// Returns a Parameter from the DataSet
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public ParameterValue Read(Parameter parameter)
        {
            return (ParameterValue)mParameters[parameter];
        }






        /// <summary>
        /// Gets a copy of the dataset.
        /// </summary>
        /// <param name="eventsLinked">if set to <c>true</c> [events linked].</param>
        /// <param name="isonline">if set to <c>true</c> the dataset is an olineDataset.</param>
        /// <returns></returns>
        public ParameterDataSet GetCopy(bool eventsLinked, bool isonline)
        {
            // The online-state link and the unit and dependent wiring are always made; only
            // forwarding of source value changes depends on eventsLinked.
            var clone = Clone(isonline);

            OnlineStateChangedEvent += clone.OnIsOnlineDataChangedHandler;

            foreach (Parameter param in clone.Parameters.Keys)
            {
                // When eventsLinked is true, each change of this dataset's value calls
                // OnInstanceParameterChanged on the matching copied value.
                var copyPArameterValue = clone.Read(param);
                //Linke property changed - Events
                if (eventsLinked)
                    Read(param).ParameterChangedEvent += copyPArameterValue.OnInstanceParameterChanged;

                //There is some data dependents on the unit, so subcribe the copy to the unit change event too...
                if (param as ParameterNumber != null)
                {
                    var curP = (ParameterNumber)param;
                    // Changes to this parameter's copied value call OnUnitChanged on the copied
                    // value of each parameter in UnitRefParams. Every listed parameter must be in
                    // the dataset, or Read returns null and the handler cannot be created.
                    foreach (ParameterNumber unitParameter in curP.UnitRefParams)
                    {
                        var uParameterValue = clone.Read(unitParameter);
                        copyPArameterValue.ParameterChangedEvent += uParameterValue.OnUnitChanged;
                    }
                }

                // Dependent and dependent-enum links join copied values to other copied values
                // within the clone only, not to this dataset.
                if (param != null && (param.Dependency.DependentParameters != null && param.Dependency.DependentParameters.Count > 0))
                {
                    foreach (var depParam in param.Dependency.DependentParameters)
                    {
                        var dependentCopyPValue = clone.Read(depParam);
                        copyPArameterValue.ParameterChangedEvent += dependentCopyPValue.OnParameterChanged;
                    }
                }

                if (param != null && (param.Dependency.DependentEnumParameters != null && param.Dependency.DependentEnumParameters.Count > 0))
                {
                    foreach (var depParam in param.Dependency.DependentEnumParameters)
                    {
                        var dependentCopyPValue = clone.Read(depParam);
                        copyPArameterValue.ParameterChangedEvent += dependentCopyPValue.OnParameterEnumChanged;
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// Assigning through the property re-raises this dataset's own OnlineStateChangedEvent, so
        /// the change travels down a chain of copies.
        /// </summary>
        private void OnIsOnlineDataChangedHandler(bool isOnline)
        {
            IsOnlineData = isOnline;
        }

        /// <summary>
        /// Unsubcscribe all events that are connected with this working dataset.
        /// </summary>
        /// <param name="editDataSet">The edit data set.</param>
        public void PrepareToRelease(ParameterDataSet editDataSet)
        {
            // Call this on the dataset that produced editDataSet through GetCopy. Removing a
            // handler that was never added does nothing, so it works whether or not the copy was
            // made with eventsLinked.
            foreach (Parameter param in editDataSet.Parameters.Keys)
            {
                var workingPValue = editDataSet.Read(param);
                //Linke property changed - Events
                Read(param).ParameterChangedEvent -= workingPValue.OnInstanceParameterChanged;

                //There is some data dependents on the unit, so subcribe the copy to the unit change event too...
                if (param as ParameterNumber != null)
                {
                    var curP = (ParameterNumber)param;
                    foreach (ParameterNumber unitParameter in curP.UnitRefParams)
                    {
                        var uParameterValue = editDataSet.Read(unitParameter);
                        workingPValue.ParameterChangedEvent -= uParameterValue.OnUnitChanged;
                    }
                }

                if (param != null && param.Dependency.DependentParameters != null)
                {
                    foreach (var depParam in param.Dependency.DependentParameters)
                    {
                        var dependentCopyPValue = editDataSet.Read(depParam);
                        workingPValue.ParameterChangedEvent -= dependentCopyPValue.OnParameterChanged;
                    }
                }
            }

            OnlineStateChangedEvent -= editDataSet.OnIsOnlineDataChangedHandler;
        }

        public string ValidityInfo
        {
            get { return mValidityInfo; }
            set { mValidityInfo = value; }
        }

        public string UniqueId { get { return mUniqueId; } }

        /// <summary>
        /// Check Validity of values
        /// </summary>
        /// <returns></returns>
        public bool Check()
        {
            // Rebuilds the validity text from scratch and skips read-only parameters. Each failing
            // value with non-empty info adds "Name(ID):info", joined with '|'; for example two
            // failures give "A(1):too big|B(2):empty".
            var valid = true;

            mValidityInfo = "";
            ParameterValue paramValue = null;

            foreach (Parameter param in Parameters.Keys)
            {
                paramValue = Read(param);

                if (param.ReadOnly)
                    continue;

                string infoTest = "";

                // The value's Check fills infoTest through ref, and its result is stored on that
                // value as well as collected for the dataset.
                var result = paramValue.Check(ref infoTest);

                paramValue.Valid = result;

                if (!result)
                {
                    valid = false;

                    if (infoTest != null && infoTest.Length > 0)
                    {
                        if (mValidityInfo.Length > 0)
                            mValidityInfo += "|";

                        mValidityInfo += param.Name + "(" + param.ID + "):" + infoTest;
                    }
                }
            }

            Valid = valid;
            // The state becomes ValidModified or InvalidModified on every call, and
            // DataSetStateChangedEvent is raised even when every value passed.
            SetDataSetState(valid);

            return valid;
        }

        private void SetDataSetState(bool dataSetValid)
        {
            if (dataSetValid)
            {
                DataSetState = DataSetState.ValidModified;
            }
            else
            {
                DataSetState = DataSetState.InvalidModified;
            }
        }

        /// <summary>
        /// Saves over every parameter in this dataset.
        /// </summary>
        public bool Save(ParameterDataSet instanceDataSet, bool saveAll)
        {
            return Save(instanceDataSet, mParameters.Keys, saveAll);
        }

        /// <summary>
        /// Called on the working copy with the dataset to write into. Check runs on this copy even
        /// when nothing was written, but the target's validity text and state change only when at
        /// least one value was written. The return value tells whether anything was written, not
        /// whether the data is valid.
        /// </summary>
        public bool Save(ParameterDataSet instanceDataSet, ICollection parameters, bool saveAll)
        {
            var valid = true;

            var parameterSaved = SaveDataSet(instanceDataSet, parameters, saveAll);
            
            valid = Check();

            if (parameterSaved)
            {

                instanceDataSet.ValidityInfo = mValidityInfo;
                instanceDataSet.SetDataSetState(valid);
            }

            return parameterSaved;
        }

        /// <summary>
        /// Each listed key must exist in both datasets, or Read returns null and the loop fails.
        /// With saveAll every listed value is written, read-only ones included; otherwise only
        /// modified writable ones. The Modified flag on this side is cleared before the value is
        /// written.
        /// </summary>
        private bool SaveDataSet(ParameterDataSet instanceDataSet, ICollection parameters, bool saveAll)
        {
            var numParam = 0;

            foreach (Parameter key in parameters)
            {
                var value = Read(key);
                var instanceValue = instanceDataSet.Read(key);
                if (saveAll || (value.Modified && !key.ReadOnly))
                {
                    value.Modified = false;

                    instanceValue.SetValue(value.Value, false, true, false);
                    instanceValue.Valid = value.Valid;
                    numParam++;
                }
            }
            
            
            // Both notifications fire after the loop even when no value was written.
            OnDatasetSaveRequestEvent();

            instanceDataSet.OnSaved(parameters, saveAll);

            // For example, three listed parameters with one of them modified give numParam 1 and a
            // result of true.
            return numParam > 0;
        }

        private void OnDatasetSaveRequestEvent()
        {
            if (DataSetSaveRequestEvent != null) DataSetSaveRequestEvent(this);
        }

        public virtual void OnSaved(ICollection parameters, bool saveAll)
        {
            if (Saved != null) Saved(this, new DataSetSavedEventArgs(parameters, saveAll));
        }

        /// <summary>
        /// Compares only the writable parameters of this dataset, by the string form of their
        /// values, so an int 1 and a float 1 count as equal. Stops at the first missing key, null
        /// value or mismatch. Parameters that exist only in comparisonDataSet are ignored.
        /// </summary>
        public bool Compare(ParameterDataSet comparisonDataSet)
        {
            var valid = true;

            foreach (Parameter param in mParameters.Keys)
            {
                if(param.ReadOnly)
                    continue;

                if (!comparisonDataSet.Parameters.ContainsKey(param))
                {
                    valid = false;
                    break;
                }

                var paramValue1 = Read(param);
                var paramValue2 = comparisonDataSet.Read(param);

                if (paramValue1 != null && paramValue2 != null)
                {
                    if (!paramValue1.Value.ToString().Equals(paramValue2.Value.ToString()))
                    {
                        valid = false;
                        break;
                    }
                }
                else
                {
                    valid = false;
                    break;
                }

            }
            return valid;
        }

        public DataSetState DataSetState
        {
            get { return mDataSetState; }
            set
            {
                mDataSetState = value;
                if (DataSetStateChangedEvent != null)
                {
                    DataSetStateChangedEvent(this, new DataSetChangedEventArgs(value));
                }
            }
        }

        public DataSourceState DataSourceState
        {
            get { return mDataSourceState; }
            set { mDataSourceState = value; }
        }

        /// <summary>
        /// Copies values only for parameters present in both datasets and leaves the rest of
        /// destinationDataSet unchanged; read-only parameters are copied too.
        /// </summary>
        public void CopyParameterValues(ParameterDataSet destinationDataSet)
        {
            foreach (var param in Parameters.Keys)
            {
                var paramValue1 = Read((Parameter)param);

                if (destinationDataSet.Parameters.Contains(param))
                {
                    destinationDataSet.Read((Parameter)param).
                      SetValue(paramValue1.Value, false, false, false);
                }
            }
        }

        public void Remove(Parameter parameter)
        {
            if (mParameters.Contains(parameter))
            {
                mParameters.Remove(parameter);
            }
        }
        
        /// <summary>
        /// Saves every value of Parent back into this dataset with saveAll, overwriting all values
        /// here. Parent must be set, as it is for datasets made by GetCopy. This also clears the
        /// Modified flags on the parent's values, runs Check on the parent and raises the parent's
        /// save-request event.
        /// </summary>
        public void UndoModifiedParameters()
        {
            Parent.Save(this, true);
        }

        #endregion
    }

    /// <summary>
    /// Parameters holds the whole collection passed to Save, not only the values that were actually
    /// written.
    /// </summary>
    public class DataSetSavedEventArgs : EventArgs
    {
        public DataSetSavedEventArgs(ICollection parameters, bool saveAll)
        {
            SaveAll = saveAll;
            Parameters = parameters;
        }

        public bool SaveAll { get; private set; }

        public ICollection Parameters { get; private set; }
    }
}
