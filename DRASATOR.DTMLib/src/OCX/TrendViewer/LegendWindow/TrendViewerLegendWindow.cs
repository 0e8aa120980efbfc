/*
 * Shows a tool window that hosts a legend control for a given trend viewer and keeps it in step
 * with a LegendWindowViewModel. The constructor stores the view model and viewer, builds the
 * controls, and points the legend control at the viewer. It then sizes the window from the view
 * model's curve count and hides one grid column. View-model events drive closing, minimize and
 * restore, and resizing. The window saves its location to the view model on closing and reads it
 * back on load. Every handler attached in RegisterEvents is detached again once the form has
 * closed.
 */
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.C1FlexGrid.Classic;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DTMLib.OCX.TrendViewer.LegendWindow;
using TrendViewer3.Net20;
using Ixmetia.Common.Localization;

namespace DRASATOR.DTMLib.OCX.TrendViewer.LegendWindow
{
    public class TrendViewerLegendWindow : Form
    {
        private readonly LegendWindowViewModel mViewModel;
        private readonly TrendViewer3.Net20.TrendViewer mTrendViewer;

        private IContainer components;
        private LegendWnd.ctl_LegendWnd LegendWindow;
        private StatusStrip statusStrip;
        private Panel panel1;
        private ToolStripStatusLabel statusLabel;

        public TrendViewerLegendWindow(LegendWindowViewModel vm, TrendViewer3.Net20.TrendViewer trendViewer)
        {
            mTrendViewer = trendViewer;

            mViewModel = vm;

            InitializeComponent();

            LegendWindow.Dispatch = mTrendViewer;

            SetSizeOfLegendWindow();

            RemoveStatusColumn();

            RegisterEvents();

            Text = Manager.GetResString("LBL_FUNCTIONS_TRENDVIEW");
            statusLabel.Text = Manager.GetResString("DRASATOR.DTMLib.OCX.TrendViewer.LegendWindow.StatusLabel.Text");
        }

        /// <summary>
        /// Height is the window chrome plus the status strip plus 20 pixels per curve. For example,
        /// with 60 pixels of chrome, 10 curves give a maximum height of 260, while the starting
        /// height is capped at 6 curves, which gives 180.
        /// </summary>
        private void SetSizeOfLegendWindow()
        {
            // Calc needed height/width
            int heightOfTextOnly = Height - ClientSize.Height + statusStrip.Height;
            // A vertical ruler takes one extra 20-pixel row.
            if (mTrendViewer.Ruler.ViewType == enumRulerStyle.enumRST_VERTICAL)
            {
                heightOfTextOnly += 20;
            }

            int maximumHeight = heightOfTextOnly + (20 * mViewModel.NumberOfCurves);
            
            // The width limit is the primary screen width, read through the WPF SystemParameters
            // class. MaximumSize stops the user from making the window taller than all of its
            // curves need.
            MaximumSize = new System.Drawing.Size((int) System.Windows.SystemParameters.PrimaryScreenWidth, maximumHeight);
            MinimumSize = new System.Drawing.Size(200, 80);
            int numberOfVisibleCurves = mViewModel.NumberOfCurves;
            if (numberOfVisibleCurves > 6)
            {
                numberOfVisibleCurves = 6;
            }
            Height = heightOfTextOnly + (20 * numberOfVisibleCurves);
            Width = 450;
        }

        /// <summary>
        /// Assumes the grid is the legend control's second child and hides grid column 4. If the
        /// control's child order changes, this cast fails.
        /// </summary>
        private void RemoveStatusColumn()
        {
            ((C1FlexGridClassic) LegendWindow.Controls[1]).set_ColHidden(4, true);
        }

        private void RegisterEvents()
        {
            mViewModel.LegendWindowClosed += OnCloseRequest;
            mViewModel.PropertyChanged += ViewModelPropertyChanged;
            FormClosing += LegendWindowClosing;
            Load += LegendWindowLoad;
            Closed += ViewClosed;
            this.SizeChanged += LegendWindowSizeChanged;
        }


        private void LegendWindowSizeChanged(object sender, System.EventArgs e)
        {
            ResizeGrid();                     
        }

        private void ResizeGrid()
        {
            var flex = (C1FlexGridClassic) LegendWindow.Controls[1];
            // Uses the same 20 pixels per row as SetSizeOfLegendWindow, so the grid grows with its
            // rows and the panel scrolls.
            flex.Height = flex.Rows* 20;
        }

        private void OnCloseRequest(object sender, System.EventArgs e)
        {
            Close();
        }

        private void LegendWindowClosing(object sender, FormClosingEventArgs e)
        {
            // When the window is minimized or maximized, RestoreBounds holds its normal position.
            // That value is stored, so the window later reopens at a usable place.
            mViewModel.Location = WindowState == FormWindowState.Normal ? Location : RestoreBounds.Location;
        }

        private void LegendWindowLoad(object sender, System.EventArgs e)
        {
            // Reads back the location that LegendWindowClosing stored in the view model.
            Location = mViewModel.Location;
        }

        private void ViewClosed(object sender, System.EventArgs e)
        {
            // Detaching the handlers here stops the view model from calling into a form that has
            // closed.
            mViewModel.IsLegendWindowShown = false;
            UnregisterEvents();
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(PropertyName.For(() => mViewModel.IsMinimized)))
            {
                // When minimizing, the state is set before hiding. When restoring, the form is
                // shown before its state is set to Normal.
                if (mViewModel.IsMinimized)
                {
                    WindowState = FormWindowState.Minimized;
                    Hide();
                }
                else
                {
                    Show();
                    WindowState = FormWindowState.Normal;
                }
            }
            
            // A change in the curve count recomputes the size limits and the current height.
            if (e.PropertyName.Equals(PropertyName.For(() => mViewModel.NumberOfCurves)))
            {
                SetSizeOfLegendWindow();
            }
        }


        private void LegendWindow_CurveFormatText(short curveId, double value, ref string valueText)
        {
            var customDisplayValue = mViewModel.GetCustomDisplayValue(curveId, value);
            // A null result keeps the control's own value text.
            if (customDisplayValue != null)
            {
                valueText = customDisplayValue;
            }
        }


        private void UnregisterEvents()
        {
            mViewModel.LegendWindowClosed -= OnCloseRequest;
            mViewModel.PropertyChanged -= ViewModelPropertyChanged;
            FormClosing -= LegendWindowClosing;
            Load -= LegendWindowLoad;
            Closed -= ViewClosed;
            this.SizeChanged -= LegendWindowSizeChanged;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.LegendWindow = new LegendWnd.ctl_LegendWnd();
            this.statusStrip = new StatusStrip();
            this.statusLabel = new ToolStripStatusLabel();
            this.panel1 = new Panel();
            this.statusStrip.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // LegendWindow
            // 
            this.LegendWindow.AutoSize = true;
            this.LegendWindow.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.LegendWindow.Dispatch = null;
            this.LegendWindow.Dock = DockStyle.Top;
            this.LegendWindow.ImeMode = ImeMode.NoControl;
            this.LegendWindow.Location = new System.Drawing.Point(0, 0);
            this.LegendWindow.Margin = new Padding(0);
            this.LegendWindow.Name = "LegendWindow";
            this.LegendWindow.Size = new System.Drawing.Size(621, 305);
            this.LegendWindow.TabIndex = 0;
            this.LegendWindow.CurveFormatText += LegendWindow_CurveFormatText;
            // 
            // statusStrip
            // 
            this.statusStrip.AutoSize = false;
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.statusLabel });
            this.statusStrip.Location = new System.Drawing.Point(0, 296);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(638, 22);
            this.statusStrip.TabIndex = 1;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.LegendWindow);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(638, 296);
            this.panel1.TabIndex = 2;
            // 
            // TrendViewerLegendWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 318);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrendViewerLegendWindow";
            this.ShowInTaskbar = false;
            this.Text = "TrendViewerLegendWindow";
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
