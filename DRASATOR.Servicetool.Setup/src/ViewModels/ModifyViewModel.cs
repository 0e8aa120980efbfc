/*
 * Package selection screen. It subscribes to the engine's package stream, adjusts and filters each
 * package for the bundle's detected state, and wraps each shown package in a PackageViewModel.
 * ModifyCommand runs the given install or modify command only while some shown package will change
 * state. Each added package's WillModifyState notification re-queries that command. BackCommand
 * undoes all selections before returning to the overview, and Dispose ends the package
 * subscription and every per-package listener.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using DRASATOR.Servicetool.Setup.Commands;
using DRASATOR.Servicetool.Setup.Installer;
using Ixmetia.Localization;

namespace DRASATOR.Servicetool.Setup.ViewModels
{
    public class ModifyViewModel:ViewModelBase, IDisposable
    {
        private readonly DelegateCommand _modifyCommand;
        private readonly IDisposable _packagesSubscription;
        private readonly ObservableCollection<PackageViewModel> _packageViewModels;
        /// <summary>
        /// Holds one PropertyChanged subscription per added package so that Dispose can end them
        /// all together.
        /// </summary>
        private readonly CompositeDisposable _packageViewModelsSubscription = new CompositeDisposable();

        public ModifyViewModel(IObservable<IPackage> packages,
            ICommand viewOverviewCommand,
            ICommand installModifyCommand,
            DetectionState bundleState)
        {
            if (packages == null)
            {
                throw new ArgumentNullException(nameof(packages));
            }

            if (viewOverviewCommand == null)
            {
                throw new ArgumentNullException(nameof(viewOverviewCommand));
            }

            if (installModifyCommand == null)
            {
                throw new ArgumentNullException(nameof(installModifyCommand));
            }

            _packageViewModels = new ObservableCollection<PackageViewModel>();
            this.Packages = new ReadOnlyObservableCollection<PackageViewModel>(_packageViewModels);
            _packagesSubscription = packages
                .Do(package =>
                {
                    // When the bundle is already installed, permanent optional packages are pinned
                    // to their detected state before filtering, so they stay unchanged even though
                    // ShouldShowPackage hides them.
                    if (bundleState != DetectionState.Absent)
                    {
                        if (package.Permanent && !package.IsRequired)
                        {
                            package.DesiredState = package.DetectionState;
                        }
                    }

                })
                .Where(p=>ShouldShowPackage(p,bundleState))
                .Select(p => new PackageViewModel(p))
                .Subscribe(AddPackage);
            
            // Absent or OlderVersionPresent labels the apply button "Install"; every other state
            // labels it "Change". Both back commands behave the same.
            if (bundleState == DetectionState.Absent ||
                bundleState == DetectionState.OlderVersionPresent)
            {
                ApplyInstallButtonText = Localizer.Instance.GetLocalizedText("Install").Text;
                BackCommand = new DelegateCommand(_ =>
                {
                    ResetChanges();
                    viewOverviewCommand.Execute(null);
                });
            }
            else
            {
                ApplyInstallButtonText = Localizer.Instance.GetLocalizedText("Change").Text;
                BackCommand = new DelegateCommand(_ =>
                {
                    ResetChanges();
                    viewOverviewCommand.Execute(null);
                });
            }
            
            // Runs the given command only while HasModifications is true.
            _modifyCommand = new DelegateCommand(_=>installModifyCommand.Execute(null),_=>HasModifications);
        }

        public string ApplyInstallButtonText { get; }

        public ICommand BackCommand { get; }

        public ICommand ModifyCommand => _modifyCommand;

        public ReadOnlyObservableCollection<PackageViewModel> Packages { get; }

        /// <summary>
        /// True when any shown package's desired state differs from its detected state. Hidden
        /// packages are never counted.
        /// </summary>
        public bool HasModifications =>
            this.Packages.Any(p => p.WillModifyState);

        public void Dispose()
        {
            _packagesSubscription.Dispose();
            _packageViewModelsSubscription.Dispose();
        }

        /// <summary>
        /// Packages marked HideFromSelection never show. Permanent packages show only when the
        /// bundle is Absent, and all other packages always show.
        /// </summary>
        private static bool ShouldShowPackage(IPackage package, DetectionState bundleState)
        {
            if (package.HideFromSelection)
            {
                return false;
            }

            if (package.Permanent)
            {
                return bundleState == DetectionState.Absent;
            }

            return true;
        }

        private void AddPackage(PackageViewModel packageViewModel)
        {
            _packageViewModels.Add(packageViewModel);
            // Subscribes by event name and re-queries ModifyCommand whenever WillModifyState
            // changes, which PackageViewModel raises from its InstallPackage setter.
            var disposable = Observable.FromEventPattern<PropertyChangedEventArgs>(packageViewModel, "PropertyChanged")
                .Where(x => x.EventArgs.PropertyName == "WillModifyState")
                .Subscribe(_ => _modifyCommand.RaiseCanExecuteChanged());
            _packageViewModelsSubscription.Add(disposable);
        }

        /// <summary>
        /// Sets each shown package back to the desired state it had when its PackageViewModel was
        /// created.
        /// </summary>
        private void ResetChanges()
        {
            foreach (PackageViewModel packageVM in this._packageViewModels)
            {
                packageVM.ResetState();
            }
        }
    }
}
