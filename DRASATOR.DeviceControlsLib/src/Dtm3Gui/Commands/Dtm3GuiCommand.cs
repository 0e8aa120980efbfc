/*
 * Before a GUI command runs, checks whether the shared global edit data set has unsaved parameters
 * and, if so, asks the user whether to discard them. The command is enabled only when nothing is
 * pending or the user agrees to discard.
 */
using System.Xml.Serialization;
using DRASATOR.BusinessModel;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib;
using Ixmetia.Common.Localization;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands
{
    public abstract class Dtm3GuiCommand : CommandHandler
    {
        protected readonly IDtmGuiManagerNew DtmGuiManager;

        protected Dtm3GuiCommand(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription)
        {
            // The GUI passed in must implement IDtmGuiManagerNew, or this cast throws
            // InvalidCastException during construction.
            DtmGuiManager = (IDtmGuiManagerNew)gui;
        }

        protected ILocalizationManager Localization => DtmGuiManager.Bo.Kernel.Localization;

        protected override bool CanExecute()
        {
            var canExecute = true;

            // With no unsaved parameters the user is not asked and the command stays enabled.
            // Otherwise the answer from ShouldChangesBeDiscarded becomes the result.
            if (DtmGuiManager.DataSetManager.DTM2GlobalEditDataSet.ExistUnsavedParameters(null))
            {
                canExecute = UserInteractions.ShouldChangesBeDiscarded(DtmGuiManager.Bo.Kernel,
                    DtmGuiManager.DataSetManager.DTM2GlobalEditDataSet);
            }

            return canExecute;
        }

    }
}
