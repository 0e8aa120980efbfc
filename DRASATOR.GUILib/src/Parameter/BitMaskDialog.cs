/*
 * Shows each bit of a bit-mask parameter as a checkable entry in a modal dialog and writes every
 * check change straight back to the matching bit view model as it happens. The constructor fills
 * the list in collection order, so a list index is also an index into the bit view model
 * collection, which the ItemCheck handler relies on. The OK button reads DOWNLOAD instead of OK
 * when the parameter is online.
 */
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Ixmetia.Common.Localization;

namespace DRASATOR.GUILib.Parameter
{
    public partial class BitMaskDialog : Form
    {
        #region Fields

        private readonly ReadOnlyCollection<BitMaskParameterViewModel.BitViewModel> mBitViewModels;
        private readonly ILocalizationManager mLocalization;

        #endregion

        public BitMaskDialog(ILocalizationManager localization, BitMaskParameterViewModel bitMaskParameterViewModel)
        {
            // The localization manager must be stored before InitializeComponent runs, because the
            // designer code builds its resource manager from this field.
            mLocalization = localization ?? throw new ArgumentNullException("localization");

            InitializeComponent();

            if (bitMaskParameterViewModel == null)
            {
                throw new ArgumentNullException("bitMaskParameterViewModel");
            }

            // The same collection is kept for the check handler, so list entries and bit view
            // models stay paired by index.
            mBitViewModels = bitMaskParameterViewModel.BitViewModels;
            Text = bitMaskParameterViewModel.Name;
            Icon = bitMaskParameterViewModel.ManufacturerIcon;

            InitCheckedListBox();
            mButtonOk.Text = bitMaskParameterViewModel.IsOnline ? mLocalization.GetResString("DOWNLOAD") : mLocalization.GetResString("OK");
        }

        #region Private Methods

        #region GUI

        #region Buttons
        
        private void CheckedListBoxItemCheckEventHandler(object sender, ItemCheckEventArgs e)
        {
            var index = e.Index;
            // ItemCheck fires before the list updates its own state, so the new state comes from
            // NewValue; Indeterminate and Unchecked both clear the bit.
            mBitViewModels[index].Checked = e.NewValue == CheckState.Checked;
        }

        #endregion

        #endregion

        private void InitCheckedListBox()
        {
            foreach (var bitViewModel in mBitViewModels)
            {
                // Items are added in collection order with their current state, so item 0 is the
                // first bit view model, item 1 the second, and so on.
                mCheckedListBox.Items.Add(bitViewModel.Name, bitViewModel.Checked);
            }
        }

        #endregion
    }
}
