namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Define the position in the parameter sequence
    /// </summary>
    public enum UploadType
    {
        /// <summary>
        /// Normal is 0 and the default for UploadParameter.
        /// </summary>
        Normal,
        InputParameters,
        OutputParameters,
        Dependencies,
        Cyclic,
        Reload,
    }
}
