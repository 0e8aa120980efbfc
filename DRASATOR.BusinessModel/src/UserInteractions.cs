/*
 * Asks the user, through the kernel's dialog, whether modified parameters should be discarded, and
 * rolls them back on the given data set if so.
 */
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel
{
    using Ixmetia.DTMKit.XML;

    using Parameter;

    public static class UserInteractions
    {
        public static bool ShouldChangesBeDiscarded(IKernel kernel, IGlobalParameterDataSet globalEditDataSet)
        {
            // Only an explicit Yes discards and returns true; No, which is also the default
            // button, or any other result leaves the data set untouched and returns false.
            if (ResultMessageEnum.buttonYes == ShowModifiedParametersDialog(kernel))
            {
                 globalEditDataSet.UndoModifiedParameters(null);
                return true;
            }

            return false;
        }

        private static ResultMessageEnum ShowModifiedParametersDialog(IKernel kernel)
        {
            // Both resource keys are built by prefixing Config.StringResource, so title and text
            // come from the same localized string set.
            var messageTitle = kernel.Localization.GetResString(Config.StringResource + "MSG_TITLE_DISCARD_MODIFIED_PARAMS");
            var messageText = kernel.Localization.GetResString(Config.StringResource + "MSG_TEXT_DISCARD_MODIFIED_PARAMS");
            return kernel.OnQuanevelDialog(messageText, messageTitle, MessageTypesEnum.messageQuestion,
                                                 MessageButtonsEnum.buttonsYesNo, MessageDefaultEnum.buttonNo);
        }
    }
}
