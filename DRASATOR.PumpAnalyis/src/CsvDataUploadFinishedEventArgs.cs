using System;
using System.Collections.Generic;

namespace DRASATOR.PumpAnalyis
{
    /// <summary>
    /// EventArgs für das Event, wenn die Daten für den CSV-Export aus dem DTM zusammengetragen wurden.
    /// </summary>
    public class CsvDataUploadFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Gibt die ermittelten Zeitdaten zurück. Die Daten liegen im Format key: "TimeFlowHistoClass_0" value: "10,5,1,300,120"
        /// vor, wobei im key die Nummer am Ende laufend erhöht wird.
        /// </summary>
        public Dictionary<string, string> HistogramDataResult { get; private set; }

        /// <summary>
        /// Erzeugt eine neue EventArg-Instanz.
        /// </summary>
        public CsvDataUploadFinishedEventArgs(Dictionary<string, string> histogramDataResult)
        {
            // Holds the uploader's own dictionary without copying it, so the content changes if
            // the uploader starts again.
            HistogramDataResult = histogramDataResult;
        }
    }
}
