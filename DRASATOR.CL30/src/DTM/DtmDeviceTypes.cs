namespace DRASATOR.CL30.DTM
{
    /// <summary>
    /// Device ids for [DtmIdentification].
    /// </summary>
    public enum DtmDeviceTypes
    {
        /// <summary>
        /// The Calio device id: the CommDTM channel switches to its Calio transport for a child
        /// DTM with this id (DRASATOR.CommDTM Channel.CalioDeviceId).
        /// </summary>
        Calio30En30Dtm = 4407628,
    }
}
