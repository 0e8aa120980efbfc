/*
 * Exception raised when a Flash wizard parameter descriptor cannot be resolved to a device
 * parameter; it builds a localized message from the descriptor.
 */
using System;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    class FlashParameterNotFoundException : FlashParameterExceptionBase
    {
        public FlashParameterNotFoundException(DeviceParameterDescriptor wizardParameter, string pageName)
            : base(wizardParameter, pageName)
        {
        }

        #region ApplicationException Implementation
        /// <summary>
        /// Fills the localized format with the page name, InternalId in decimal and in hex, and the
        /// device type, so InternalId "255" appears as "255" and "ff". A non-numeric InternalId
        /// makes reading Message throw FormatException.
        /// </summary>
        public override string Message
        {
            get
            {
                string s1 = string.Format
                    (
                    Ixmetia.DTMKit.Localisation.Manager.GetResString(
                    DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_FLASH_PARAM_NOT_FOUND_EX"),
                    mPageName,
					mWizardParameter.InternalId,
					Convert.ToInt32(mWizardParameter.InternalId).ToString("x"),
                    DeviceType
                    );

                return s1;
            }
        }
        #endregion
    }
}
