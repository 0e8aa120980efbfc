namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views
{
    using Crownwood.DotNetMagic.Controls;
    using DRASATOR.DTMLib;
    using DRASATOR.DeviceDescription;
    using Ixmetia.DTMKit;

    /// <summary>
    /// ViewTabPage contains an IDtm2Component view with the given command handler id which is used to identify the view.
    /// </summary>
    public class ViewTabPage : TabPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewTabPage" /> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="commandHandlerId">The command handler id.</param>
        /// <param name="view">The view.</param>
        public ViewTabPage(string title, string commandHandlerId, IDtm2Component view)
            : base(title)
        {
            // CommandHandlerId is the key ViewsContainer uses to find this page again. Because it
            // has a public setter, changing it changes which id finds the page. View is fixed here
            // and read by the selection handlers.
            CommandHandlerId = commandHandlerId;
            View = view;
        }

        /// <summary>
        /// Gets or sets the command handler id.
        /// </summary>
        /// <value>
        /// The command handler id.
        /// </value>
        public string CommandHandlerId { get; set; }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>
        /// The view.
        /// </value>
        public IDtm2Component View { get; private set; }
    }
}
