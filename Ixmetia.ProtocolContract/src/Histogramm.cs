using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Histogram read from the device. Boundaries and Data are not created by the class, so both
    /// stay null unless they are filled.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class Histogramm : Command
    {
        /// <summary>
        /// Amount of Dimensions, currently always 2
        /// </summary>
        [DataMember()]
        public int DimensionsCount;

        /// <summary>
        /// Boundaries for Dimenstions of the histogram
        /// </summary>
        [DataMember()]
        public List<int> Boundaries;

        /// <summary>
        /// Maximum for the Frequency Dimenson in the histogram
        /// </summary>
        [DataMember()]
        public int FirstDimensionMax;

        /// <summary>
        /// Maximum for the 2nd or all next Dimension in the histogram
        /// </summary>
        [DataMember()]
        public int SecondOrRestDimensionMax;

        /// <summary>
        /// The counts in the histogramm
        /// </summary>
        [DataMember()]
        public Int64[][] Data;
    }
}
