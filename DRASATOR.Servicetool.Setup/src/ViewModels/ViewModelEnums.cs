namespace DRASATOR.Servicetool.Setup.ViewModels
{
    /// <summary>
    /// The action the user started; its name begins the text ids "Install.Progress",
    /// "Install.Failed", "Install.Normal" and so on.
    /// </summary>
    public enum InstallationPlan
    {
        Install,
        Uninstall,
        Repair,
        Modify
    }

    public enum InstallationResult
    {
        Normal,
        Cancelled
    }

    public enum MessageType
    {
        Error,
        Information,
        Warning
    }
}
