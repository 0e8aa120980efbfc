/*
 * Presents a boolean parameter as a two-entry enumeration, so it can be edited through the same
 * list-based interface as enum parameters. The constructor fills EnumerationItems once from the
 * descriptor's localized false and true texts. GetVisibleEnumerationItems hands back that same
 * list unchanged.
 */
namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels {
    using System;
    using System.Collections.Generic;
    using DRASATOR.BusinessModel.Parameter;
    using DRASATOR.DeviceDescription.ParameterDescriptors;
    using Ixmetia.Common.Dispatching;
    using Ixmetia.DTMKit.Engine;


    public class BoolParameterViewModel : EditableParameterViewModel, IEnumParameterViewModel {
        readonly BoolParameterDescriptor mBoolParameterDescriptor;

        public BoolParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, BoolParameterDescriptor boolParameterDescriptor, IDispatcher guiDispatcher,bool showInternalId)
            : base(editDataSet, kernel, onlineManager, parameterManager, boolParameterDescriptor, guiDispatcher, showInternalId) {
            mBoolParameterDescriptor = boolParameterDescriptor;

            // SetEnumerationItems adds the false text first and the true text second, so index 0
            // holds the false label and index 1 the true label.
            EnumerationItems = new List<string>();
            SetEnumerationItems();
        }

        private void SetEnumerationItems() {
            EnumerationItems.Add(mBoolParameterDescriptor.TextFalse.Text.Value);
            EnumerationItems.Add(mBoolParameterDescriptor.TextTrue.Text.Value);
        }

        public List<string> EnumerationItems { get; private set; }

        /// <summary>
        /// Returns the list object itself, not a filtered copy, so every entry is always visible.
        /// </summary>
        public IEnumerable<string> GetVisibleEnumerationItems() {
            return EnumerationItems;
        }

        public event EventHandler ResetEnumerationItemsToDefault;
        public void FireResetEnumerationItemsToDefaultEvent() {
            ResetEnumerationItemsToDefault?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler EnumerationItemStringDataObjectReferenceChanged;
        private void FireEnumerationItemStringDataObjectReferenceChangedEvent() {
            EnumerationItemStringDataObjectReferenceChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returning false means the base OnInit compiles no regex, and the DisplayValue setter
        /// writes text without a pattern check.
        /// </summary>
        protected override bool RegularExpressionCheckActive { get { return false; } }

    }
}
