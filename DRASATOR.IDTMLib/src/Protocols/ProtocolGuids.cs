using System;

namespace DRASATOR.IDTMLib.Protocols
{
    /// <summary>
    /// This class provieds the guids to identify the DTM-Protocol Layer
    /// </summary>
    public class ProtocolGuids
    {
        public ProtocolGuids()
        {
        }

        /// <summary>
        /// Fixed identifiers for the protocol layers; changing them breaks matching against already
        /// registered protocols.
        /// </summary>
        static public Guid HighLeveGuid = new Guid("1EF31673-9CF6-467b-B909-94BB306B4874");
        static public Guid BusGUID = new Guid("F53B5555-67F6-47eb-A5F1-688CC1CAECB5");
    }
}
