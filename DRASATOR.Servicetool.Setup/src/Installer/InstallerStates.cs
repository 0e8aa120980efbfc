namespace DRASATOR.Servicetool.Setup.Installer
{
    /// <summary>
    /// What detection found for the bundle or a package; also a package's desired state.
    /// </summary>
    public enum DetectionState
    {
        Unknown,
        Absent,
        Present,
        OlderVersionPresent,
        NewerVersionPresent
    }

    public enum InstallationState
    {
        Initializing,
        Idle,
        Applying,
        Cancelled
    }

    /// <summary>
    /// The action the bundle was started with (command line); Unknown for any other.
    /// </summary>
    public enum InstallAction
    {
        Unknown,
        Install,
        Uninstall,
        Repair,
        Modify
    }
}
