// Stands in for the ComponentOne FlexGrid "Classic" control (C1.Win.C1FlexGrid.Classic): the older
// row/column-count API (Rows/Cols as numbers, current-cell properties, TextMatrix) over the same grid.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid.Classic
{
    public enum RedrawSettings { flexRDNone = 0, flexRDDirect = 1, flexRDBuffered = 2 }
    public enum AllowUserResizeSettings { flexResizeNone, flexResizeColumns, flexResizeRows, flexResizeBoth }
    public enum AlignmentSettings
    {
        flexAlignLeftTop, flexAlignLeftCenter, flexAlignLeftBottom,
        flexAlignCenterTop, flexAlignCenterCenter, flexAlignCenterBottom,
        flexAlignRightTop, flexAlignRightCenter, flexAlignRightBottom, flexAlignGeneral
    }

    public class C1FlexGridClassic : C1.Win.C1FlexGrid.C1FlexGrid
    {
        private readonly Dictionary<(C1.Win.C1FlexGrid.Row, Column), Color> mForeColors = new Dictionary<(C1.Win.C1FlexGrid.Row, Column), Color>();
        private readonly Dictionary<(C1.Win.C1FlexGrid.Row, Column), Image> mPictures = new Dictionary<(C1.Win.C1FlexGrid.Row, Column), Image>();
        private readonly Dictionary<(C1.Win.C1FlexGrid.Row, Column), ContentAlignment> mAlignments = new Dictionary<(C1.Win.C1FlexGrid.Row, Column), ContentAlignment>();
        private RedrawSettings mRedraw = RedrawSettings.flexRDDirect;
        private int mSelRow2 = -1, mSelCol2 = -1;

        public new int Rows { get => base.Rows.Count; set => base.Rows.Count = value; }
        public new int Cols { get => base.Cols.Count; set => base.Cols.Count = value; }
        public int FixedRows { get => base.Rows.Fixed; set => base.Rows.Fixed = value; }
        public int FixedCols { get => base.Cols.Fixed; set => base.Cols.Fixed = value; }

        /// <summary>"cols,fixedCols,...": only the column counts are read.</summary>
        public string ColumnInfo
        {
            get => Cols + "," + FixedCols + ",0,0,0,85,Columns:";
            set
            {
                var parts = (value ?? "").Split(',');
                if (parts.Length > 1 && int.TryParse(parts[0], out int cols) && int.TryParse(parts[1], out int fixedCols))
                {
                    Cols = cols;
                    FixedCols = fixedCols;
                }
            }
        }

        public RedrawSettings Redraw
        {
            get => mRedraw;
            set { mRedraw = value; if (value != RedrawSettings.flexRDNone) Invalidate(); }
        }

        public AllowUserResizeSettings AllowUserResizing { get; set; }
        public bool AllowSelection { get; set; } = true;
        public bool AllowBigSelection { get; set; } = true;
        public Color GridColorFixed { get; set; } = SystemColors.ControlDark;
        public Color TreeColor { get; set; } = Color.DarkGray;
        public int OutlineCol { get; set; }
        public Image NodeOpenPicture { get; set; }
        public Image NodeClosedPicture { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (mRedraw != RedrawSettings.flexRDNone) base.OnPaint(e);
        }

        private (C1.Win.C1FlexGrid.Row, Column) Current => (base.Rows[Row], base.Cols[Col]);

        /// <summary>Cells the Cell* properties apply to: the selection made by Select, else the current cell.</summary>
        private IEnumerable<(C1.Win.C1FlexGrid.Row, Column)> Selected()
        {
            int r2 = mSelRow2 < 0 ? Row : mSelRow2, c2 = mSelCol2 < 0 ? Col : mSelCol2;
            for (int r = Math.Min(Row, r2); r <= Math.Max(Row, r2) && r < Rows; r++)
                for (int c = Math.Min(Col, c2); c <= Math.Max(Col, c2) && c < Cols; c++)
                    yield return (base.Rows[r], base.Cols[c]);
        }

        public new int Row { get => base.Row; set { base.Row = value; mSelRow2 = -1; } }
        public new int Col { get => base.Col; set { base.Col = value; mSelCol2 = -1; } }

        public void Select(int row, int col, int row2, int col2)
        {
            base.Row = row; base.Col = col; mSelRow2 = row2; mSelCol2 = col2;
            Invalidate();
        }

        public Color CellForeColor
        {
            get => mForeColors.TryGetValue(Current, out var c) ? c : ForeColor;
            set { foreach (var k in Selected()) mForeColors[k] = value; Invalidate(); }
        }

        public Image CellPicture
        {
            get => mPictures.TryGetValue(Current, out var p) ? p : null;
            set { foreach (var k in Selected()) mPictures[k] = value; Invalidate(); }
        }

        public AlignmentSettings CellAlignment
        {
            get => AlignmentSettings.flexAlignGeneral;
            set
            {
                if (value == AlignmentSettings.flexAlignGeneral) return;
                var a = (ContentAlignment)(1 << ((int)value % 3 * 4 + (int)value / 3));
                foreach (var k in Selected()) mAlignments[k] = a;
                Invalidate();
            }
        }

        protected override Color GetCellForeColor(int row, int col) =>
            mForeColors.TryGetValue((base.Rows[row], base.Cols[col]), out var c) ? c : Color.Empty;
        protected override Image GetCellImage(int row, int col) =>
            mPictures.TryGetValue((base.Rows[row], base.Cols[col]), out var p) ? p : null;
        protected override ContentAlignment? GetCellAlignment(int row, int col) =>
            mAlignments.TryGetValue((base.Rows[row], base.Cols[col]), out var a) ? a : (ContentAlignment?)null;

        public string get_TextMatrix(int row, int col) => Convert.ToString(this[row, col]);
        public double get_ValueMatrix(int row, int col)
        {
            double.TryParse(get_TextMatrix(row, col), out double v);
            return v;
        }
        public void set_ColWidth(int col, int width) => base.Cols[col].Width = width;
        public void set_RowHeight(int row, int height) => base.Rows[row].Height = height;
        public void set_ColHidden(int col, bool hidden) => base.Cols[col].Visible = !hidden;
        public void RemoveItem(int row) => base.Rows.Remove(row);
    }
}
