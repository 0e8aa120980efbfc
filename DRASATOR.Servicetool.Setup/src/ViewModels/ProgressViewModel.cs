/*
 * Progress screen state. Each InstallProgress update, handled on the given scheduler, is copied
 * into the message, the two percentages and the current package id. The id is resolved against a
 * list filled from the package stream. Values that are not set fall back to localized placeholder
 * texts. Stream errors are prefixed with the current package name and shown through the shell, and
 * Dispose ends both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using DRASATOR.Servicetool.Setup.Installer;
using Ixmetia.Localization;

namespace DRASATOR.Servicetool.Setup.ViewModels
{
    public sealed class ProgressViewModel : ViewModelBase, IDisposable
    {
        private readonly IShell _shell;
        private readonly IDisposable _subscription;

        private IPackage _currentPackage;
        private string _currentPackageId;

        /// <summary>
        /// Filled from the package stream. If a progress id arrives before its package is listed,
        /// _currentPackage stays null until the id changes again.
        /// </summary>
        private List<IPackage> _packages = new List<IPackage>();

        public ProgressViewModel(
            IShell shell,
            IScheduler scheduler,
            IObservable<IPackage> packages,
            IObservable<InstallProgress> whenProgressChanged,
            ICommand cancelCommand,
            InstallationPlan plannedAction)
        {
            if (scheduler == null)
            {
                throw new ArgumentNullException(nameof(scheduler));
            }

            if (packages == null)
            {
                throw new ArgumentNullException(nameof(packages));
            }

            _shell = shell ?? throw new ArgumentNullException(nameof(shell));

            if (whenProgressChanged == null)
            {
                throw new ArgumentNullException(nameof(whenProgressChanged));
            }

            if (cancelCommand == null)
            {
                throw new ArgumentNullException(nameof(cancelCommand));
            }

            // Only progress updates use the scheduler; package additions run wherever the package
            // stream emits them.
            var subscription1 = whenProgressChanged.ObserveOn(scheduler)
                .Subscribe(UpdateProgress, OnProgressError);
            var subscription2 = packages.Subscribe(pkg => this._packages.Add(pkg));
            this._subscription = new CompositeDisposable(
                subscription1,
                subscription2
            );

            CancelCommand = cancelCommand;
            // The heading is found by key, for example "Install.Progress" for an install.
            PerformedActionText = Localizer.Instance.GetLocalizedText($"{plannedAction}.Progress").Text;
        }

        public string PerformedActionText { get; }

        public ICommand CancelCommand { get; }

        public string CurrentPackage
        {
            get
            {
                // A missing package or an empty display name shows the localized "Initializing"
                // text.
                if (string.IsNullOrEmpty(_currentPackage?.DisplayName))
                {
                    return Localizer.Instance.GetLocalizedText("Initializing").Text;
                }

                return _currentPackage?.DisplayName;
            }
        }

        public string CurrentPackageId
        {
            get => _currentPackageId;
            private set
            {
                // The package is re-resolved, and the properties that depend on it are raised,
                // only when the id actually changes.
                if (value != _currentPackageId)
                {
                    _currentPackageId = value;
                    _currentPackage = GetPackage(value);
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(CurrentPackage));
                    NotifyPropertyChanged(nameof(IsIndeterminate));
                    NotifyPropertyChanged(nameof(PackageIsIndeterminate));
                    NotifyPropertyChanged(nameof(Message));
                }
            }
        }

        /// <summary>
        /// True only while overall progress is 0 and no package id has been reported. After an
        /// update of 0 with id "A", it becomes false.
        /// </summary>
        public bool IsIndeterminate => OverallProgressPercentage == 0 && CurrentPackageId == null;

        public string Message
        {
            get
            {
                var message = GetPropertyValue<string>();
                // A null or empty message shows the localized "PleaseWait" text.
                if (string.IsNullOrEmpty(message))
                {
                    return Localizer.Instance.GetLocalizedText("PleaseWait").Text;
                }

                return message;
            }
            private set => SetPropertyValue(value);
        }

        public int OverallProgressPercentage
        {
            get => GetPropertyValue<int>();
            // Also raises IsIndeterminate, which depends on this value.
            private set => SetPropertyValue(value, nameof(OverallProgressPercentage), nameof(IsIndeterminate));
        }

        /// <summary>
        /// False when no package is resolved.
        /// </summary>
        public bool PackageIsIndeterminate => _currentPackage?.IndeterminateProgress ?? false;

        public int PackageProgressPercentage
        {
            get => GetPropertyValue<int>();
            private set => SetPropertyValue(value);
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private IPackage GetPackage(string packageId)
        {
            // Returns the first listed package with a matching id, or null if none matches.
            return _packages.FirstOrDefault(pkg => pkg.PackageId == packageId);
        }

        private void OnProgressError(Exception ex)
        {
            var text = ex.Message;
            if (ex is InstallerException installerException)
            {
                // Installer errors append their code as eight hex digits; code 1603, for example,
                // shows as "(00000643)".
                text = $"{installerException.Message} ({installerException.ErrorCode:X8})";
            }

            text = CurrentPackage + ": " + text;
            _shell.ShowErrorMessageAsync(text);
        }

        private void UpdateProgress(InstallProgress progress)
        {
            Message = progress.Message;
            OverallProgressPercentage = progress.OverallProgress;
            PackageProgressPercentage = progress.PackageProgress;
            // The id is set last, so the notifications it raises see the new message and
            // percentages.
            CurrentPackageId = progress.PackageId;
        }
    }
}
