/*
 * Maps a pump's product line, size pattern and stage count, together with a maximum inlet or
 * outlet pressure, to a pressure sensor number. Two static tables hold the rows, one for inlet and
 * one for outlet. LoadCSV (through ParseArrayLine) or LoadXML fills a table, and StoreXML writes
 * it back as XML. GetSensorIdentnumber first turns the pressures into a PressureCondition band
 * with GetCondition, then picks a row from the chosen table and asks that row's GetIdentnumber for
 * the sensor of that band. A table must be loaded before lookups; until then every lookup returns
 * an empty string.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using DRASATOR.DlStKit.BaseLib.Converter;
using System.Text.RegularExpressions;

namespace DRASATOR.DlStKit.PumpWare.Lib.Knowledge
{
    /// <summary>
    /// One row of the sensor table. XmlSerializer reads and writes its public instance fields and
    /// ConditionList, while the static lists are not part of a serialized row.
    /// </summary>
    [Serializable]
    public class PumpSizePressureSensorMap
    {
        /// <summary>
        /// Matched against the caller's product line with plain, case-sensitive string equality;
        /// the value "M07" also switches on the extra outlet bands.
        /// </summary>
        public string CMPNNT_PRDCT_LINE = "";   // Multitec HPK-GS 1.1
        /// <summary>
        /// Used twice in a lookup: first compared as plain text, then compiled as a regular
        /// expression. Regex metacharacters in a literal size therefore change what it matches as a
        /// pattern.
        /// </summary>
        public string CMPNNT_SIZE = "";         // Size as an Expression
        /// <summary>
        /// Kept as text but compared as a number. A CSV row without a stage column keeps this
        /// default of "1".
        /// </summary>
        public string STG_NMBR_SNGL_SCTN = "1"; // Amount of Stages
        /// <summary>
        /// Searched front to back by GetIdentnumber, so if two pairs share a condition the earlier
        /// one wins.
        /// </summary>
        public List<ConditionSensorPair> ConditionList = new List<ConditionSensorPair>();

        // Static list with all device map items
        public static List<PumpSizePressureSensorMap> PumpSizePressureSensorMapListInlet = new List<PumpSizePressureSensorMap>();
        /// <summary>
        /// Both tables are shared by every caller in the process. Each load replaces or refills one
        /// of them, and lookups read whichever one bInlet selects.
        /// </summary>
        public static List<PumpSizePressureSensorMap> PumpSizePressureSensorMapListOutlet = new List<PumpSizePressureSensorMap>();

        /// <summary>
        /// Returns the sensor number of the first pair whose condition matches, or an empty string
        /// when none does.
        /// </summary>
        public string GetIdentnumber(PressureCondition PCondition)
        {
            // Stays empty if the list is empty or no pair carries the condition; callers treat
            // empty as no sensor.
            string IdentNumber= "";

            foreach (ConditionSensorPair cItem in ConditionList)
            {
                if (cItem.Condition == PCondition)
                {
                    IdentNumber = cItem.IdentNumber;
                    break;
                }
            }
            return IdentNumber;
        }

        /// <summary>
        /// Only the lists loaded by LoadXML or LoadCSV are searched; an empty result means no
        /// condition, no matching row or no sensor for that condition.
        /// </summary>
        public static string GetSensorIdentnumber(string CMPNNT_PRDCT_LINE,string CMPNNT_SIZE,string STG_NMBR_SNGL_SCTN,
                                                  string PRSSR_MAX_INLT,string PRSSR_MAX_OUTLT, bool bInlet)
        {
            string strIdentNumber = "";
            bool bMultitec = false;
            // Only product line "M07" enables the extra outlet conditions Condition19 and
            // Condition20.
            if (CMPNNT_PRDCT_LINE == "M07") bMultitec = true;

            // Example: inlet "10" with bInlet true gives Condition3. Outlet "45" with inlet "0"
            // gives Condition19 for "M07" and Condition11 for any other line.
            PressureCondition PCondition = GetCondition(PRSSR_MAX_INLT, PRSSR_MAX_OUTLT, bInlet, bMultitec);
            // Pressures outside every range give Void, and then no lookup is done.
            if(PCondition != PressureCondition.Void)
            {
                // Holds the best row so far and stays null when no row has both the product line
                // and the stage count.
                PumpSizePressureSensorMap pssItemFound = null;
                List<PumpSizePressureSensorMap> PSSListToSearchIn = null;
                if(bInlet)
	            {
		            PSSListToSearchIn = PumpSizePressureSensorMapListInlet;
	            }
	            else
	            {
		            PSSListToSearchIn = PumpSizePressureSensorMapListOutlet;
	            }

                double dStages,dStages2;
                // Rows are filtered by exact product line and numeric stage count, then the size
                // is tried exactly and then as a pattern. Example for size "32-160" with rows
                // "32-.*" then "32-160": the first is kept as a pattern match, and the second
                // replaces it and ends the loop.
                foreach (PumpSizePressureSensorMap pssItem in PSSListToSearchIn)
                {
                    dStages  = FloatConverter.ToDouble(pssItem.STG_NMBR_SNGL_SCTN);
                    // Stages are compared numerically, so "2" and "2.0" match.
                    dStages2 = FloatConverter.ToDouble(STG_NMBR_SNGL_SCTN);
                    if (pssItem.CMPNNT_PRDCT_LINE == CMPNNT_PRDCT_LINE && dStages == dStages2)
                    {
                        // CMPNNT_SIZE of each row is a regular expression; an invalid pattern
                        // throws ArgumentException here, before the exact comparison.
                        Regex Item_Rg = new Regex(pssItem.CMPNNT_SIZE);
                        // An exact size match wins at once; a pattern match is kept but searching
                        // continues, so the last matching pattern row wins unless a later exact
                        // match follows.
                        if (pssItem.CMPNNT_SIZE == CMPNNT_SIZE)
                        {
                            pssItemFound = pssItem;
                            break;
                        }
                        else if (Item_Rg.IsMatch(CMPNNT_SIZE))
                        {
                            // IsMatch looks for the pattern anywhere in the size, so an unanchored
                            // pattern such as "32" also matches "132-200".
                            pssItemFound = pssItem;
                        }
                    }
                }

                // With no matching row, or a row that has no pair for the band, the result stays
                // empty. Example: inlet 0 and outlet 10 select Condition8, and only that row's
                // Condition8 pair can supply the number.
                if (pssItemFound != null)
                {
                    strIdentNumber = pssItemFound.GetIdentnumber(PCondition);
                }
            }
            return strIdentNumber;
        }

        /// <summary>
        /// Get Pressure Condition from given Max pressures
        /// </summary>
        public static PressureCondition GetCondition(string PRSSR_MAX_INLT, string PRSSR_MAX_OUTLT,bool bInlet,bool bMultitec)
        {
            // Void is returned when no range below applies. For example: an inlet above 65 on the
            // inlet side, an outlet of 80 or more, or, with zero inlet, an outlet from 65 up to 80
            // on a line other than M07.
            PressureCondition PCondition = PressureCondition.Void;
            // Both strings are always converted, even though the inlet branch ignores the outlet
            // value.
            double dInlet  = FloatConverter.ToDouble(PRSSR_MAX_INLT);
            double dOutlet = FloatConverter.ToDouble(PRSSR_MAX_OUTLT);

            if(bInlet)
            {
	            // Band edges alternate between inclusive and exclusive. 2 still gives Condition1,
	            // 9 and 16 open Condition3 and Condition4, while 25 and 40 still close Condition4
	            // and Condition5. A negative inlet is non-zero and at most 2, so it falls in
	            // Condition1.
	            if (dInlet == 0)                                       PCondition = PressureCondition.Condition0;
	            else if (dInlet != 0 && dInlet <= 2)                   PCondition = PressureCondition.Condition1;
	            else if (dInlet >  2 && dInlet < 9)                    PCondition = PressureCondition.Condition2;
	            else if (dInlet >= 9 && dInlet <16)                    PCondition = PressureCondition.Condition3;
	            else if (dInlet >=16 && dInlet <=25)                   PCondition = PressureCondition.Condition4;
	            else if (dInlet >25  && dInlet <=40)                   PCondition = PressureCondition.Condition5;
	            else if (dInlet >40  && dInlet <=65)                   PCondition = PressureCondition.Condition6;
            }
            else
            {
                // For the outlet the inlet value still matters: zero inlet uses Condition7 to
                // Condition11 (or 19/20), any non-zero inlet uses Condition12 to Condition18.
                if (dInlet == 0)
                {
                    // Only an upper bound is checked first, so negative outlet values land in
                    // Condition7 here and in Condition12 in the branch below.
                    if (dOutlet < 4)                                            PCondition = PressureCondition.Condition7;
                    else if (dOutlet >=4  && dOutlet <12 )                      PCondition = PressureCondition.Condition8;
                    else if (dOutlet >=12 && dOutlet <22 )                      PCondition = PressureCondition.Condition9;
                    else if (dOutlet >=22 && dOutlet <37 )                      PCondition = PressureCondition.Condition10;
                    else if (bMultitec && dOutlet >=37 && dOutlet < 61)         PCondition = PressureCondition.Condition19;
                    else if (bMultitec && dOutlet >=61 && dOutlet < 80)         PCondition = PressureCondition.Condition20;
                    else if (dOutlet >=37 && dOutlet <65 ) PCondition = PressureCondition.Condition11;
                }
                else
                {
                    // Example: inlet 5 and outlet 30 give Condition16, while inlet 0 and outlet 30
                    // give Condition10.
                    if (dOutlet < 2)                       PCondition = PressureCondition.Condition12;
                    else if (dOutlet >=2  && dOutlet < 9 ) PCondition = PressureCondition.Condition13;
                    else if (dOutlet >=9  && dOutlet <16 ) PCondition = PressureCondition.Condition14;
                    else if (dOutlet >=16 && dOutlet <25 ) PCondition = PressureCondition.Condition15;
                    else if (dOutlet >=25 && dOutlet <40 ) PCondition = PressureCondition.Condition16;
                    else if (dOutlet >=40 && dOutlet <65 ) PCondition = PressureCondition.Condition17;
                    else if (dOutlet >=65 && dOutlet <80 ) PCondition = PressureCondition.Condition18;
                }
            }
            return PCondition;
        }


        #region Load and Store slope values (Helper)
        /// <summary>
        /// Replaces the selected static list with the file contents and returns its count; a
        /// missing file leaves the list unchanged and returns 0.
        /// </summary>
        public static int LoadXML(string FileName,bool bInlet)
        {
            // Returns 0 both for a missing file and for a file holding an empty list.
            int ItemsLoaded = 0;
            if (File.Exists(FileName))
            {
                // The reader is closed at the end of this block after deserializing. XmlSerializer
                // throws InvalidOperationException when the XML does not describe a list of these
                // rows.
                TextReader reader = new StreamReader(FileName);
                // DTDs are ignored and no external resolver is used when the file is read.
                XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
                // The root element must match what StoreXML writes for
                // List<PumpSizePressureSensorMap>, so files written by StoreXML load back here.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<PumpSizePressureSensorMap>));
                if(bInlet)
                {
                    // Clear empties the current list object itself, so a reference taken to it
                    // earlier sees no rows once this load runs.
                    PumpSizePressureSensorMapListInlet.Clear();
                    // Deserialize assigns a new list object, so references held to the old list
                    // keep the items from before the load.
                    PumpSizePressureSensorMapListInlet = (List<PumpSizePressureSensorMap>)xmlSerializer.Deserialize(xmlReader);
                    ItemsLoaded = PumpSizePressureSensorMapListInlet.Count;
                }
                else
                {
                    PumpSizePressureSensorMapListOutlet.Clear();
                    PumpSizePressureSensorMapListOutlet = (List<PumpSizePressureSensorMap>)xmlSerializer.Deserialize(xmlReader);
                    ItemsLoaded = PumpSizePressureSensorMapListOutlet.Count;
                }
                reader.Close();
            }
            return ItemsLoaded;
        }

        /// <summary>
        /// Overwrites or creates the file and writes the selected list; returns the number of items
        /// written.
        /// </summary>
        public static int StoreXML(string FileName,bool bInlet)
        {
            int ItemsStored = 0;
            XmlSerializer  xmlSerializer = new XmlSerializer(typeof(List<PumpSizePressureSensorMap>));
            // FileMode.Create truncates an existing file, and FileShare.None keeps other openers
            // out until the stream is closed below.
            System.IO.Stream writer = new System.IO.FileStream(FileName,System.IO.FileMode.Create,System.IO.FileAccess.Write,System.IO.FileShare.None);
            if(bInlet)
            {
                // Each row's product line, size, stage and ConditionList are written. An empty
                // list still produces a file holding only the root element.
                xmlSerializer.Serialize(writer, PumpSizePressureSensorMapListInlet);
                ItemsStored = PumpSizePressureSensorMapListInlet.Count;
            }
            else
            {
                xmlSerializer.Serialize(writer, PumpSizePressureSensorMapListOutlet);
                ItemsStored = PumpSizePressureSensorMapListOutlet.Count;
            }
            // The returned count is the list size at write time.
            writer.Close();
            return ItemsStored;
        }

        #region Helper for creating the Device Mapping Table

            /// <summary>
            /// Names the meaning of one CSV column. The three leading members fill the row's key
            /// fields, and each Condition member maps to the PressureCondition of the same name in
            /// ParseArrayLine.
            /// </summary>
            public enum ColumnType
            {
                CMPNNT_PRDCT_LINE,
                CMPNNT_SIZE,
                STG_NMBR_SNGL_SCTN,
                Condition0,
                Condition1,
                Condition2,
                Condition3,
                Condition4,
                Condition5,
                Condition6,
                Condition7,
                Condition8,
                Condition9,
                Condition10,
                Condition11,
                Condition12,
                Condition13,
                Condition14,
                Condition15,
                Condition16,
                Condition17,
                Condition18,
                Condition19,
                Condition20
            }


        /// <summary>
        /// Loads one row per line into the selected list, which is cleared first, so a file that
        /// cannot be opened throws after clearing it. Returns the count of rows kept.
        /// </summary>
        public static int LoadCSV(string FileName,ColumnType[] Columns,char Separator,bool ContainsHeader,bool bInlet)
        {
            int ItemsLoaded = 0;

            // In case of a standard Load! (no Columns defined) Use default column mapping
            if (Columns == null || Columns.Length == 0)
            {
                if (bInlet)
                {
                    // Default inlet layout: the three key columns followed by Condition0 to
                    // Condition6, the bands GetCondition produces for the inlet.
                    Columns = new ColumnType[]{ColumnType.CMPNNT_PRDCT_LINE,
                                               ColumnType.CMPNNT_SIZE,
                                               ColumnType.STG_NMBR_SNGL_SCTN,
                                               ColumnType.Condition0,
                                               ColumnType.Condition1,
                                               ColumnType.Condition2,
                                               ColumnType.Condition3,
                                               ColumnType.Condition4,
                                               ColumnType.Condition5,
                                               ColumnType.Condition6};
                }
                else
                {
                    // The default outlet order puts Condition19 and Condition20 between
                    // Condition11 and Condition12, so CSV files must use that column order.
                    Columns = new ColumnType[]{ColumnType.CMPNNT_PRDCT_LINE,
                                               ColumnType.CMPNNT_SIZE,
                                               ColumnType.STG_NMBR_SNGL_SCTN,
                                               ColumnType.Condition7,
                                               ColumnType.Condition8,
                                               ColumnType.Condition9,
                                               ColumnType.Condition10,
                                               ColumnType.Condition11,
                                               ColumnType.Condition19,
                                               ColumnType.Condition20,
                                               ColumnType.Condition12,
                                               ColumnType.Condition13,
                                               ColumnType.Condition14,
                                               ColumnType.Condition15,
                                               ColumnType.Condition16,
                                               ColumnType.Condition17,
                                               ColumnType.Condition18};
                }
            }

            if (Columns != null && Columns.Length > 0)
            {
                StreamReader reader = null;
                bool HeadRead = false;
                int Line = 0;
                if(bInlet)
                {
                    PumpSizePressureSensorMapListInlet.Clear();
                }
                else
                {
                    PumpSizePressureSensorMapListOutlet.Clear();
                }
                try
                {
                    // File.OpenText reads the file as UTF-8 text.
                    reader = File.OpenText(FileName);
                    if (reader != null)
                    {
                        // Lines are split on the separator with no quoting, so a value containing
                        // the separator shifts every following column.
                        while(reader.Peek() >= 0)
                        {
                            // ReadLine drops the line ending, so the last field of a line carries
                            // no carriage return or newline.
                            string strLine = reader.ReadLine();
                            string[] strArrayLine = strLine.Split(Separator);
                            // Only the first line is treated as a header, and it is skipped
                            // without parsing even if it holds data.
                            if (ContainsHeader && !HeadRead)
                            {
                                HeadRead = true;
                                continue;
                            }
                            // ParseArrayLine appends the row to the table cleared above, or drops
                            // it if it lacks key fields or sensors. An empty line becomes a single
                            // empty field and is dropped.
                            ParseArrayLine(strArrayLine, Columns,bInlet);
                            Line++;
                        }
                    }
                    // Normal completion closes the reader here; a read or parse exception is
                    // passed on by the handler below after it closes the reader, and the rows
                    // parsed so far stay in the list.
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
                catch (Exception e)
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    throw;
                }
                // The count comes from the table, so it includes only the rows ParseArrayLine
                // kept, not every line read.
                if(bInlet)
                {
                    ItemsLoaded = PumpSizePressureSensorMapListInlet.Count;
                }
                else
                {
                    ItemsLoaded = PumpSizePressureSensorMapListOutlet.Count;
                }
            }
            return ItemsLoaded;
        }


        /// <summary>
        /// Builds one map row from split fields in column order; surplus fields are ignored and
        /// missing trailing fields are left unset.
        /// </summary>
        static void ParseArrayLine(string[] strArrayLine, ColumnType[] Columns,bool bInlet)
        {
            // A fresh row starts with an empty product line, an empty size and stage "1". These
            // starting values decide whether the row is stored when their columns are missing.
            PumpSizePressureSensorMap pssItem = new PumpSizePressureSensorMap();
            ConditionSensorPair csPair = null;
            // Column i of the layout reads field i of the line. With the default outlet layout a
            // line needs 17 fields to fill every band.
            for (int i = 0; i < Columns.Length; i++)
            {
                if (i < strArrayLine.Length)
                {
                    switch (Columns[i])
                    {
                        case ColumnType.CMPNNT_PRDCT_LINE:
                            pssItem.CMPNNT_PRDCT_LINE = strArrayLine[i];
                            break;
                        case ColumnType.CMPNNT_SIZE:
                            pssItem.CMPNNT_SIZE = strArrayLine[i];
                            break;
                        case ColumnType.STG_NMBR_SNGL_SCTN:
                            pssItem.STG_NMBR_SNGL_SCTN = strArrayLine[i];
                            break;

                        case ColumnType.Condition0:
                            csPair = new ConditionSensorPair(PressureCondition.Condition0,strArrayLine[i]);
                            break;
                        case ColumnType.Condition1:
                            csPair = new ConditionSensorPair(PressureCondition.Condition1,strArrayLine[i]);
                            break;
                        case ColumnType.Condition2:
                            csPair = new ConditionSensorPair(PressureCondition.Condition2,strArrayLine[i]);
                            break;
                        case ColumnType.Condition3:
                            csPair = new ConditionSensorPair(PressureCondition.Condition3,strArrayLine[i]);
                            break;
                        case ColumnType.Condition4:
                            csPair = new ConditionSensorPair(PressureCondition.Condition4,strArrayLine[i]);
                            break;
                        case ColumnType.Condition5:
                            csPair = new ConditionSensorPair(PressureCondition.Condition5,strArrayLine[i]);
                            break;
                        case ColumnType.Condition6:
                            csPair = new ConditionSensorPair(PressureCondition.Condition6,strArrayLine[i]);
                            break;

                        case ColumnType.Condition7:
                            csPair = new ConditionSensorPair(PressureCondition.Condition7,strArrayLine[i]);
                            break;
                        case ColumnType.Condition8:
                            csPair = new ConditionSensorPair(PressureCondition.Condition8,strArrayLine[i]);
                            break;
                        case ColumnType.Condition9:
                            csPair = new ConditionSensorPair(PressureCondition.Condition9,strArrayLine[i]);
                            break;
                        case ColumnType.Condition10:
                            csPair = new ConditionSensorPair(PressureCondition.Condition10,strArrayLine[i]);
                            break;
                        case ColumnType.Condition11:
                            csPair = new ConditionSensorPair(PressureCondition.Condition11,strArrayLine[i]);
                            break;

                        case ColumnType.Condition12:
                            csPair = new ConditionSensorPair(PressureCondition.Condition12,strArrayLine[i]);
                            break;
                        case ColumnType.Condition13:
                            csPair = new ConditionSensorPair(PressureCondition.Condition13,strArrayLine[i]);
                            break;
                        case ColumnType.Condition14:
                            csPair = new ConditionSensorPair(PressureCondition.Condition14,strArrayLine[i]);
                            break;
                        case ColumnType.Condition15:
                            csPair = new ConditionSensorPair(PressureCondition.Condition15,strArrayLine[i]);
                            break;
                        case ColumnType.Condition16:
                            csPair = new ConditionSensorPair(PressureCondition.Condition16,strArrayLine[i]);
                            break;
                        case ColumnType.Condition17:
                            csPair = new ConditionSensorPair(PressureCondition.Condition17,strArrayLine[i]);
                            break;
                        case ColumnType.Condition18:
                            csPair = new ConditionSensorPair(PressureCondition.Condition18,strArrayLine[i]);
                            break;

                        case ColumnType.Condition19:
                            csPair = new ConditionSensorPair(PressureCondition.Condition19, strArrayLine[i]);
                            break;
                        case ColumnType.Condition20:
                            csPair = new ConditionSensorPair(PressureCondition.Condition20, strArrayLine[i]);
                            break;
                    }

                    // Only pairs with a non-empty sensor number are kept, so an empty cell means
                    // no sensor for that condition.
                    if (csPair != null)
                    {
                        // The field is not trimmed, so a cell of spaces counts as non-empty and is
                        // kept as a sensor number.
                        if(csPair.IdentNumber !="")
                        {
                            pssItem.ConditionList.Add(csPair);
                        }
                        else
                        {
                            csPair = null;
                        }
                    }
                }
                else
                {
                    //Wrong customer arrgement maybe!
                    break;
                }
            }

            // Store the Item
            if (pssItem.CMPNNT_PRDCT_LINE != "" && 
                pssItem.CMPNNT_SIZE != ""         && 
                pssItem.STG_NMBR_SNGL_SCTN != ""  && 
                pssItem.ConditionList.Count > 0)
            {
                // Rows are appended in file order, which is the order GetSensorIdentnumber scans.
                // A later pattern row therefore overrides an earlier one for the same size.
                if (bInlet)
                {
                    PumpSizePressureSensorMapListInlet.Add(pssItem);
                }
                else
                {
                    PumpSizePressureSensorMapListOutlet.Add(pssItem);
                }
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// One pressure band and the sensor number chosen for it. The parameterless constructor lets
    /// XmlSerializer create pairs while reading a file, and ParseArrayLine uses the two-argument
    /// one.
    /// </summary>
    [Serializable]
    public class ConditionSensorPair
    {
        /// <summary>
        /// Void marks a pair that was never given a band. Lookups through GetSensorIdentnumber
        /// never match it, since they stop on Void before searching.
        /// </summary>
        public PressureCondition Condition    = PressureCondition.Void; // Active Condition
        public string IdentNumber = "";                                 // the corresponding sensor

        public ConditionSensorPair()
        {
        }

        public ConditionSensorPair(PressureCondition Condition,string IdentNumber)
        {
            this.IdentNumber = IdentNumber;
            this.Condition   = Condition;
        }
    }
}
