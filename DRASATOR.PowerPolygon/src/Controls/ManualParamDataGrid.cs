namespace DRASATOR.PowerPolygon.Controls
{
   using System;
   using System.Linq;
   using System.Windows.Forms;
   using Ixmetia.DTMKit.Localisation;
   using String = System.String;

   /// <summary>
   /// Fixed grid of seven rows by three columns (Q, H, P). Users cannot add, delete, resize or
   /// sort, so the row order and count always stay as created.
   /// </summary>
   internal class ManualParamDataGrid : DataGridView
   {
      #region Members
      // Property for the rows quantity in the DataGridView 
      private const int RowsCount = 7;
      #endregion

      #region Properties
      private DataGridViewTextBoxColumn ColumnQ { get; set; }
      private DataGridViewTextBoxColumn ColumnH { get; set; }
      private DataGridViewTextBoxColumn ColumnP { get; set; }
      #endregion

      #region Constructor

      public ManualParamDataGrid()
      {
         AllowUserToAddRows = false;
         AllowUserToDeleteRows = false;
         AllowUserToResizeColumns = false;
         AllowUserToResizeRows = false;
         ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         MultiSelect = false;
         RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
         RowTemplate.Resizable = DataGridViewTriState.False;
         Initialize();
      }

      #endregion

      private void Initialize()
      {
         // A column for the flow rate through the pump
         ColumnQ = new DataGridViewTextBoxColumn();
         ColumnQ.HeaderText = "Q [m³/h]";
         ColumnQ.Name = "ColumnQ";
         ColumnQ.Resizable = DataGridViewTriState.False;
         ColumnQ.SortMode = DataGridViewColumnSortMode.NotSortable;

         // A column for the head of the pump
         ColumnH = new DataGridViewTextBoxColumn();
         ColumnH.HeaderText = "H [m]";
         ColumnH.Name = "ColumnH";
         ColumnH.Resizable = DataGridViewTriState.False;
         ColumnH.SortMode = DataGridViewColumnSortMode.NotSortable;

         // A column for power needed by the pump
         ColumnP = new DataGridViewTextBoxColumn();
         ColumnP.HeaderText = "P [kW]";
         ColumnP.Name = "ColumnP";
         ColumnP.Resizable = DataGridViewTriState.False;
         ColumnP.SortMode = DataGridViewColumnSortMode.NotSortable;

         // Data grid
         Columns.AddRange(ColumnQ, ColumnH, ColumnP);
         // AllowUserToAddRows is false, so no placeholder row is added and Rows.Count is exactly
         // RowsCount; paste and the completeness check rely on that.
         Rows.Add(RowsCount);
         foreach (DataGridViewRow row in Rows)
         {
            // Headers are 1-based: row index 0 shows "1", index 6 shows "7".
            row.HeaderCell.Value = String.Format("{0}", row.Index + 1);
         }
      }

      #region Override Methods

      protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
      {
         // Erase any error text message
         Rows[e.RowIndex].ErrorText = "";
         // Skip validation when the cell is empty
         if (e.FormattedValue.ToString() == "")
            return;

         // Verify that the value of the cell is a number not below 0
         double value;
         // Parsing uses the current culture, which decides the decimal separator. Zero is
         // accepted; negatives and non-numbers are rejected.
         if (!Double.TryParse(e.FormattedValue.ToString(), out value) || value < 0)
         {
            // Cancelling keeps focus in the cell until the value is corrected or cleared.
            e.Cancel = true;
            Rows[e.RowIndex].ErrorText = Manager.GetResString(Config.DefaultResource + "ERR_TEXT_STRING_DOUBLE");
         }

         base.OnCellValidating(e);
      }

      protected override void OnKeyUp(KeyEventArgs e)
      {
         // Capture ctrl + v ort shift + insert operation
         if ((e.Shift && e.KeyCode == Keys.Insert) || (e.Control && e.KeyCode == Keys.V))
         {
            // Declare the sign by each row is seperated in text
            char[] rowSplitter = { '\r', '\n' };
            // Declare the sign by each value is seperated in text
            const char columnSplitter = '\t';
            // Seperate text according to its rows and collumns in datagrid
            var source = Clipboard.GetDataObject()?.GetData(DataFormats.Text) as string;
            // CR and LF both split, and empty entries are dropped, so "1\t2\t3\r\n4\t5\t6\r\n"
            // gives two rows. Blank lines in the middle are dropped too, moving later lines up.
            // Without clipboard text the array is empty and nothing is pasted.
            string[] rowsInClipboard = source == null ? new string[0] : source.Split(rowSplitter, StringSplitOptions.RemoveEmptyEntries);

            // Select one of the smaller value, rowCount in Datagrid or the index of rows in text
            int rowCount = Rows.Count < rowsInClipboard.Length ? Rows.Count : rowsInClipboard.Length;
            for (int r = 0; r < rowCount; r++)
            {
               // Get every value in each row and store it in stringArray
               string[] valueInRowsArray = rowsInClipboard[r].Split(columnSplitter);
               // Select one of the smaller value, columnCount in Datagrid or the index in stringArray
               int columnCount = Columns.Count < valueInRowsArray.Length ? Columns.Count : valueInRowsArray.Length;
               for (int c = 0; c < columnCount; c++)
               {
                  // if the column index of Datagrid is smaller than 3, then it has to be copied. 
                  if (ColumnCount - 1 >= c)
                  {
                     Rows[r].Cells[c].Value = valueInRowsArray[c];
                  }
               }
            }
         }
         base.OnKeyUp(e);
      }
      #endregion

      /// <summary>
      /// Returns true only when all 21 cells hold non-empty strings. A value that is not a string
      /// counts as empty.
      /// </summary>
      public bool IsDataGridViewFilledComplete()
      {
         for (int r = 0; r < Rows.Count; r++)
         {
            for (int c = 0; c < Columns.Count; c++)
            {
               if (String.IsNullOrEmpty(Rows[r].Cells[c].Value as String))
                  return false;
            }
         }
         return true;
      }
   }
}
