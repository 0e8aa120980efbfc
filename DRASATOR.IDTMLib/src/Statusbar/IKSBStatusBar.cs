namespace DRASATOR.IDTMLib.Statusbar
{
    /// <summary>
    /// Interface for the DRASATOR GUI Statusbar.
    /// </summary>
    public interface IKSBStatusBar
    {
        /// <summary>
        /// Called by the GUI. DTM can use this to pass its name to the container.
        /// </summary>
        void SetActiveDeviceContainer(string name);
    }
}
