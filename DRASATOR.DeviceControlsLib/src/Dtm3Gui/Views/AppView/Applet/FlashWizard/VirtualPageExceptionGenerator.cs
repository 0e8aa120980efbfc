/*
 * Formats localized messages for flash-wizard parameter errors: the base class stores the
 * parameter descriptor and page name, and the derived exception overrides Message to build text
 * from them plus a device-type label.
 */
using DRASATOR.DTMLib;
using Ixmetia.DTMKit.Localisation;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    using GuiDescription.AppView.Applet;
    using System;
    using static System.Convert;

    class ParameterIsNotAnEnumParameterException : FlashParameterExceptionBase
    {
        /// <summary>
        /// The page name is passed as empty, so the page slot in the formatted message stays blank.
        /// </summary>
        public ParameterIsNotAnEnumParameterException(DeviceParameterDescriptor wizardParameter) : base(wizardParameter, "")
        {
        }


        public override string Message
        {
            get
            {
                // Placeholders are filled in order: page name, parameter id, the id as lowercase
                // hex (255 gives "ff"), then the device-type label.
                return string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_FLASH_ENUM_PARAM_NOT_FOUND_EX"), mPageName, mWizardParameter.InternalId, ToInt32(mWizardParameter.InternalId).ToString("x"), DeviceType);
            }
        }
    }

    class FlashParameterExceptionBase : Exception
    {
        protected readonly DeviceParameterDescriptor mWizardParameter;
        protected readonly string mPageName;

        /// <summary>
        /// Neither argument is checked, so a null descriptor fails only when DeviceType or Message
        /// dereferences it.
        /// </summary>
        public FlashParameterExceptionBase(DeviceParameterDescriptor wizardParameter, string pageName)
        {
            mWizardParameter = wizardParameter;
            mPageName = pageName;
        }

        protected string DeviceType
        {
            get
            {
                string devType = "HMI";
                // Only Drive modules count as the pump; every other module type reports as HMI.
                if (mWizardParameter.AssociatedToDeviceType.ModuleType == DRASATOR.IDTMLib.DeviceInformation.ModuleType.Drive)
                {
                    devType = "pump";
                }

                return devType;
            }
        }
    }
}
