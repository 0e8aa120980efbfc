/*
 * Loads a whole separated file into memory as arrays of trimmed fields and, if asked, takes its
 * first non-blank line as the header. It then answers lookups by column index. Set bContainsHeader
 * and Separator before calling Parse, since Parse reads them while splitting.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DRASATOR.DlStKit.BaseLib.CSV
{
    /// <summary>
    /// Reads a semicolon separated file into rows; with bContainsHeader the first line names the
    /// columns. QueryLines returns the rows whose given columns hold the given values.
    /// </summary>
    public class CSVParser
    {
        public enum CompareType
        {
            EQUALS
        }

        public bool bContainsHeader = false;
        public char Separator = ';';
        private string mFileName;
        private string[] mHeader = new string[0];
        private List<string[]> mLines = new List<string[]>();

        public CSVParser(string FileName)
        {
            mFileName = FileName;
        }

        /// <summary>
        /// Number of data rows.
        /// </summary>
        public int Count
        {
            get { return mLines.Count; }
        }

        public int Parse()
        {
            // Each call starts over, so calling Parse again rereads the file instead of appending
            // rows.
            mLines.Clear();
            mHeader = new string[0];
            foreach (string line in File.ReadAllLines(mFileName))
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                // Quotes are trimmed only from the field ends after splitting, so they do not
                // group text and a separator inside quotes still splits. Example: a line ' "Pump"
                // ;3' gives the fields Pump and 3.
                string[] fields = line.Split(Separator);
                for (int i = 0; i < fields.Length; i++)
                {
                    fields[i] = fields[i].Trim().Trim('"');
                }
                // Split always returns at least one element, so only the first non-blank line
                // becomes the header.
                if (bContainsHeader && mHeader.Length == 0)
                {
                    mHeader = fields;
                }
                else
                {
                    mLines.Add(fields);
                }
            }
            return mLines.Count;
        }

        /// <summary>
        /// Column index of a header name, -1 if there is none.
        /// </summary>
        public int GetIndexByName(string Name)
        {
            return Array.IndexOf(mHeader, Name);
        }

        public List<string[]> QueryLines(Dictionary<int, string> Attributes, CompareType Compare, bool bIgnoreCase)
        {
            StringComparison cmp = bIgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            List<string[]> result = new List<string[]>();
            foreach (string[] line in mLines)
            {
                bool match = true;
                foreach (KeyValuePair<int, string> attribute in Attributes)
                {
                    // Every attribute must match. An index outside the row counts as no match, so
                    // short rows are skipped instead of throwing, and an empty Attributes
                    // dictionary returns every row. Compare is not consulted, and EQUALS is its
                    // only value.
                    if (attribute.Key < 0 || attribute.Key >= line.Length || !string.Equals(line[attribute.Key], attribute.Value, cmp))
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    result.Add(line);
                }
            }
            return result;
        }

        public int Close()
        {
            // Only the rows are dropped; the header stays until the next Parse.
            mLines.Clear();
            return 0;
        }
    }
}
