/*
 * Opens a settings form for the GUI parameters instead of a container view. Before opening, it
 * copies the stored cyclic upload delay from user settings into the timer-interval parameter,
 * converting milliseconds to seconds. When the form closes, a positive value read back is
 * converted to milliseconds, applied to the cyclic updater and saved in user device settings. Both
 * steps find the parameter by its localized label. The second Visibility flag is true only when
 * the collection holds at least one description.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DTMLib;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;
using Config = DRASATOR.DTMLib.Config;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views
{
    public class ShowSettingsForm : ShowView
    {
        private readonly IDtmGuiManagerNew mDtmGuiManagerNew;

        private readonly GuiParametersCollectionDescriptor mGuiParamsDescriptor;
        public ShowSettingsForm(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription)
        {
            // A gui that is not an IDtmGuiManagerNew leaves null here, and the next line throws
            // NullReferenceException.
            mDtmGuiManagerNew = gui as IDtmGuiManagerNew;
            mGuiParamsDescriptor = mDtmGuiManagerNew.GuiParametersCollection;
        }

        public override Visibility CheckVisibility()
        {
            bool visible = mGuiParamsDescriptor != null && mGuiParamsDescriptor.GuiParametersDescription != null
                                                        && mGuiParamsDescriptor.GuiParametersDescription.Count > 0;
            return new Visibility(true, visible);
        }

        protected override bool OnExecute(CommandInfo commandInfo = null)
        {
            // Runs before the form is built, so the descriptor handed to the form already holds
            // the stored interval.
            SetCorrectUpdateIntervalFromUserSettings(mGuiParamsDescriptor);
            var settingsForm = new SettingsForm(Localization,
                mGuiParamsDescriptor, DtmGuiManager.GuiConfigurations.DRASATORLogoIconFile, DtmGuiManager.GuiConfigurations.Installpath);

            // The close handler is the only place where a changed interval is applied and saved.
            settingsForm.FormClosed += OnSettingsFormOnClosed;
            // Uses ShowView's InitView, but skips the views container, so the alive-view check of
            // ShowView does not apply.
            InitView(settingsForm);

            return true;
        }

        private void SetCorrectUpdateIntervalFromUserSettings(GuiParametersCollectionDescriptor guiParamsDescriptor)
        {
            // Example: a stored 1500 ms gives 1500 / 1000 = 1.5 s. The decimal cast keeps the
            // fraction that integer division would drop.
            decimal cyclicDelayInSec = (decimal)mDtmGuiManagerNew.Bo.UserSettingsManager.UserDeviceSettings.CyclicUploadDelayInMs / 1000;
            var key = mDtmGuiManagerNew.Bo.Kernel.Localization.GetResString(Config.DefaultResource + "TEXT_GUIPARAM_TIMER_INTERVAL_TEXT");
            // The parameter is found by its localized label text, not by an id.
            var guiParameterDescriptor = Services.Online.OnlineServices.FindParameterDescriptor(guiParamsDescriptor, key);
            // If no parameter has that label, this yields null and the assignment below throws
            // NullReferenceException; a descriptor of another type throws InvalidCastException
            // here.
            var numericUpDownGuiParameterDescriptor = (NumericUpDownGuiParameterDescriptor)guiParameterDescriptor;
            numericUpDownGuiParameterDescriptor.Value = cyclicDelayInSec;
        }

        protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
        {
            // OnExecute builds its form itself, so this is not reached through it; calling it
            // throws NotSupportedException.
            throw new NotSupportedException();
        }

        private void OnSettingsFormOnClosed(object sender, EventArgs eventArgs)
        {
            var key = mDtmGuiManagerNew.Bo.Kernel.Localization.GetResString(Config.DefaultResource + @"TEXT_GUIPARAM_TIMER_INTERVAL_TEXT");
            var descriptor = Services.Online.OnlineServices.FindParameterDescriptor(mGuiParamsDescriptor, key);
            // The number field takes a negative entry as its lowest value, 0, as WinForms does; 0 is refused, so the saved interval stays.
            if (descriptor != null && !string.IsNullOrEmpty(descriptor.CurrentSelectedValue) && Convert.ToDecimal(descriptor.CurrentSelectedValue) > 0)
            {
                // Example: 2.5 s gives 2.5 * 1000 = 2500 ms. Convert.ToInt32 rounds half to even,
                // so 0.0005 s gives 0.5 and then 0, and a result beyond the int range throws
                // OverflowException.
                int newUploadIntervalMs = Convert.ToInt32(Convert.ToDecimal(descriptor.CurrentSelectedValue)*1000);
                // The new interval goes to the running updater first, then to the persisted
                // settings.
                mDtmGuiManagerNew.OnlineServices.CyclicUpdater.UpdateInterval = newUploadIntervalMs;

                mDtmGuiManagerNew.Bo.UserSettingsManager.UserDeviceSettings.CyclicUploadDelayInMs = newUploadIntervalMs;
                // Persisting the delay lets the next OnExecute read it back in
                // SetCorrectUpdateIntervalFromUserSettings.
                mDtmGuiManagerNew.Bo.UserSettingsManager.SaveDeviceSettings();
            }
        }
    }
}
