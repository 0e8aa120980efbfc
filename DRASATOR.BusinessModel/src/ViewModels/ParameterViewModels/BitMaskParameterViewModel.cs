namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using DRASATOR.BusinessModel.Parameter;
    using DRASATOR.DeviceDescription;
    using DRASATOR.DeviceDescription.ParameterDescriptors;
    using Ixmetia.Common.Dispatching;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.DTMKit.FDT;


    /// <summary>
    /// Shows an integer parameter as individual bit checkboxes, one per labelled bit index in the
    /// descriptor. Unlabelled bits are never changed.
    /// </summary>
    public class BitMaskParameterViewModel : EditableParameterViewModel {
        readonly IKernel mKernel;
        readonly BitMaskParameterDescriptor mBitMaskParameterDescriptor;


        public BitMaskParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, BitMaskParameterDescriptor parameterDescriptor, IDispatcher guiDispatcher, bool showInternalId)
            : base(editDataSet, kernel, onlineManager, parameterManager, parameterDescriptor, guiDispatcher, showInternalId) {
            mKernel = kernel;
            mBitMaskParameterDescriptor = parameterDescriptor;

            BitViewModels = CreateBitViewModels(parameterDescriptor);

            LoadValueFromDataSet();
        }
        public ReadOnlyCollection<BitViewModel> BitViewModels { get; }
        public bool IsOnline { get { return mKernel.State == DTMState.Online; }  }
        public Icon ManufacturerIcon { get { return mKernel.ManufacturerIcon; } }

        protected override bool RegularExpressionCheckActive { get { return false; } }



        /// <summary>
        /// Loads the value from the data set and updates the bit states.
        /// </summary>
        public void LoadValueFromDataSet() {
            var dataSetValue = GetDataSetValue();
            UpdateBitViewModels(dataSetValue);
        }

        /// <summary>
        /// Only saving manual changes triggered by the user. The check for the value change should therefore happen here and not while setting the BitViewModel.Checked property.
        /// </summary>
        public void SaveChangesToEditDataSet() {
            var currentValue = GetDataSetValue();
            var newValue = ApplyBitViewModelValues(currentValue);
            SetEditDataSetValue(newValue);
        }

        /// <summary>
        /// Reloads the parameter value from the data set and updates the GUI to display changes
        /// </summary>
        public override void ValueChangedCallback(DataObjectDescriptor changedDataObject) {
            LoadValueFromDataSet();
            base.ValueChangedCallback(changedDataObject);
        }

        private static ReadOnlyCollection<BitViewModel> CreateBitViewModels(BitMaskParameterDescriptor bitMaskParameterDescriptor) {
            return bitMaskParameterDescriptor.BitLabelByIndex.Keys.Select(index => new BitViewModel(bitMaskParameterDescriptor, index)).ToList().AsReadOnly();
        }

        /// <summary>
        /// A bit's stored value is its Checked state, flipped when the bit is inverted. For
        /// example, with index 3 checked and not inverted, 0x01 becomes 0x09.
        /// </summary>
        private uint ApplyBitViewModelValues(uint currentValue) {
            foreach (var bitViewModel in BitViewModels) {
                // Index must be below 32, because C# masks the shift count, so 1u << 32 equals 1.
                var mask = 1u << bitViewModel.Index;

                if (bitViewModel.IsInverted ? !bitViewModel.Checked : bitViewModel.Checked) {
                    currentValue |= mask;
                } else {
                    currentValue &= ~mask;
                }
            }

            return currentValue;
        }




        /// <summary>
        /// Gets the parameter data set value assigned to this view model.
        /// </summary>
        private uint GetDataSetValue() {
            DataObjectDescriptor dataObjectDescriptor = mBitMaskParameterDescriptor.DataObject;
            return Convert.ToUInt32(EditDataSet.GetValue(dataObjectDescriptor));
        }

        /// <summary>
        /// Sets the parameter data set value assigned to this view model.
        /// </summary>
        private void SetEditDataSetValue(uint value) {
            DataObjectDescriptor dataObjectDescriptor = mBitMaskParameterDescriptor.DataObject;
            EditDataSet.SetValue(dataObjectDescriptor, value);
        }

        private void UpdateBitViewModels(uint currentValue) {
            foreach (var bitViewModel in BitViewModels) {
                // Uses an int shift, so index 31 gives a negative mask. The & is still correct
                // after promotion to long.
                var isSet = (currentValue & (1 << bitViewModel.Index)) != 0;

                // The bits are inverted via the 'IsInverted' parameter.
                // Inverting them here instead would also affect the checked notation in device catalog, because it is also shown here (P1111[0].
                bitViewModel.Checked = bitViewModel.IsInverted ? !isSet : isSet;
            }
        }




        /// <summary>
        /// Creates bit maps out of an uint value to keep the original data coherence in-tact
        /// </summary>

        public class BitViewModel : INotifyPropertyChanged {
            readonly Ixmetia.Common.Localization.Label mLabel;
            bool mChecked;


            /// <summary>
            /// The index must be a key in both BitLabelByIndex and IsInvertedByIndex, or the lookup
            /// throws.
            /// </summary>
            internal BitViewModel(BitMaskParameterDescriptor bitMaskParameterDescriptor, int index) {
                mLabel = bitMaskParameterDescriptor.BitLabelByIndex[index];
                IsInverted = bitMaskParameterDescriptor.IsInvertedByIndex[index];
                Index = index;
            }

            public bool Checked {
                get { return mChecked; }
                set {
                    if (mChecked == value) return;
                    mChecked = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Checked)));
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
            public int Index { get; }
            /// <summary>
            /// Text for Label of Menu BitView
            /// </summary>
            public string Name { get { return mLabel.Text.Value; } }
            internal bool IsInverted { get; }
        }
    }
}
