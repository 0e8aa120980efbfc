/*
 * Command whose only addition is an UploadType; the constructor sets it to Normal, which is also
 * the enum's zero value.
 */
using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class UploadParameter : Command
    {
        [DataMember()]
        public UploadType UploadType;

        public UploadParameter()
            : base()
        {
            this.UploadType = UploadType.Normal;
        }
    }
}
