namespace DRASATOR.DlStKit.IBaseLib.Hardware
{
    /// <summary>
    /// Summary of DevicePowerAdapterState.
    /// </summary>
    public enum DevicePowerAdapterState
    {
        /// <summary>
        /// Zero keeps a default value Unknown until the state has been read or set.
        /// </summary>
        Unknown = 0,
        Powered = 1,
        Unpowered = 2
    }

    /// <summary>
    /// Summary of IDevicePowerAdapter.
    /// </summary>
    public interface IDevicePowerAdapter
    {
        DevicePowerAdapterState State { get; }

        /// <summary>
        /// Each switch returns an int code, and the result shows in State.
        /// </summary>
        int SwitchOn();
        int DeviceHWReset();
        int SwitchOff();
    }
} // namespace DRASATOR.DlStKit.IBaseLib.Hardware
