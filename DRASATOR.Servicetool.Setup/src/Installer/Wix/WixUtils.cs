using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace DRASATOR.Servicetool.Setup.Installer.Wix
{
    /// <summary>
    /// Maps the Burn engine's enums to the installer's own.
    /// </summary>
    public static class WixUtils
    {
        public static InstallAction ToInstallAction(LaunchAction launchAction)
        {
            switch (launchAction)
            {
                case LaunchAction.Install: return InstallAction.Install;
                case LaunchAction.Uninstall: return InstallAction.Uninstall;
                case LaunchAction.Repair: return InstallAction.Repair;
                case LaunchAction.Modify: return InstallAction.Modify;
                default: return InstallAction.Unknown;
            }
        }

        /// <summary>
        /// A related package found on the machine: a downgrade means a newer one is there, an
        /// upgrade an older one, any other operation the package itself.
        /// </summary>
        public static DetectionState ToDetectedState(RelatedOperation relatedOperation)
        {
            switch (relatedOperation)
            {
                case RelatedOperation.Downgrade: return DetectionState.NewerVersionPresent;
                case RelatedOperation.MajorUpgrade:
                case RelatedOperation.MinorUpdate: return DetectionState.OlderVersionPresent;
                default: return DetectionState.Present;
            }
        }

        public static DetectionState ToDetectedState(PackageState packageState)
        {
            switch (packageState)
            {
                case PackageState.Present:
                case PackageState.Superseded: return DetectionState.Present;
                case PackageState.Obsolete: return DetectionState.NewerVersionPresent;
                case PackageState.Absent:
                case PackageState.Cached: return DetectionState.Absent;
                default: return DetectionState.Unknown;
            }
        }

        /// <summary>
        /// Present and Absent become requests; any other state asks for nothing (None).
        /// </summary>
        public static RequestState ToRequestState(DetectionState detectionState)
        {
            switch (detectionState)
            {
                case DetectionState.Present: return RequestState.Present;
                case DetectionState.Absent: return RequestState.Absent;
                default: return RequestState.None;
            }
        }
    }
}
