using System;
using System.Collections.Generic;
using DRASATOR.Servicetool.Setup.ViewModels;

namespace DRASATOR.Servicetool.Setup.Installer
{
    /// <summary>
    /// The installer engine as the view models see it: detection and installation state, the
    /// bundle's packages, and the four actions, each a stream of progress.
    /// </summary>
    public interface IInstallerEngine : IDisposable
    {
        InstallAction DefaultAction { get; }

        IObservable<IPackage> Packages { get; }

        bool ShowUI { get; }

        IObservable<DetectionState> WhenDetectionStateChanged { get; }

        IObservable<InstallationState> WhenInstallationStateChanged { get; }

        IList<PackageError> PackageErrors { get; }

        void Cancel();

        IObservable<InstallProgress> Install();

        IObservable<InstallProgress> Modify();

        IObservable<InstallProgress> Repair();

        IObservable<InstallProgress> Uninstall();
    }
}
