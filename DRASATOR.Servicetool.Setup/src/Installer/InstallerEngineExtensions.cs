/*
 * Starts whichever engine action DefaultAction names and returns that action's progress stream.
 * Any value other than Install, Uninstall, Repair or Modify gives an empty observable, which
 * completes at once without reporting any progress.
 */
using System;
using System.Reactive.Linq;

namespace DRASATOR.Servicetool.Setup.Installer
{
    public static class InstallerEngineExtensions
    {
        public static IObservable<InstallProgress> PerformDefaultAction(
            this IInstallerEngine engine)
        {
            switch (engine.DefaultAction)
            {
                case InstallAction.Install:
                    return engine.Install();
                case InstallAction.Uninstall:
                    return engine.Uninstall();
                case InstallAction.Repair:
                    return engine.Repair();
                case InstallAction.Modify:
                    return engine.Modify();
                default:
                    return Observable.Empty<InstallProgress>();
            }
        }
    }
}
