/*
 * Holds a static, process-wide table that maps a product line, a component size and a DN2 diameter
 * to an outlet 1M1 diameter. Rows enter the shared list either from the built-in set in Init or
 * from a separated text file through LoadFromCSV, which hands each split line to ParseArrayLine;
 * only rows whose four fields are all non-empty are kept. GetDMTR_OUTLT_1M1 scans the list in
 * insertion order and returns the first match, so the list must be filled before lookups, and
 * loading twice leaves duplicates that the earlier copy shadows.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DRASATOR.DlStKit.BaseLib.Converter;

namespace DRASATOR.DlStKit.PumpWare.Lib.Knowledge
{
    public class DiameterOutlet1M1
    {
        /// <summary>
        /// Names the meaning of a column position in a CSV line; the order of the Columns array
        /// passed to LoadFromCSV decides which cell feeds which field.
        /// </summary>
        public enum ColumnType1
        {
            ComponentProductLine,
            ComponentSize,
            DiameterOutlet1M1,
            DiameterD2
        }
        /// <summary>
        /// Shared by every caller and never cleared here, so each call to Init or LoadFromCSV
        /// appends rows to whatever is already in it.
        /// </summary>
        private static List<DiameterOutlet1M1> DiameterOutlet1M1List = new List<DiameterOutlet1M1>();
        /// <summary>
        /// All four fields hold raw text, decimal values included, such as "40,286"; numbers are
        /// only parsed at lookup time, and an empty string marks a field as missing.
        /// </summary>
        public string CMPNNT_PRDCT_LINE = "";
        public string CMPNNT_SIZE = "";
        public string DMTR_OUTLT_1M1 = "";
        public string DMTR_DN2 = "";

        /// <summary>
        /// Leaves every field at "", which is the state ParseArrayLine starts from before copying
        /// in the cells it finds.
        /// </summary>
        public DiameterOutlet1M1()
        {
        }

        public DiameterOutlet1M1(string _CMPNNT_PRDCT_LINE, string _CMPNNT_SIZE,
            string _DMTR_OUTLT_1M1, string _DMTR_DN2)
        {
            this.CMPNNT_PRDCT_LINE = _CMPNNT_PRDCT_LINE;
            this.CMPNNT_SIZE = _CMPNNT_SIZE;
            this.DMTR_OUTLT_1M1 = _DMTR_OUTLT_1M1;
            this.DMTR_DN2 = _DMTR_DN2;
        }

        /// <summary>
        /// True only when all four fields differ from ""; the check is an exact comparison, so a
        /// field holding only spaces still counts as present.
        /// </summary>
        public bool IsValid()
        {
            bool RetVal = true;

            if (this.CMPNNT_PRDCT_LINE == "")
            {
                RetVal = false;
            }
            else if (this.CMPNNT_SIZE == "")
            {
                RetVal = false;
            }
            else if (this.DMTR_OUTLT_1M1 == "")
            {
                RetVal = false;
            }
            else if (this.DMTR_DN2 == "")
            {
                RetVal = false;
            }

            return RetVal;
        }

        /// <summary>
        /// Used by Init; ParseArrayLine adds to the list directly rather than through this method.
        /// </summary>
        private static void Add(DiameterOutlet1M1 diameterOutlet1M1)
        {
            DiameterOutlet1M1List.Add(diameterOutlet1M1);
        }

        /// <summary>
        /// Returns the outlet diameter of the first row whose product line and size equal the
        /// arguments exactly and whose DN2 matches; when nothing matches, the DN2 argument itself
        /// is returned unchanged. For example, ("E01", "0040-0200", "40,000") yields "40,286" after
        /// Init, while an unknown size such as "0040-9999" yields "40,000".
        /// </summary>
        public static string GetDMTR_OUTLT_1M1(string _CMPNNT_PRDCT_LINE,
            string _CMPNNT_SIZE, string _DMTR_DN2)
        {
            string RetVal = _DMTR_DN2;
            double dblTmp1, dblTmp2;

            foreach (DiameterOutlet1M1 Current in DiameterOutlet1M1List)
            {
                if (Current.CMPNNT_PRDCT_LINE == _CMPNNT_PRDCT_LINE)
                {
                    if (Current.CMPNNT_SIZE == _CMPNNT_SIZE)
                    {

                        // Both DN2 values are parsed on every row that passes the product line and
                        // size checks, not only after the text comparison fails.
                        dblTmp1 = FloatConverter.ToDouble(Current.DMTR_DN2);
                        dblTmp2 = FloatConverter.ToDouble(_DMTR_DN2);

                        if ((Current.DMTR_DN2 == _DMTR_DN2) || (dblTmp1 == dblTmp2))
                        {
                            RetVal = Current.DMTR_OUTLT_1M1;
                            // Stopping here makes the earliest matching row in the list the one
                            // that wins.
                            break;
                        }
                    }
                }
            }

            return RetVal;
        }

        /// <summary>
        /// Appends the built-in rows for product lines E01 and E04. It does not check for existing
        /// entries, so calling it twice doubles the table, although lookups still return the first
        /// copy.
        /// </summary>
        public static void Init()
        {
            Add(new DiameterOutlet1M1("E01", "0032-0125", "32,668", "32,000"));
            Add(new DiameterOutlet1M1("E01", "0032-0125.1", "31,354", "32,000"));
            Add(new DiameterOutlet1M1("E01", "0032-0160", "30,356", "32,000"));
            Add(new DiameterOutlet1M1("E01", "0032-0160.1", "30,894", "32,000"));
            Add(new DiameterOutlet1M1("E01", "0032-0200", "31,202", "32,000"));
            Add(new DiameterOutlet1M1("E01", "0032-0200.1", "31,876", "32,000"));
            Add(new DiameterOutlet1M1("E01", "0032-0250", "31,946", "32,000"));
            Add(new DiameterOutlet1M1("E01", "0032-0250.1", "31,785", "32,000"));
            Add(new DiameterOutlet1M1("E01", "0040-0125", "41,174", "40,000"));
            Add(new DiameterOutlet1M1("E01", "0040-0160", "37,652", "40,000"));
            Add(new DiameterOutlet1M1("E01", "0040-0200", "40,286", "40,000"));
            Add(new DiameterOutlet1M1("E01", "0040-0250", "38,641", "40,000"));
            Add(new DiameterOutlet1M1("E01", "0040-0315", "39,464", "40,000"));
            Add(new DiameterOutlet1M1("E01", "0050-0125", "56,617", "50,000"));
            Add(new DiameterOutlet1M1("E01", "0050-0160", "49,858", "50,000"));
            Add(new DiameterOutlet1M1("E01", "0050-0200", "44,979", "50,000"));
            Add(new DiameterOutlet1M1("E01", "0050-0250", "38,117", "50,000"));
            Add(new DiameterOutlet1M1("E01", "0050-0315", "43,039", "50,000"));
            Add(new DiameterOutlet1M1("E01", "0065-0125", "67,284", "65,000"));
            Add(new DiameterOutlet1M1("E01", "0065-0160", "64,757", "65,000"));
            Add(new DiameterOutlet1M1("E01", "0065-0200", "64,574", "65,000"));
            Add(new DiameterOutlet1M1("E01", "0065-0250", "61,853", "65,000"));
            Add(new DiameterOutlet1M1("E01", "0065-0315", "61,597", "65,000"));
            Add(new DiameterOutlet1M1("E01", "0080-0160", "84,450", "80,000"));
            Add(new DiameterOutlet1M1("E01", "0080-0200", "79,693", "80,000"));
            Add(new DiameterOutlet1M1("E01", "0080-0250", "71,409", "80,000"));
            Add(new DiameterOutlet1M1("E01", "0080-0315", "72,124", "80,000"));
            Add(new DiameterOutlet1M1("E01", "0080-0400", "69,199", "80,000"));
            Add(new DiameterOutlet1M1("E01", "0100-0160", "108,772", "100,000"));
            Add(new DiameterOutlet1M1("E01", "0100-0200", "98,193", "100,000"));
            Add(new DiameterOutlet1M1("E01", "0100-0250", "87,915", "100,000"));
            Add(new DiameterOutlet1M1("E01", "0100-0315", "85,295", "100,000"));
            Add(new DiameterOutlet1M1("E01", "0100-0400", "84,917", "100,000"));
            Add(new DiameterOutlet1M1("E01", "0125-0200", "127,475", "125,000"));
            Add(new DiameterOutlet1M1("E01", "0125-0250", "123,727", "125,000"));
            Add(new DiameterOutlet1M1("E01", "0125-0315", "113,430", "125,000"));
            Add(new DiameterOutlet1M1("E01", "0125-0400", "107,529", "125,000"));
            Add(new DiameterOutlet1M1("E01", "0150-0200", "161,845", "150,000"));
            Add(new DiameterOutlet1M1("E01", "0150-0250", "153,469", "150,000"));
            Add(new DiameterOutlet1M1("E01", "0150-0315", "139,945", "150,000"));
            Add(new DiameterOutlet1M1("E01", "0150-0400", "130,577", "150,000"));
            Add(new DiameterOutlet1M1("E04", "0032-0125", "32,664", "32,000"));
            Add(new DiameterOutlet1M1("E04", "0032-0125.1", "31,351", "32,000"));
            Add(new DiameterOutlet1M1("E04", "0032-0160", "30,352", "32,000"));
            Add(new DiameterOutlet1M1("E04", "0032-0160.1", "30,888", "32,000"));
            Add(new DiameterOutlet1M1("E04", "0032-0200", "31,196", "32,000"));
            Add(new DiameterOutlet1M1("E04", "0032-0200.1", "31,872", "32,000"));
            Add(new DiameterOutlet1M1("E04", "0032-0250", "31,942", "32,000"));
            Add(new DiameterOutlet1M1("E04", "0032-0250.1", "31,780", "32,000"));
            Add(new DiameterOutlet1M1("E04", "0040-0125", "41,169", "40,000"));
            Add(new DiameterOutlet1M1("E04", "0040-0160", "37,649", "40,000"));
            Add(new DiameterOutlet1M1("E04", "0040-0200", "40,283", "40,000"));
            Add(new DiameterOutlet1M1("E04", "0040-0250", "38,638", "40,000"));
            Add(new DiameterOutlet1M1("E04", "0040-0315", "39,460", "40,000"));
            Add(new DiameterOutlet1M1("E04", "0050-0125", "56,327", "50,000"));
            Add(new DiameterOutlet1M1("E04", "0050-0160", "49,543", "50,000"));
            Add(new DiameterOutlet1M1("E04", "0050-0200", "44,640", "50,000"));
            Add(new DiameterOutlet1M1("E04", "0050-0250", "37,710", "50,000"));
            Add(new DiameterOutlet1M1("E04", "0050-0315", "42,675", "50,000"));
            Add(new DiameterOutlet1M1("E04", "0065-0125", "67,047", "65,000"));
            Add(new DiameterOutlet1M1("E04", "0065-0160", "64,510", "65,000"));
            Add(new DiameterOutlet1M1("E04", "0065-0200", "64,327", "65,000"));
            Add(new DiameterOutlet1M1("E04", "0065-0250", "61,520", "65,000"));
            Add(new DiameterOutlet1M1("E04", "0065-0315", "61,290", "65,000"));
            Add(new DiameterOutlet1M1("E04", "0080-0160", "84,211", "80,000"));
            Add(new DiameterOutlet1M1("E04", "0080-0200", "79,450", "80,000"));
            Add(new DiameterOutlet1M1("E04", "0080-0250", "71,132", "80,000"));
            Add(new DiameterOutlet1M1("E04", "0080-0315", "71,732", "80,000"));
            Add(new DiameterOutlet1M1("E04", "0080-0400", "68,840", "80,000"));
            Add(new DiameterOutlet1M1("E04", "0100-0160", "108,567", "100,000"));
            Add(new DiameterOutlet1M1("E04", "0100-0200", "98,001", "100,000"));
            Add(new DiameterOutlet1M1("E04", "0100-0250", "87,672", "100,000"));
            Add(new DiameterOutlet1M1("E04", "0100-0315", "84,901", "100,000"));
            Add(new DiameterOutlet1M1("E04", "0100-0400", "84,536", "100,000"));
            Add(new DiameterOutlet1M1("E04", "0125-0200", "127,223", "125,000"));
            Add(new DiameterOutlet1M1("E04", "0125-0250", "123,478", "125,000"));
            Add(new DiameterOutlet1M1("E04", "0125-0315", "113,160", "125,000"));
            Add(new DiameterOutlet1M1("E04", "0125-0400", "107,137", "125,000"));
            Add(new DiameterOutlet1M1("E04", "0150-0200", "161,599", "150,000"));
            Add(new DiameterOutlet1M1("E04", "0150-0250", "153,237", "150,000"));
            Add(new DiameterOutlet1M1("E04", "0150-0315", "139,689", "150,000"));
            Add(new DiameterOutlet1M1("E04", "0150-0400", "130,313", "150,000"));
        }

        /// <summary>
        /// Reads every line of FileName, splits it on Separator and passes the cells to
        /// ParseArrayLine, so valid rows are appended to the shared list while incomplete ones are
        /// dropped silently. A null or empty Columns array falls back to the default order: product
        /// line, size, outlet diameter, DN2. Returns 0 once the file has been read to the end, and
        /// -1 if opening or reading throws before that point.
        /// </summary>
        public static int LoadFromCSV(string FileName, ColumnType1[] Columns, char Separator, bool ContainsHeader)
        {
            int RetVal = 0;

            try
            {
                if ((Columns == null) || (Columns.Length == 0))
                {
                    Columns = new ColumnType1[] { ColumnType1.ComponentProductLine, ColumnType1.ComponentSize, ColumnType1.DiameterOutlet1M1, ColumnType1.DiameterD2 };
                }

                if ((Columns != null) && (Columns.Length > 0))
                {

                    StreamReader srFile = null;
                    // When ContainsHeader is true, this flag starts out false so that the first
                    // line read, and only that line, is skipped.
                    bool bHeaderFound = true;

                    if (ContainsHeader == true)
                    {
                        bHeaderFound = false;		//If File contains a header -> no data by now
                    }

                    try
                    {
                        // Set before the file is opened, so any exception from File.OpenText or
                        // from reading leaves -1 as the result.
                        RetVal = -1;
                        //Open File for Reading
                        srFile = File.OpenText(FileName);

                        if (srFile != null)
                        {
                            //Read all the rows ...
                            while (srFile.Peek() >= 0)
                            {
                                //Read next Line
                                string strLine = srFile.ReadLine();

                                //Create Array by Breaking up the Separated Line
                                string[] arrLine = strLine.Split(Separator);

                                // A blank line splits into a single empty cell; at most one field
                                // gets filled, so IsValid rejects it and it adds nothing.
                                if (bHeaderFound == true)
                                {
                                    ParseArrayLine(arrLine, Columns);
                                }
                                else
                                {
                                    //Skip Header Line
                                    bHeaderFound = true;
                                }
                            }
                        }

                        // This is reached only after the whole file has been consumed, so 0 marks
                        // a completed read.
                        RetVal = 0;
                        // Control passes to the catch below, which writes this exception's empty
                        // message to the console, and the finally block then closes the reader.
                        throw (new Exception(""));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    finally
                    {
                        // Closes the reader on every path, including an exception raised partway
                        // through the file.
                        if (srFile != null)
                            srFile.Close();
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return RetVal;
        }

        /// <summary>
        /// Copies cell i into the field named by Columns[i]. Cells beyond the end of Columns are
        /// ignored, and columns beyond the end of the line leave their field at "". If a column
        /// type appears twice, the later cell overwrites the earlier one. Cell text is stored as it
        /// is, without trimming.
        /// </summary>
        private static void ParseArrayLine(string[] arrLine, ColumnType1[] Columns)
        {
            DiameterOutlet1M1 ZSetCurrent = new DiameterOutlet1M1();

            // With the default columns, the line "E01;0032-0125;32,668;32,000" split on ';' fills
            // all four fields, whereas "E01;0032-0125" fills only two and is then rejected by
            // IsValid.
            for (int i = 0; (i < Columns.Length); i++)
            {
                if (i < arrLine.Length)
                {
                    switch (Columns[i])
                    {
                        case ColumnType1.ComponentProductLine:
                            ZSetCurrent.CMPNNT_PRDCT_LINE = arrLine[i];
                            break;
                        case ColumnType1.ComponentSize:
                            ZSetCurrent.CMPNNT_SIZE = arrLine[i];
                            break;
                        case ColumnType1.DiameterOutlet1M1:
                            ZSetCurrent.DMTR_OUTLT_1M1 = arrLine[i];
                            break;
                        case ColumnType1.DiameterD2:
                            ZSetCurrent.DMTR_DN2 = arrLine[i];
                            break;
                    }
                }
            }

            // Rows with any empty field are discarded without notice, so a malformed line never
            // reaches the lookup list.
            if (ZSetCurrent.IsValid() == true)
            {
                //It's a valid entry
                DiameterOutlet1M1List.Add(ZSetCurrent);		//Add to list
            }
        }
    }
}
