/*
 * Holds the commands for the screen shown when the bundle is already installed: package selection,
 * uninstall, repair and exit. None of the arguments is checked for null.
 */
using System.Windows.Input;

namespace DRASATOR.Servicetool.Setup.ViewModels
{
    public class UninstallRepairViewModel: ViewModelBase
    {
        public UninstallRepairViewModel(ICommand viewModifyCommand, ICommand uninstallCommand, ICommand repairCommand, ICommand exitCommand)
        {
            ViewModifyCommand = viewModifyCommand;
            UninstallCommand = uninstallCommand;
            this.RepairCommand = repairCommand;
            this.ExitCommand = exitCommand;
        }

        public ICommand ExitCommand { get; }

        public ICommand RepairCommand { get; }

        public ICommand UninstallCommand { get; }

        public ICommand ViewModifyCommand { get; }
    }
}
