using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Failure configuration carried both as a binary Parameter and as a parsed list. Configs
    /// starts empty.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class MessageSettings : CommandDirected
    {
        /// <summary>
        /// Parameter that contains the binary data for the failure configuration.
        /// </summary>
        [DataMember()]
        public Parameter MessageSettingsParameter;

        /// <summary>
        /// List of failure configuration.
        /// </summary>
        [DataMember()]
        public List<FailureConfig> Configs;

        public MessageSettings()
        {
            this.Configs = new List<FailureConfig>();
        }
    }
}
