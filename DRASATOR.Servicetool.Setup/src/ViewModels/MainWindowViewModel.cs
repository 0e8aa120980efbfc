/*
 * Drives the setup wizard by replacing CurrentViewModel screen by screen. A splash screen shows
 * until the engine's first known detection state. Then comes either a warning about a newer
 * installed version, or a EULA screen that leads to the install/upgrade or uninstall/repair
 * overview. Each action command starts an engine call and hands its progress stream to a new
 * ProgressViewModel. Installation-state updates run on the given scheduler, and the end of that
 * state stream picks the finished or error screen. _plannedAction and _isCancelled carry the
 * started action and any cancellation through to that final screen.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using DRASATOR.Servicetool.Setup.Commands;
using DRASATOR.Servicetool.Setup.Installer;
using System.Windows.Input;
using Ixmetia.Localization;

namespace DRASATOR.Servicetool.Setup.ViewModels
{
    public class MainWindowViewModel : PropertyChangedBase
    {
        private readonly DelegateCommand _cancelCommand;
        private readonly IInstallerEngine _installerEngine;
        private readonly DelegateCommand _installCommand;
        private readonly DelegateCommand _modifyCommand;

        private readonly DelegateCommand _repairCommand;
        private readonly IScheduler _scheduler;
        private readonly IShell _shell;
        private readonly DelegateCommand _uninstallCommand;


        /// <summary>
        /// Reads ModifyViewModel when it runs, not when it is built, so it shows whichever
        /// selection screen OnDetectionStateChanged set last.
        /// </summary>
        private readonly ICommand _showModifiyViewCommand;

        /// <summary>
        /// Set to true once the engine reports Cancelled and never set back, so every later
        /// completion is shown as cancelled.
        /// </summary>
        private bool _isCancelled;
        /// <summary>
        /// Action most recently started through SubscribeProgress. It picks the finished-screen
        /// result and builds the failure title key.
        /// </summary>
        private InstallationPlan _plannedAction;


        public MainWindowViewModel(IShell shell, IInstallerEngine installerEngine, IScheduler scheduler)
        {
            _shell = shell ?? throw new ArgumentNullException(nameof(shell));
            _installerEngine = installerEngine ?? throw new ArgumentNullException(nameof(installerEngine));
            _scheduler = scheduler ?? throw new ArgumentNullException(nameof(scheduler));

            _installCommand = new DelegateCommand(_ => Install());
            _uninstallCommand = new DelegateCommand(_ => Uninstall());
            _repairCommand = new DelegateCommand(_ => Repair());
            // Cancel is enabled only while InstallationState is Applying, and every state change
            // re-queries it.
            _cancelCommand = new DelegateCommand(_ => Cancel(), _ => IsApplying());
            _modifyCommand = new DelegateCommand(_ => Modify());

            // State changes are handled on _scheduler. When the stream ends with an error, the
            // error screen is shown; when it completes, the finished screen is shown.
            _installerEngine.WhenInstallationStateChanged.ObserveOn(_scheduler)
                .Subscribe(InstallationStateChanged, InstallationFailed, InstallationCompleted);

            _showModifiyViewCommand = new DelegateCommand(_ => CurrentViewModel = this.ModifyViewModel);

            ExitCommand = new DelegateCommand(_ => Exit());

            CurrentViewModel = new SplashScreenViewModel(this.ExitCommand);

            //Listen for the first indication that we have detected what products are installed and display the appropriate screen.
            this._installerEngine.WhenDetectionStateChanged
                .FirstAsync(ds => ds != DetectionState.Unknown)
                .Subscribe(OnDetectionStateChanged);

        }


        public ICommand CancelCommand => _cancelCommand;

        private void Exit()
        {
            // While an action is applying, Exit only asks whether to cancel and keeps the window
            // open; the user can exit from the screen shown afterwards.
            bool shutdown = true;
            if (CancelCommand.CanExecute(null)) //Means a delegated task is being performed
            {
                Cancel();
                shutdown = false;
            }

            if (shutdown)
            {
                _shell.InvokeShutdown();
            }
        }

        private void Cancel()
        {
            // The engine is told to cancel only if the user confirms; otherwise nothing changes.
            if (_shell.AskUserToCancelSetup())
            {
                _installerEngine.Cancel();
            }
        }

        public ViewModelBase CurrentViewModel
        {
            get => GetPropertyValue<ViewModelBase>();
            set => SetPropertyValue(value);
        }

        public ICommand ExitCommand { get; }

        public InstallationState InstallationState
        {
            get => GetPropertyValue<InstallationState>();
            // The setter goes through UpdateValueAndCommands so that CancelCommand's CanExecute is
            // re-queried on every state change.
            private set => UpdateValueAndCommands(value);
        }

        public ICommand InstallCommand => _installCommand;

        public ICommand ModifyCommand => _modifyCommand;

        public ModifyViewModel ModifyViewModel { get; set; }

        public ProgressViewModel Progress { get; private set; }

        public ICommand RepairCommand => _repairCommand;

        public ICommand UninstallCommand => _uninstallCommand;

        private void Install()
        {
            SubscribeProgress(_installerEngine.Install(), InstallationPlan.Install);
        }

        private void InstallationCompleted()
        {
            // A cancelled action still ends through completion, so the flag decides whether the
            // finished screen reports Cancelled or Normal.
            var displayResult = _isCancelled ? InstallationResult.Cancelled : InstallationResult.Normal;
            CurrentViewModel = new FinishedViewModel(ExitCommand, displayResult, _plannedAction);
        }

        private void InstallationFailed(Exception error)
        {
            // The body text is the exception message, and the title is found by key: a failed
            // Repair, for example, looks up "Repair.Failed".
            CurrentViewModel = new MessageViewModel(MessageType.Error, error.Message,
                Localizer.Instance.GetLocalizedText($"{_plannedAction}.Failed").Text,
                ExitCommand,_installerEngine.PackageErrors);
        }

        private void InstallationStateChanged(InstallationState newInstallationState)
        {
            InstallationState = newInstallationState;
            if (newInstallationState == InstallationState.Cancelled)
            {
                _isCancelled = true;
            }
        }

        private bool IsApplying()
        {
            return InstallationState == InstallationState.Applying;
        }

        private void Modify()
        {
            SubscribeProgress(_installerEngine.Modify(), InstallationPlan.Modify);
        }

        private void OnDetectionStateChanged(DetectionState detectionState)
        {
            // A newer installed version stops the flow: only a warning screen with an exit path is
            // shown.
            if (detectionState == DetectionState.NewerVersionPresent)
            {
                CurrentViewModel = new MessageViewModel(MessageType.Warning,
                    Localizer.Instance.GetLocalizedText("NewVersionIsAlreadyInstalled").Text,
                    Localizer.Instance.GetLocalizedText("DowngradeDetected").Text,
                    ExitCommand,_installerEngine.PackageErrors);
            }
            else
            {
                ICommand onNextCommand;
                ICommand onInstallModifyCommand;
                // Absent or OlderVersionPresent leads to the install/upgrade overview and the
                // install command. Any other known state leads to uninstall/repair and the modify
                // command.
                if (detectionState == DetectionState.Absent || detectionState == DetectionState.OlderVersionPresent)
                {
                    onNextCommand = new DelegateCommand(_ =>
                    {
                        CurrentViewModel =  new InstallUpgradeViewModel(
                            detectionState == DetectionState.OlderVersionPresent,
                            _showModifiyViewCommand,
                            this.InstallCommand,
                            ExitCommand
                        );
                    });
                    onInstallModifyCommand = _installCommand;
                }
                else
                {
                    onNextCommand = new DelegateCommand(_ =>
                    {
                        CurrentViewModel = 
                        new UninstallRepairViewModel(
                        _showModifiyViewCommand,
                        this.UninstallCommand,
                        this.RepairCommand,
                        ExitCommand);
                    });
                    onInstallModifyCommand = _modifyCommand;
                }
                
                // Selection screen for both branches: its back command returns to the overview
                // chosen above, and its apply command runs install or modify.
                this.ModifyViewModel = new ModifyViewModel(_installerEngine.Packages,
                    onNextCommand,
                    onInstallModifyCommand,
                    detectionState);
                // The EULA screen comes first, and its next command opens the overview built
                // above.
                CurrentViewModel = new EulaViewModel(onNextCommand, ExitCommand);
            }
            
        }

        private void Repair()
        {
            SubscribeProgress(_installerEngine.Repair(), InstallationPlan.Repair);
        }

        private void SubscribeProgress(IObservable<InstallProgress> whenProgressChanged,
            InstallationPlan plannedAction)
        {
            // The plan is stored before subscribing, so the completion or failure handlers
            // describe this action.
            _plannedAction = plannedAction;
            Progress = new ProgressViewModel(_shell, _scheduler, _installerEngine.Packages,
                whenProgressChanged, CancelCommand, plannedAction);
            CurrentViewModel = Progress;
            // Progress is an auto-property with a private setter that raises no notification, so
            // the change is announced here.
            NotifyPropertyChanged(nameof(Progress));
        }

        private void Uninstall()
        {
            SubscribeProgress(_installerEngine.Uninstall(), InstallationPlan.Uninstall);
        }

        /// <summary>
        /// Stores the value under the calling property's name, then re-queries CancelCommand, whose
        /// CanExecute reads InstallationState.
        /// </summary>
        private void UpdateValueAndCommands<T>(T value, [CallerMemberName] string propertyName = null)
        {
            this.SetPropertyValue(value, propertyName);
            _cancelCommand.RaiseCanExecuteChanged();
        }
    }
}
