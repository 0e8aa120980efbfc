/*
 * Opens a legend window for a view model as a modeless form on top of a given trend viewer. When
 * the program is not running inside the Visual Studio process, the form is owned by the main
 * window of the current process.
 */
using System.Diagnostics;
using System.Windows.Forms;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DTMLib.OCX.TrendViewer.LegendWindow;
using TrendViewer3.Net20;
using Ixmetia.DTMKit.Controls;

namespace DRASATOR.DTMLib.OCX.TrendViewer.LegendWindow
{
    public interface ITrendViewerLegendWindowFactory
    {
        void CreateAndShowLegendWindow(LegendWindowViewModel legendWindowVm);
    }

    public class TrendViewerLegendWindowFactory : ITrendViewerLegendWindowFactory
    {
        private readonly TrendViewer3.Net20.TrendViewer mTrendViewer;

        /// <summary>
        /// The same trend viewer is passed to every window this factory creates.
        /// </summary>
        public TrendViewerLegendWindowFactory(TrendViewer3.Net20.TrendViewer trendViewer)
        {
            mTrendViewer = trendViewer;
        }

        public void CreateAndShowLegendWindow(LegendWindowViewModel legendWindowVm)
        {
            var view = new TrendViewerLegendWindow(legendWindowVm, mTrendViewer);
            SetOwner(view);
            view.Show();
        }

        private void SetOwner(Form view)
        {
            // Skips setting the owner when running in the Visual Studio process named "devenv".
            if (Process.GetCurrentProcess().ProcessName != "devenv")
            {
                var current = Process.GetCurrentProcess();
                // An owned form stays above its owner and is minimized and closed with it.
                view.Owner = SpecialWindowFunctions.GetWindowFromHandle(current.MainWindowHandle);
            }
        }

    }
}
