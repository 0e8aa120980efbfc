/*
 * Shows the start-up assistant, from which the user starts an automatic scan or picks a demo
 * device, and records whether it opens at start-up. All state lives in the AssistantViewModel: the
 * scan button's Enabled follows CanStartAutomaticScan through data binding, the checkbox is copied
 * into ShowOnStartup, and each action closes the form before handing control to the view model.
 */
namespace DRASATOR.ExtensionPlugIn.Assistant
{
    using System;
    using System.Windows.Forms;

    using Ixmetia.Common.Localization;

    public partial class AssistantForm : Form
    {
        private readonly AssistantViewModel mAssistentViewModel;

        private readonly ILocalizationManager mLocalization;

        public AssistantForm(ILocalizationManager localization, AssistantViewModel assistentViewModel)
        {
            // Both fields must be set before InitializeComponent, whose resource manager reads
            // mLocalization.
            mLocalization = localization ?? NullLocalizationManager.Instance;
            mAssistentViewModel = assistentViewModel ?? throw new ArgumentNullException(nameof(assistentViewModel));

            this.InitializeComponent();

            this.AddBinding(automaticScanButton, "Enabled", nameof(AssistantViewModel.CanStartAutomaticScan));
            // Setting Checked here raises CheckedChanged when the value differs, which only writes
            // the same value back.
            showOnStartupCheckBox.Checked = mAssistentViewModel.ShowOnStartup;
            Text = mLocalization.GetResString("DRASATOR_DEVICE_ASSISTANT");
        }

        private void AddBinding(Control control, string propertyName, string dataMember)
        {
            control.DataBindings.Add(propertyName, mAssistentViewModel, dataMember);
        }

        private void AutomaticScanButton_Click(object sender, EventArgs e)
        {
            this.Close();
            // Posted to the UI thread, so it runs after the form is closed; the scan's log window
            // is then opened on the UI thread as at start-up.
            System.Threading.SynchronizationContext.Current.Post(_ => mAssistentViewModel.StartAutomaticScan(), null);
        }

        private void DemoModeButton_Click(object sender, EventArgs e)
        {
            using (var demoModeForm = new DemoModeForm(mLocalization, mAssistentViewModel))
            {
                // Only OK closes the assistant; the dialog has already stored the chosen device in
                // the shared view model.
                if (demoModeForm.ShowDialog(this) == DialogResult.OK)
                {
                    this.Close();
                    mAssistentViewModel.StartDemoMode();
                }
            }
        }

        private void ShowOnStartupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            mAssistentViewModel.ShowOnStartup = showOnStartupCheckBox.Checked;
        }
    }
}
