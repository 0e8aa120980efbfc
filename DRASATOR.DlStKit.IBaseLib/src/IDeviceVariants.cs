namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// Summary of IDeviceVariants.
    /// </summary>
    public interface IDeviceVariants
    {
        /// <summary>
        /// Only the device name is given; no variant list is shown here.
        /// </summary>
        string DeviceName { get; set; }
    }
}
