/*
 * Numbers the view kinds explicitly from 0 to 8, in the same order as XmlViewNodeType's implicit
 * values. Unknown is 0, so it is the default value.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription
{
    [Serializable]
    [DataContract]
    public enum ViewType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        MeasurementView = 1,
        [EnumMember]
        TimeView = 2,
        [EnumMember]
        DateView = 3,
        [EnumMember]
        TimeAndDateView = 4,
        [EnumMember]
        ProgressBarView = 5,
        [EnumMember]
        ProcessView = 6,
        [EnumMember]
        PumpStateView = 7,
        [EnumMember]
        DigitalIOView = 8
    }
}
