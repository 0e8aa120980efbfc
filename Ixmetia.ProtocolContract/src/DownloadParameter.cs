using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    [KnownType(typeof(Parameter))]
    public class DownloadParameter : DownloadBase
    {
        /// <summary>
        /// Collection of Parameters to write.
        /// </summary>
        [DataMember]
        public List<Parameter> DownloadParameters;

        /// <summary>
        /// Indicates that the command was executed successfully.
        /// </summary>
        [DataMember]
        public bool DownloadExecutedSuccessfully;

        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadParameter()
        {
            // The list starts empty and the success flag starts true, so a failure has to be
            // reported by setting it to false.
            DownloadParameters = new List<Parameter>();
            DownloadExecutedSuccessfully = true;
        }
    }
}
