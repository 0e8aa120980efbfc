using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.IDTMLib.Project
{
    /// <summary>
    /// This interface is provided for DTM to disable the replacement of existing channel on 
    /// loading projects inclusive subdevices
    /// </summary>
    public interface IProjectLoad
    {
        /// <summary>
        /// Write-only, so the DTM cannot read back the setting it was given.
        /// </summary>
        bool ReassignChannelAllowed { set; }
    }
}
