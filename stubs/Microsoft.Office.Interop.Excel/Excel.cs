// Stand-in for the Excel automation interop (Microsoft.Office.Interop.Excel): workbooks of plain cell
// tables. Open reads a workbook file through ExcelDataReader; SaveAs writes a CSV file or an XML
// spreadsheet (SpreadsheetML 2003) file itself. No Excel program is involved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlCSV = 6,
        xlXMLSpreadsheet = 46
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public enum XlSaveAction
    {
        xlDoNotSaveChanges = 2
    }

    /// <summary>Gives Application its Application property (a class may not declare a member of its own name).</summary>
    public abstract class _Application
    {
        public Application Application => (Application)this;
    }

    public class Application : _Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public bool AlertBeforeOverwriting { get; set; }

        public Workbooks Workbooks { get; }

        public Workbook ActiveWorkbook => Workbooks.Active;

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> mOpen = new List<Workbook>();

        internal Workbook Active => mOpen.LastOrDefault();

        /// <summary>A new workbook with one empty worksheet.</summary>
        public Workbook Add(object template)
        {
            var workbook = new Workbook();
            workbook.Worksheets.Add(new Worksheet("Sheet1"));
            mOpen.Add(workbook);
            return workbook;
        }

        /// <summary>Reads every worksheet of the file (.xls or .xlsx).</summary>
        public Workbook Open(string filename)
        {
            var workbook = new Workbook();
            // ExcelDataReader's CreateReader reads only .xls and .xlsx files, and only cell values
            // come across; Excel's own Open also opens CSV and other text files.
            using (FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var sheet = new Worksheet(reader.Name);
                    int row = 0;
                    while (reader.Read())
                    {
                        row++;
                        for (int column = 0; column < reader.FieldCount; column++)
                        {
                            sheet.Cells[row, column + 1] = reader.GetValue(column);
                        }
                    }

                    workbook.Worksheets.Add(sheet);
                }
                while (reader.NextResult());
            }

            mOpen.Add(workbook);
            return workbook;
        }

        public void Close()
        {
            mOpen.Clear();
        }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; } = new Sheets();

        public Sheets Sheets => Worksheets;

        /// <summary>Writes the first worksheet to Filename as CSV or as an XML spreadsheet.</summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            // Only the first worksheet is written; Excel writes every sheet to an XML spreadsheet
            // and the active sheet to CSV.
            var sheet = (Worksheet)Worksheets[1];
            object[,] values = (object[,])sheet.UsedRange.Value2;
            var text = new StringBuilder();
            bool csv = FileFormat is XlFileFormat format && format == XlFileFormat.xlCSV;
            if (!csv)
            {
                text.AppendLine("<?xml version=\"1.0\"?>");
                text.AppendLine("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">");
                text.AppendLine("<Worksheet ss:Name=\"" + SecurityElement.Escape(sheet.Name) + "\"><Table>");
            }

            for (int row = 1; row <= values.GetLength(0); row++)
            {
                var cells = new List<string>();
                for (int column = 1; column <= values.GetLength(1); column++)
                {
                    object value = values[row, column];
                    // Cell text follows the current culture whatever Local says; Excel writes CSV
                    // in en-US formats when Local is false.
                    string cell = Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
                    if (csv)
                    {
                        cells.Add(cell.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? cell : "\"" + cell.Replace("\"", "\"\"") + "\"");
                    }
                    else
                    {
                        string type = value is string || value == null ? "String" : "Number";
                        cells.Add("<Cell><Data ss:Type=\"" + type + "\">" + SecurityElement.Escape(cell) + "</Data></Cell>");
                    }
                }

                text.AppendLine(csv ? string.Join(",", cells) : "<Row>" + string.Concat(cells) + "</Row>");
            }

            if (!csv)
            {
                text.AppendLine("</Table></Worksheet></Workbook>");
            }

            // An existing file is overwritten without a prompt, and the password and other options
            // are ignored; Excel asks before overwriting when DisplayAlerts is true.
            File.WriteAllText((string)Filename, text.ToString());
        }

        /// <summary>Closes the workbook; changes are only written by SaveAs.</summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
        }
    }

    public class Sheets
    {
        private readonly List<Worksheet> mSheets = new List<Worksheet>();

        public int Count => mSheets.Count;

        /// <summary>The worksheet at a 1-based position.</summary>
        public object this[object index]
        {
            // The index must convert to an integer, so a sheet name throws here; Excel's Sheets
            // also accepts a sheet name.
            get { return mSheets[Convert.ToInt32(index) - 1]; }
        }

        internal void Add(Worksheet sheet)
        {
            mSheets.Add(sheet);
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<(int Row, int Column), object> Values = new Dictionary<(int Row, int Column), object>();

        internal Worksheet(string name)
        {
            Name = name;
            // This range has no rows or columns, so its Value2 is an empty array rather than the
            // whole sheet as in Excel; only its indexer is of use.
            Cells = new Range(this, 1, 1, 0, 0);
        }

        public string Name { get; }

        /// <summary>All cells of the sheet; index it with [row, column], 1-based.</summary>
        public Range Cells { get; }

        /// <summary>From A1 to the last row and column holding a value.</summary>
        public Range UsedRange
        {
            get
            {
                // The range always starts at A1; Excel's UsedRange starts at the first used cell.
                int rows = Values.Count == 0 ? 1 : Values.Keys.Max(k => k.Row);
                int columns = Values.Count == 0 ? 1 : Values.Keys.Max(k => k.Column);
                return new Range(this, 1, 1, rows, columns);
            }
        }
    }

    public class Range
    {
        private readonly Worksheet mSheet;
        private readonly int mRow;
        private readonly int mColumn;
        private readonly int mRows;
        private readonly int mColumns;

        internal Range(Worksheet sheet, int row, int column, int rows, int columns)
        {
            mSheet = sheet;
            mRow = row;
            mColumn = column;
            mRows = rows;
            mColumns = columns;
        }

        public Range Cells => this;

        /// <summary>The cell at [row, column] relative to this range, 1-based; setting it sets its value.</summary>
        public object this[object row, object column]
        {
            get { return new Range(mSheet, mRow + Convert.ToInt32(row) - 1, mColumn + Convert.ToInt32(column) - 1, 1, 1); }
            set
            {
                var key = (mRow + Convert.ToInt32(row) - 1, mColumn + Convert.ToInt32(column) - 1);
                if (value == null)
                {
                    mSheet.Values.Remove(key);
                }
                else
                {
                    mSheet.Values[key] = value;
                }
            }
        }

        /// <summary>The values as a two-dimensional array with lower bounds 1.</summary>
        public object Value2
        {
            get
            {
                // The result is always a two-dimensional array, even for a single cell, where
                // Excel's Value2 gives the bare value.
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { mRows, mColumns }, new[] { 1, 1 });
                for (int row = 1; row <= mRows; row++)
                {
                    for (int column = 1; column <= mColumns; column++)
                    {
                        mSheet.Values.TryGetValue((mRow + row - 1, mColumn + column - 1), out object value);
                        values[row, column] = value;
                    }
                }

                return values;
            }
        }
    }
}
