/*
 * Command that shows the application view. Each request builds a new AppView. After the base
 * setup, InitView hands it the GUI manager and the first entry of the GUI description's
 * AppViewDescription list.
 */
using Ixmetia.GUILib;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView;
using Ixmetia.DTMKit;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views
{
    public class ShowAppView : ShowView
    {
        private const int APPVIEW_DESCRIPTION_INDEX = 0;

        #region Constructors

        public ShowAppView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {

        }

        #endregion Constructors

        #region ShowView Members

        protected override IDtm2Component GetOrInstantiateView(Ixmetia.GUILib.Command.CommandInfo commandInfo = null)
        {
            // commandInfo is ignored; no existing view is reused.
            return new AppView();
        }

        protected override void InitView(IDtm2Component view)
        {
            // The view must also implement IView for the following cast.
            base.InitView(view);
            ((IView)view).InitView(DtmGuiManager, DtmGuiManager.DtmGuiDescription.AppViewDescription[APPVIEW_DESCRIPTION_INDEX]);
        }

        #endregion ShowView Members
    }
}
