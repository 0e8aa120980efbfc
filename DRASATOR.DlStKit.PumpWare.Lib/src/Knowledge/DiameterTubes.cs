/*
 * Looks up tube inner diameters by pressure class and connection size in a CSV table with a header
 * row. Load keeps a single parsed table for the current file name. It parses the file lazily and
 * reuses it until the name changes or Close is called. GetInnerDiameter calls Load with an empty
 * name, so the file must already have been named through the constructor or an earlier Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DRASATOR.DlStKit.BaseLib.CSV;

// Datenbank für Rohr-Innendurchmesser defintion:
//      Druckstufe...(Nenndruck)
//      Verbindungsgröße
//      Rohr-AD..Innendurchmesser
//
namespace DRASATOR.DlStKit.PumpWare.Lib.Knowledge
{
    public class DiameterTubes
    {
        public CSVParser CSVDB = null;

        private String FileName = "";
        public DiameterTubes(String FileName) {
            this.FileName = FileName;
        }
        public DiameterTubes() { }

        public int Load(String FileName) {
            // Returns -1 when the file does not exist; otherwise it returns the parser's row
            // count.
            int iResult = -1;

            // An empty name keeps the file that is already set.
            if (FileName != "") {
                if (this.FileName != FileName) { //prüfe auf andere
                    if (CSVDB != null) {
                        Close(); //schließe sie...
                    }
                }
                this.FileName = FileName;           //setze neue
            }

            // The file is parsed once, and later calls return the cached count without rereading
            // it.
            if (CSVDB == null) {
                if (File.Exists(this.FileName)) {
                    CSVDB = new CSVParser(this.FileName);
                    CSVDB.bContainsHeader = true;
                    CSVDB.Parse();
                    iResult = CSVDB.Count;
                }
            } else {
                iResult = CSVDB.Count; //schon die DB zum File geladen... => gibt Anzahl weiter..
            }
            return iResult;
        }

        public string GetInnerDiameter(string PressureClass, string DN) {
            string sDiameter = "";
            try {
                // A missing file (-1) or an empty table (0) skips the query and returns an empty
                // string.
                if (Load("") > 0) {
                    Dictionary<int, string> Attributes = new Dictionary<int, string>();

                    Attributes.Add(CSVDB.GetIndexByName("NMNL_PRSSR_PN"), PressureClass);
                    Attributes.Add(CSVDB.GetIndexByName("CNNCTN_SIZE_DN"), DN);
                    List<string[]> sl = CSVDB.QueryLines(Attributes, CSVParser.CompareType.EQUALS, false);

                    if (sl != null && sl.Count > 0) { 
                        int iDMTR_DN = CSVDB.GetIndexByName("DMTR_DN");
                        // Only the first matching row is used.
                        string[]  arrayLine =  sl.ToArray()[0]; //sollte nur einen geben!!!

                        // A short row or an out-of-range column index yields an empty string
                        // instead of throwing.
                        if( iDMTR_DN >= 0 && iDMTR_DN <  arrayLine.Length) {
                            //Hole InnenDurchmesser von DN
                            sDiameter = arrayLine[iDMTR_DN];
                        }
                    }
                }
            } catch (Exception e) {
                // Errors are printed and swallowed, so the caller sees the same empty string as
                // for "not found".
                Console.WriteLine(e.Message);
            }
            return sDiameter;
        }


        public int Close() {
            // -1 means nothing was open.
            int iResult = -1;
            if (CSVDB != null) {
                iResult  = CSVDB.Close();
                // Setting this to null makes the next Load parse the file again.
                CSVDB = null;
            }
            return iResult;
        }

    }
}
