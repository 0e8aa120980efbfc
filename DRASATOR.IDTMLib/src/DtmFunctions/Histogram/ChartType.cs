/*
 * Data-contract enum that selects no chart, a 2D chart or a 3D chart.
 */
using System.Runtime.Serialization;

namespace DRASATOR.IDTMLib.DtmFunctions.Histogram
{
    [DataContract]
    public enum ChartType
    {
        [EnumMember]
        ChartNone = 0,
        [EnumMember]
        Chart2D = 1,
        [EnumMember]
        Chart3D = 2
    }
}
