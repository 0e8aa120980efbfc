/*
 * Data-contract settings for a histogram display: chart type, pump class count and first class
 * index, axis titles as localized labels, and the parameter indices to upload. The KnownType
 * attributes let the serializer accept LanguageLabel, HistogramType and ChartType in the payload.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.IDTMLib.Localization;

namespace DRASATOR.IDTMLib.DtmFunctions.Histogram
{
    [DataContract]
    [KnownType( typeof( LanguageLabel ) )]
    [KnownType( typeof( HistogramType ) )]
    [KnownType( typeof( ChartType ) )]
    public class HistogramConfiguration
    {
        [DataMember]
        public int NumberOfOperatingPumpClasses;
        [DataMember]
        public uint ParameterHistogramSelection;
        [DataMember]
        public ChartType ChartType;
        [DataMember]
        public bool IsSelectHistogramTypeRequired;
        [DataMember]
        public bool HasFixedNumberOfOperatingPumpClasses;

        [DataMember]
        public LanguageLabel XAxisTitle;
        [DataMember]
        public LanguageLabel YAxisTitle;
        [DataMember]
        public LanguageLabel ZAxisTitle;

        [DataMember]
        public LanguageLabel XAxisTitleOperatingBar;
        [DataMember]
        public LanguageLabel YAxisTitleOperatingBar;

        [DataMember]
        public int IndexOfFirstOperatingPumpClass;

        [DataMember]
        public List<uint> UploadParameters;

        /// <summary>
        /// Creates empty titles and an empty upload list, so a new instance needs no null checks. A
        /// data-contract deserializer does not run this constructor, so members missing from the
        /// data come back null.
        /// </summary>
        public HistogramConfiguration()
        {
            UploadParameters = new List<uint>();
            XAxisTitle = new LanguageLabel();
            YAxisTitle = new LanguageLabel();
            ZAxisTitle = new LanguageLabel();

            XAxisTitleOperatingBar = new LanguageLabel();
            YAxisTitleOperatingBar = new LanguageLabel();
        }
    }
}
