/*
 * Holds the upgrade flag and commands for the screen shown before an install. MainWindowViewModel
 * builds it with IsUpgrade set to true when an older version was detected.
 */
using System.Windows.Input;

namespace DRASATOR.Servicetool.Setup.ViewModels
{
    public class InstallUpgradeViewModel: ViewModelBase
    {
        public InstallUpgradeViewModel(bool isUpgrade, ICommand viewModifyCommand, ICommand installCommand, ICommand exitCommand)
        {
            this.ExitCommand = exitCommand;
            this.IsUpgrade= isUpgrade;
            this.ViewModifyCommand = viewModifyCommand;
            this.InstallCommand = installCommand;
        }
        public ICommand ExitCommand { get; }

        public ICommand InstallCommand { get; }

        public bool IsUpgrade { get; }

        public ICommand ViewModifyCommand { get; }
    }
}
