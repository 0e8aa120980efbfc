using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Shared base for commands that write to the device, carrying the save-to-non-volatile-memory
    /// outcome.
    /// </summary>
    [Serializable]
    [DataContract()]
    [KnownType(typeof(DownloadParameter))]
    public class DownloadBase : Command
    {
        /// <summary>
        /// Indicates that the Device supports the feature that parameters can be saved to non volatile memory.
        /// </summary>
        [DataMember(Name = "IsSaveParametersCommandSupported")]
        public bool IsSaveParametersCommandSupported;

        /// <summary>
        /// Indicates that saving the parameters to non volatile memory succeeded.
        /// </summary>
        [DataMember(Name = "IsSaveParametersCommandSucceeded")]
        public bool IsSaveParametersCommandSucceeded;

        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadBase()
        {
            // Both flags start true so a caller that never sets them sees success. A device result
            // has to clear them explicitly.
            IsSaveParametersCommandSupported = true;  // dass der aufrufende einfach nix aendern muss falls was bei fehlt.
            IsSaveParametersCommandSucceeded = true;
        }
    }
}
