namespace DRASATOR.Servicetool.Setup.Installer
{
    /// <summary>
    /// One package of the bundle: what was detected and what the user wants.
    /// </summary>
    public interface IPackage
    {
        DetectionState DesiredState { get; set; }

        DetectionState DetectionState { get; }

        string DisplayName { get; }

        bool HideFromSelection { get; }

        bool IndeterminateProgress { get; }

        bool IsRequired { get; }

        string PackageId { get; }

        bool Permanent { get; }
    }
}
