/*
 * Wraps one package for the selection list and exposes its detection and desired states as bool
 * flags. It records the desired state at construction so that ResetState can undo any edits.
 */
using System;
using DRASATOR.Servicetool.Setup.Installer;

namespace DRASATOR.Servicetool.Setup.ViewModels
{
    public class PackageViewModel : PropertyChangedBase
    {
        private readonly DetectionState _initialDesiredState;
        private readonly IPackage _package;

        public PackageViewModel(IPackage package)
        {
            _package = package ?? throw new ArgumentNullException(nameof(package));
            // Captured after ModifyViewModel's pinning step has run, so a reset returns to the
            // pinned value.
            _initialDesiredState = _package.DesiredState;
        }

        public bool IsAlreadyInstalled => _package.DetectionState == DetectionState.Present;

        public bool UpgradeAvailable => _package.DetectionState == DetectionState.OlderVersionPresent;

        public string DisplayName => _package.DisplayName;

        public bool WillModifyState => _package.DetectionState != _package.DesiredState;

        public bool InstallPackage
        {
            get => _package.DesiredState == DetectionState.Present;
            set
            {
                // Required packages reject any change with an exception.
                if (IsEnabled == false)
                {
                    throw new InvalidOperationException("Cannot change read-only value.");
                }

                if (value != InstallPackage)
                {
                    // true maps to Present and false to Absent. WillModifyState is raised as well
                    // so that ModifyViewModel re-queries its command.
                    _package.DesiredState = value ? DetectionState.Present : DetectionState.Absent;
                    NotifyPropertyChanged(nameof(InstallPackage));
                    NotifyPropertyChanged(nameof(WillModifyState));
                }
            }
        }

        /// <summary>
        /// Raises no change notifications.
        /// </summary>
        public void ResetState()
        {
            _package.DesiredState = _initialDesiredState;
        }

        public bool IsEnabled => !_package.IsRequired;
    }
}
