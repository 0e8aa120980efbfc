namespace DRASATOR.ExtensionPlugIn.DTMExtensions
{
    /// <summary>
    /// Possible start actions
    /// </summary>
    public enum QuanevelAction
    {
        /// <summary>
        /// Start QuaneVel by new project
        /// </summary>
        NewProject = 0,
        /// <summary>
        /// Start QuaneVel by load project
        /// </summary>
        LoadProject = 1
    }
}
