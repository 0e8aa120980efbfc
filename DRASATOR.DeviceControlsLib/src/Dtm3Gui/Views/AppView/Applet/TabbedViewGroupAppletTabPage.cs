/*
 * Tab page built from a TabDescriptor, which supplies its caption and tooltip and is kept for
 * later lookup; it counts as loaded once it holds any child control.
 */
using System.Windows.Forms;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet
{
    public class TabbedViewGroupAppletTabPage:TabPage
    {
        public TabDescriptor TabDescriptor { get; private set; }
        public TabbedViewGroupAppletTabPage(TabDescriptor tabDescriptor):base(tabDescriptor.LanguageDescription.Text.Value)
        {
            ToolTipText = tabDescriptor.LanguageDescription.Help.Value;
            TabDescriptor = tabDescriptor;
        }

        public bool IsTabPageLoaded
        {
            // The constructor adds no controls, so a new page reports false until content is
            // added.
            get { return Controls.Count>0; }
        }

    }
}
