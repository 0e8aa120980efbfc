/*
 * Modal picker that lists the view model's Devices by their Name property. Each selection change
 * stores the chosen item in the shared view model's SelectedDevice, so the caller reads the result
 * from the view model and checks only DialogResult.
 */
namespace DRASATOR.ExtensionPlugIn.Assistant
{
    using System;
    using System.Windows.Forms;

    using PWID.Interfaces;

    using Ixmetia.Common.Localization;

    public partial class DemoModeForm : Form
    {
        private readonly ILocalizationManager mLocalization;

        private readonly AssistantViewModel mViewModel;

        public DemoModeForm(ILocalizationManager localization, AssistantViewModel viewModel)
        {
            mLocalization = localization ?? NullLocalizationManager.Instance;
            mViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

            this.InitializeComponent();

            mListBox.DisplayMember = "Name";
            mListBox.DataSource = viewModel.Devices;
        }

        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items that are not IQuaneVelCatalogueNode store null.
            mViewModel.SelectedDevice = mListBox.SelectedItem as IQuaneVelCatalogueNode;
            // OK is disabled while nothing is selected.
            mOkButton.Enabled = mListBox.SelectedItem != null;
        }
    }
}
