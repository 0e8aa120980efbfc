/*
 * Screen shown while detection runs. It offers only the exit command, which must not be null.
 */
using System;
using System.Windows.Input;

namespace DRASATOR.Servicetool.Setup.ViewModels
{
    public class SplashScreenViewModel : ViewModelBase
    {
        public SplashScreenViewModel(ICommand exitCommand)
        {
            this.ExitCommand = exitCommand ?? throw new ArgumentNullException(nameof(exitCommand));
        }

        public ICommand ExitCommand { get; }
        
    }
}
