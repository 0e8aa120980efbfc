/*
 * Presents an enumeration parameter as a list of display texts, one per label in the descriptor.
 * Each text comes from a linked string data object when that object holds a non-empty value, and
 * from the item's label otherwise. The constructor builds the list, records which position each
 * string data object fills, and registers two change handlers on the edit data set. When a linked
 * string changes, its entry is replaced in place and
 * EnumerationItemStringDataObjectReferenceChanged is raised. When a visibility dependency changes,
 * icon states are refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    public class EnumParameterViewModel : EditableParameterViewModel
        , IEnumParameterViewModel
    {
        private readonly EnumParameterDescriptor mEnumParameterDescriptor;

        private ISelectionLogic mSelectionLogic;

        /// <summary>
        /// Maps each linked string data object to its position in EnumerationItems, so a later
        /// change overwrites exactly that entry.
        /// </summary>
        private readonly Dictionary<StringDataObjectDescriptor, int> mIndexByStringDataObject;


        public EnumParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager,
            EnumParameterDescriptor enumParameterDescriptor, IDispatcher guiDispatcher, bool showInternalId)
            : base(editDataSet, kernel, onlineManager, parameterManager, enumParameterDescriptor, guiDispatcher, showInternalId)
        {
            EnumerationItems = new List<string>();
            mIndexByStringDataObject = new Dictionary<StringDataObjectDescriptor, int>();

            mEnumParameterDescriptor = enumParameterDescriptor;
            if (mEnumParameterDescriptor != null)
            {
                AddEnumerationItems();
            }

            RegisterForEnumerationItemChange();
        }

        private void AddEnumerationItems()
        {
            var index = 0;
            // Each label key adds exactly one entry, so index always equals that entry's position
            // in EnumerationItems. For example, the third key lands at index 2, whether it
            // resolves to a string value or to its label.
            foreach (var enumerationItemOrdinalRef in mEnumParameterDescriptor.EnumerationItemLabels.Keys)
            {
                // FirstOrDefault on a dictionary yields a default pair when no key matches, so
                // Value is null for items without a linked string data object.
                var stringDataObject = mEnumParameterDescriptor.StringDataObjectByOrdinalRef.FirstOrDefault(x => x.Key == enumerationItemOrdinalRef).Value;
                var stringValueFromDataObject = string.Empty;
                if (stringDataObject != null)
                {
                    stringValueFromDataObject = EditDataSet.GetValue(stringDataObject).ToString();
                    if (!string.IsNullOrEmpty(stringValueFromDataObject))
                    {
                        EnumerationItems.Add(stringValueFromDataObject);
                    }

                    // The index is recorded even when the string is empty, so a later non-empty
                    // value can replace the label fallback. Dictionary.Add throws if two ordinal
                    // refs share one string data object.
                    mIndexByStringDataObject.Add(stringDataObject, index);
                }

                // Falls back to the label text both when no string data object is linked and when
                // its value is empty.
                if (stringDataObject == null || string.IsNullOrEmpty(stringValueFromDataObject))
                {
                    EnumerationItems.Add(mEnumParameterDescriptor.EnumerationItemLabels[enumerationItemOrdinalRef].Text.Value);
                }
                
                index++;
            }
        }

        private void RegisterForEnumerationItemChange()
        {
            EditDataSet.RegisterForChange(this, EnumerationItemVisibilityChangedPredicate, EnumerationItemVisibilityChangedCallback);
            EditDataSet.RegisterForChange(this, EnumerationItemStringDataObjectReferenceValueChangedPredicate, EnumerationItemStringDataObjectReferenceValueChangedCallback);
        }

        /// <summary>
        /// Returns true as soon as the changed object, compared with ==, is the
        /// DependentOnDataObject of any condition in any item's read dependencies.
        /// </summary>
        public bool EnumerationItemVisibilityChangedPredicate(DataObjectDescriptor changedDataObject)
        {
            foreach (var dependenciesDescriptor in mEnumParameterDescriptor.EnumerationItemReadDependencies.Values)
            {
                foreach (var dependencyDescriptor in dependenciesDescriptor.Dependencies)
                {
                    foreach (var dependencyConditionDescriptor in dependencyDescriptor.Conditions)
                    {
                        if (dependencyConditionDescriptor.DependentOnDataObject == changedDataObject)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void EnumerationItemVisibilityChangedCallback(DataObjectDescriptor changedDataObject)
        {
            HandleIconStates();
        }

        /// <summary>
        /// Matches only StringDataObjectDescriptor instances that appear among the descriptor's
        /// linked string data objects.
        /// </summary>
        public bool EnumerationItemStringDataObjectReferenceValueChangedPredicate(DataObjectDescriptor changedDataObject)
        {
            if (mEnumParameterDescriptor.StringDataObjectByOrdinalRef.Any() &&
                changedDataObject is StringDataObjectDescriptor &&
                mEnumParameterDescriptor.StringDataObjectByOrdinalRef.ContainsValue(changedDataObject as StringDataObjectDescriptor))
            {
                return true;
            }

            return false;
        }

        public void EnumerationItemStringDataObjectReferenceValueChangedCallback(DataObjectDescriptor changedDataObject)
        {
            var changedStringDataObject = (StringDataObjectDescriptor) changedDataObject;
            // A string data object missing from the index map leaves the list unchanged but still
            // raises the event below.
            if (mIndexByStringDataObject.ContainsKey(changedStringDataObject))
            {
                var index = mIndexByStringDataObject[changedStringDataObject];
                
                // delete old value from EnumerationItems and add new one to the defined postion
                EnumerationItems.RemoveAt(index);

                // RemoveAt followed by Insert at the same index keeps the list length and the
                // order of the other entries. With [A, B, C] and a change at index 1 to X, the
                // list becomes [A, X, C].
                var stringValueFromDataObject = EditDataSet.GetValue(changedStringDataObject).ToString();
                if (!string.IsNullOrEmpty(stringValueFromDataObject))
                {
                    EnumerationItems.Insert(index, stringValueFromDataObject);
                }
                else
                {
                    // use default value for logic dataobject
                    var enumerationItemOrdinalRef = mEnumParameterDescriptor.StringDataObjectByOrdinalRef.FirstOrDefault(x => x.Value == changedStringDataObject).Key;
                    // Finds the ordinal ref that owns this string data object and inserts its
                    // label text, the same fallback used during construction.
                    EnumerationItems.Insert(index, mEnumParameterDescriptor.EnumerationItemLabels[enumerationItemOrdinalRef].Text.Value);
                }
            }

            // Raised for every accepted change, including when the list was not touched, so
            // listeners can re-read EnumerationItems.
            FireEnumerationItemStringDataObjectReferenceChangedEvent();
        }

        public event System.EventHandler ResetEnumerationItemsToDefault;
        public void FireResetEnumerationItemsToDefaultEvent()
        {
            // The null-conditional invoke makes this a no-op when there are no subscribers;
            // handlers receive this view model as sender.
            ResetEnumerationItemsToDefault?.Invoke(this, System.EventArgs.Empty);
        }
        
        public event System.EventHandler EnumerationItemStringDataObjectReferenceChanged;
        private void FireEnumerationItemStringDataObjectReferenceChangedEvent()
        {
            EnumerationItemStringDataObjectReferenceChanged?.Invoke(this, System.EventArgs.Empty);
        }


        protected override bool RegularExpressionCheckActive => false;

        protected override void OnInit()
        {
            base.OnInit();

            // Fetched after base.OnInit. GetVisibleEnumerationItems dereferences this logic, so it
            // needs OnInit to have run.
            mSelectionLogic = ParameterManager.ParameterLogicFactory.GetParameterLogic<ISelectionLogic>(mEnumParameterDescriptor);
        }


        /// <summary>
        /// Holds display texts in label order. The callback above edits this same list instance
        /// instead of replacing it, so code holding the reference sees each change.
        /// </summary>
        public List<string> EnumerationItems { get; private set; }

        public IEnumerable<string> GetVisibleEnumerationItems()
        {
            // Delegates filtering to the selection logic with the current edit data set, so the
            // result reflects dependency values at call time.
            return mSelectionLogic.GetVisibleEnumerationItems(EditDataSet, mEnumParameterDescriptor);
        }
    }
}
