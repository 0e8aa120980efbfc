/*
 * Sends every attempt to close the main window to the view model's exit command instead of closing
 * directly, and caches the view model whenever the DataContext changes.
 */
using System.ComponentModel;
using System.Windows;
using DRASATOR.Servicetool.Setup.ViewModels;

namespace DRASATOR.Servicetool.Setup.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        private MainWindowViewModel _mainWindowViewModel;

        public MainWindow()
        {
            InitializeComponent();
            this.DataContextChanged += DataContextChangedEventHandler;
        }

        private void DataContextChangedEventHandler(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            _mainWindowViewModel = (MainWindowViewModel)this.DataContext;
        }

        protected override void OnClosing(CancelEventArgs cancelEventArgs)
        {
            // The close is cancelled here, and the DataContext must already be a
            // MainWindowViewModel, or the next line throws.
            cancelEventArgs.Cancel = true;
            _mainWindowViewModel.ExitCommand.Execute(null);

            base.OnClosing(cancelEventArgs);
        }
    }
}
