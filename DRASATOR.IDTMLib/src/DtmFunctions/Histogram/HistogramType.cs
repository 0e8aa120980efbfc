using System.Runtime.Serialization;

namespace DRASATOR.IDTMLib.DtmFunctions.Histogram
{
    /// <summary>
    /// Specifies the histogram type.
    /// </summary>
    [DataContract]
    public enum HistogramType
    {
        /// <summary>Not determined if histogram line is shown for the DTM.</summary>
        [EnumMember]
        NotRequired = -1,

        /// <summary>If set, the DTM supports a pressure head histogram.</summary>
        [EnumMember]
        PressureHead = 0,

        /// <summary>If set, the DTM supports a power histogram.</summary>
        [EnumMember]
        Power = 1,

        /// <summary>If set, the DTM supports a flow volume histogram.</summary>
        [EnumMember]
        FlowVolume = 2,

        /// <summary>Level-control histograms; the names are written into the histogram XML.</summary>
        [EnumMember] LevelHistogram = 3,
        [EnumMember] Load_spectrum = 4,
        [EnumMember] Power_consumption = 5
    }
}
