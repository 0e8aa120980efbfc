namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// Summary of IDeviceVariant.
    /// </summary>
    public interface IDeviceVariant
    {
        /// <summary>
        /// These three values are the same ones the factory takes.
        /// </summary>
        string DeviceName { get; set; }
        string VariantName { get; set; }
        string SubVariant { get; set; }
    }
} //namespace DRASATOR.DlStKit.IBaseLib
