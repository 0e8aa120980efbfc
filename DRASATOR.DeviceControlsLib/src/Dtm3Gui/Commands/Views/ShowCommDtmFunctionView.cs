/*
 * Opens a view for a device function when a command runs. It overrides ShowView's view factory so
 * that each call builds a fresh CommDtmFunctionView from the function id and control name held in
 * the command's descriptor.
 */
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.DeviceControlsLib.GuiDescription.Command;
using DRASATOR.DeviceDescription;
using Ixmetia.Common;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;


namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views
{
    /// <summary>
    /// Holds no state of its own; the GUI and descriptor are kept by ShowView.
    /// </summary>
    public class ShowCommDtmFunctionView : ShowView
    {
        public ShowCommDtmFunctionView(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription)
        {
        }

        /// <summary>
        /// Builds a new view on every call; nothing is cached here. CommandDescription must be a
        /// DtmFunctionCommandDescriptor, or the cast throws.
        /// </summary>
        protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
        {
            var commandDescriptor = (DtmFunctionCommandDescriptor)CommandDescription;
            // The view depends only on these two descriptor values; commandInfo is ignored.
            return new CommDtmFunctionView(commandDescriptor.FunctionId, commandDescriptor.ControlFullQualifiedName);
        }

    }
}
