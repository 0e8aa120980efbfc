using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;

namespace Ixmetia.DTMKit.Controls.BasicControls
{
    /// <summary>
    /// Status bar of a parameter screen. Panels: 0 online state, 1 data source, 2 data set,
    /// 3 and 4 free, 5 direct mode, 6 data logger state (set by derived bars).
    /// </summary>
    public class FDTStatusBar : StatusBar
    {
        protected bool mDirectModeActive;
        private DataSourceState mDataSourceState;

        public FDTStatusBar(ILocalizationManager localization)
        {
            Localization = localization;
            ShowPanels = true;
            // All seven panels exist from the start, so derived bars can address indexes 0 to 6
            // directly.
            for (int i = 0; i < 7; i++)
                Panels.Add(new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Contents });
            // Panel 4 takes up the remaining width, which pushes panels 5 and 6 to the right edge.
            Panels[4].AutoSize = StatusBarPanelAutoSize.Spring;
        }

        public ILocalizationManager Localization { get; }

        public IParameterDataSetBase DataSet { get; set; }

        /// <summary>
        /// Virtual so derived bars can extend it; the base setter keeps the field and panel 5 in
        /// step.
        /// </summary>
        public virtual bool DirectModeActive
        {
            get { return mDirectModeActive; }
            set
            {
                mDirectModeActive = value;
                // The text is fixed English and does not go through Localization; it is emptied
                // when the mode is off.
                Panels[5].Text = value ? "Direct Active Mode" : string.Empty;
            }
        }

        public DataSourceState DataSourceState
        {
            get { return mDataSourceState; }
            set
            {
                mDataSourceState = value;
                // The enum member name is shown as is, not localized.
                Panels[1].Text = value.ToString();
            }
        }
    }
}
