/*
 * Adds alert settings to the inherited data-object description: an AutoAcknowledge flag, an
 * integer Priority and a FailureType. All three are data members, and the empty constructor leaves
 * them at false, 0 and the enum's zero value.
 */
using System;
using System.Runtime.Serialization;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DeviceDescription.Alerts
{
    [Serializable]
    [DataContract]
    public class AlertDataObjectDescriptor : DataObjectDescriptorBase
    {
        #region ctor

        public AlertDataObjectDescriptor()
        {

        }
        #endregion

        #region properties

        [DataMember]
        public bool AutoAcknowledge { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public FailureType Type { get; set; }
        #endregion
    }
}
