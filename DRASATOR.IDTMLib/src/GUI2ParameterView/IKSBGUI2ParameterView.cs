namespace DRASATOR.IDTMLib.GUI2ParameterView
{
    /// <summary>The interface of the GUI2-ParameterView.</summary>
    public interface IKSBGUI2ParameterView
    {
        /// <summary>Selects a group in the current device container that changes the parameters shown.</summary>
        /// <param name="selectedDeviceContainerId">The device container id with the selected group id.</param>
        /// <param name="selectedGroupIndex">The selected group id.</param>
        void SelectGroup(int selectedDeviceContainerId, string selectedGroupIndex);
    }
}
