// Stands in for the ComponentOne FlexGrid for WinForms (C1.Win.C1FlexGrid): a plain drawn grid of
// cells with fixed header rows/columns, per-row/column/cell styles and in-place text or list editing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowSortingEnum { None, SingleColumn }
    public enum AllowDraggingEnum { None, Columns }
    public enum HighLightEnum { Never, Always }
    [Flags] public enum SortFlags { Ascending = 1 }

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col) { Row = row; Col = col; }
        public int Row { get; }
        public int Col { get; }
    }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);

    /// <summary>Look of a cell, row or column; unset values fall back to the grid's.</summary>
    public class CellStyle
    {
        public CellStyle(string name) { Name = name; }
        public string Name { get; }
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public string ComboList { get; set; }
    }

    public class CellStyleCollection
    {
        private readonly Dictionary<string, CellStyle> mStyles = new Dictionary<string, CellStyle>();
        public CellStyle Add(string name) => mStyles[name] = new CellStyle(name);
        public void Clear() => mStyles.Clear();
    }

    /// <summary>What rows and columns share: index, visibility, data, editing and style.</summary>
    public abstract class RowCol
    {
        internal C1FlexGrid mGrid;
        private bool mVisible = true;
        internal RowCol(C1FlexGrid grid) { mGrid = grid; }
        public abstract int Index { get; }
        public bool Visible { get => mVisible; set { mVisible = value; mGrid?.Invalidate(); } }
        public object UserData { get; set; }
        public bool AllowEditing { get; set; } = true;
        public bool AllowSorting { get; set; } = true;
        public string Name { get; set; }
        public Type DataType { get; set; }
        public string ComboList { get; set; }
        public CellStyle Style { get; set; }
        /// <summary>The style of this row/column alone, made on first use.</summary>
        public CellStyle StyleNew => Style ?? (Style = new CellStyle(GetType().Name + Index));
    }

    public class Row : RowCol
    {
        internal readonly Dictionary<Column, object> Values = new Dictionary<Column, object>();
        internal readonly Dictionary<Column, CellStyle> Styles = new Dictionary<Column, CellStyle>();
        private int mHeight = -1;
        internal Row(C1FlexGrid grid) : base(grid) { }
        public override int Index => mGrid.RowList.IndexOf(this);
        /// <summary>Height in pixels; -1 uses the collection's DefaultSize.</summary>
        public int Height { get => mHeight; set { mHeight = value; mGrid?.Invalidate(); } }
        internal int HeightDisplay => !Visible ? 0 : mHeight < 0 ? mGrid.Rows.DefaultSize : mHeight;
        public int Top => mGrid.RowList.TakeWhile(r => r != this).Sum(r => r.HeightDisplay);
        public int Bottom => Top + HeightDisplay;
        public object this[int col] { get => mGrid[Index, col]; set => mGrid[Index, col] = value; }
        public object this[string col] { get => mGrid[Index, mGrid.Cols[col].Index]; set => mGrid[Index, mGrid.Cols[col].Index] = value; }
    }

    public class Column : RowCol
    {
        private int mWidth = -1;
        internal Column(C1FlexGrid grid) : base(grid) { }
        public override int Index => mGrid.ColList.IndexOf(this);
        /// <summary>Width in pixels; -1 uses the collection's DefaultSize.</summary>
        public int Width { get => mWidth; set { mWidth = value; mGrid?.Invalidate(); } }
        /// <summary>The width as shown (0 when hidden); setting it sets Width.</summary>
        public int WidthDisplay { get => !Visible ? 0 : mWidth < 0 ? mGrid.Cols.DefaultSize : mWidth; set => Width = value; }
        public int Left => mGrid.ColList.TakeWhile(c => c != this).Sum(c => c.WidthDisplay);
        public int Right => Left + WidthDisplay;
        /// <summary>The column's text in the first fixed row.</summary>
        public string Caption
        {
            get => mGrid.Rows.Fixed > 0 ? Convert.ToString(mGrid[0, Index]) : Name;
            set { if (mGrid.Rows.Fixed > 0) mGrid[0, Index] = value; }
        }
    }

    public abstract class RowColCollection<T> : IEnumerable<T> where T : RowCol
    {
        internal readonly List<T> Items = new List<T>();
        internal readonly C1FlexGrid mGrid;
        private int mFixed = 1;
        internal RowColCollection(C1FlexGrid grid) { mGrid = grid; }
        protected abstract T Create();
        public int Count
        {
            get => Items.Count;
            set
            {
                while (Items.Count < value) Items.Add(Create());
                if (Items.Count > value) Items.RemoveRange(value, Items.Count - value);
                mGrid.Invalidate();
            }
        }
        public int Fixed { get => mFixed; set { mFixed = value; if (Count < value) Count = value; mGrid.Invalidate(); } }
        public int DefaultSize { get; set; }
        public T this[int index] => Items[index];
        public T this[string name] => Items.FirstOrDefault(i => i.Name == name);
        public T Add() { var item = Create(); Items.Add(item); mGrid.Invalidate(); return item; }
        public void Remove(int index) { Items.RemoveAt(index); mGrid.Invalidate(); }
        public void RemoveRange(int index, int count) { Items.RemoveRange(index, count); mGrid.Invalidate(); }
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RowCollection : RowColCollection<Row>
    {
        internal RowCollection(C1FlexGrid grid) : base(grid) { DefaultSize = 17; }
        protected override Row Create() => new Row(mGrid);
    }

    public class ColumnCollection : RowColCollection<Column>
    {
        internal ColumnCollection(C1FlexGrid grid) : base(grid) { DefaultSize = 75; }
        protected override Column Create() => new Column(mGrid);
    }

    /// <summary>
    /// The grid: cells are drawn row by row, the fixed rows/columns as headers. A double click or
    /// typing on an editable cell opens a text box (or a drop-down list when the column has a
    /// ComboList "a|b|c"); the value is stored on Enter/leaving and AfterEdit is raised.
    /// </summary>
    public class C1FlexGrid : Control, ISupportInitialize
    {
        private readonly RowCollection mRows;
        private readonly ColumnCollection mCols;
        private Control mEditor;
        private int mEditRow, mEditCol;
        private bool mExtendLastCol;

        public C1FlexGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            mRows = new RowCollection(this);
            mCols = new ColumnCollection(this);
            mRows.Count = 50;
            mCols.Count = 10;
        }

        internal List<C1.Win.C1FlexGrid.Row> RowList => mRows.Items;
        internal List<Column> ColList => mCols.Items;
        public RowCollection Rows => mRows;
        public ColumnCollection Cols => mCols;
        public CellStyleCollection Styles { get; } = new CellStyleCollection();

        public bool AllowEditing { get; set; } = true;
        public AllowSortingEnum AllowSorting { get; set; } = AllowSortingEnum.SingleColumn;
        public AllowDraggingEnum AllowDragging { get; set; } = AllowDraggingEnum.Columns;
        public HighLightEnum HighLight { get; set; } = HighLightEnum.Always;
        public bool AutoClipboard { get; set; }
        public bool ExtendLastCol { get => mExtendLastCol; set { mExtendLastCol = value; Invalidate(); } }
        public ScrollBars ScrollBars { get; set; } = ScrollBars.Both;

        /// <summary>The current cell.</summary>
        public int Row { get; set; } = 1;
        public int Col { get; set; } = 1;

        public event RowColEventHandler AfterEdit;
        public event RowColEventHandler CellChanged;

        public object this[int row, int col]
        {
            get => RowList[row].Values.TryGetValue(ColList[col], out var v) ? v : null;
            set
            {
                RowList[row].Values[ColList[col]] = value;
                CellChanged?.Invoke(this, new RowColEventArgs(row, col));
                Invalidate();
            }
        }

        public object this[int row, string col]
        {
            get => this[row, Cols[col].Index];
            set => this[row, Cols[col].Index] = value;
        }

        public void SetCellStyle(int row, int col, CellStyle style) { RowList[row].Styles[ColList[col]] = style; Invalidate(); }
        public CellStyle GetCellStyle(int row, int col) => RowList[row].Styles.TryGetValue(ColList[col], out var s) ? s : null;
        public CellStyle GetCellStyleDisplay(int row, int col) => GetCellStyle(row, col) ?? RowList[row].Style ?? ColList[col].Style;

        /// <summary>Sorts the scrollable rows by the text of the given column.</summary>
        public void Sort(SortFlags flags, int col)
        {
            var fixedRows = RowList.Take(Rows.Fixed).ToList();
            var column = ColList[col];
            var data = RowList.Skip(Rows.Fixed).OrderBy(r => r.Values.TryGetValue(column, out var v) ? v : null, CellComparer.Instance).ToList();
            RowList.Clear();
            RowList.AddRange(fixedRows);
            RowList.AddRange(data);
            Invalidate();
        }

        private class CellComparer : IComparer<object>
        {
            public static readonly CellComparer Instance = new CellComparer();
            public int Compare(object a, object b)
            {
                if (a is IComparable ca && b != null && a.GetType() == b.GetType()) return ca.CompareTo(b);
                return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
            }
        }

        /// <summary>Widens the columns in the range to fit their text.</summary>
        public void AutoSizeCols(int col1, int col2, int extraSpace)
        {
            using (var g = CreateGraphics())
            {
                for (int c = col1; c <= col2 && c < ColList.Count; c++)
                {
                    int w = 0;
                    for (int r = 0; r < RowList.Count; r++)
                        w = Math.Max(w, (int)Math.Ceiling(g.MeasureString(Convert.ToString(this[r, c]), Font).Width));
                    ColList[c].Width = w + 6 + extraSpace;
                }
            }
        }

        public void AutoSizeCols() => AutoSizeCols(0, ColList.Count - 1, 0);

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { Invalidate(); }

        internal int ColWidthDisplay(int c)
        {
            int w = ColList[c].WidthDisplay;
            if (ExtendLastCol && c == LastVisibleCol())
                w = Math.Max(w, ClientSize.Width - ColList[c].Left);
            return w;
        }

        private int LastVisibleCol()
        {
            for (int c = ColList.Count - 1; c >= 0; c--) if (ColList[c].Visible) return c;
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            using (var gridPen = new Pen(SystemColors.ControlDark))
            {
                int y = 0;
                for (int r = 0; r < RowList.Count && y < ClientSize.Height; r++)
                {
                    int h = RowList[r].HeightDisplay;
                    if (h <= 0) continue;
                    int x = 0;
                    for (int c = 0; c < ColList.Count && x < ClientSize.Width; c++)
                    {
                        int w = ColWidthDisplay(c);
                        if (w <= 0) continue;
                        var rect = new Rectangle(x, y, w, h);
                        bool isFixed = r < Rows.Fixed || c < Cols.Fixed;
                        var style = GetCellStyleDisplay(r, c);
                        var back = style != null && !style.BackColor.IsEmpty ? style.BackColor : isFixed ? SystemColors.Control : BackColor;
                        var fore = style != null && !style.ForeColor.IsEmpty ? style.ForeColor : ForeColor;
                        if (!isFixed && HighLight == HighLightEnum.Always && r == Row && c == Col) { back = SystemColors.Highlight; fore = SystemColors.HighlightText; }
                        using (var b = new SolidBrush(back)) g.FillRectangle(b, rect);
                        g.DrawRectangle(gridPen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                        var value = this[r, c];
                        string text = value is bool bv ? (bv ? "\u2611" : "\u2610") : Convert.ToString(value);
                        var flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | (value is bool ? TextFormatFlags.HorizontalCenter : 0);
                        TextRenderer.DrawText(g, text, Font, Rectangle.Inflate(rect, -2, 0), fore, flags);
                        x += w;
                    }
                    y += h;
                }
            }
        }

        /// <summary>The cell under a client point, or false.</summary>
        private bool HitTest(Point p, out int row, out int col)
        {
            row = col = -1;
            int y = 0;
            for (int r = 0; r < RowList.Count; r++) { int h = RowList[r].HeightDisplay; if (p.Y >= y && p.Y < y + h) { row = r; break; } y += h; }
            int x = 0;
            for (int c = 0; c < ColList.Count; c++) { int w = ColWidthDisplay(c); if (p.X >= x && p.X < x + w) { col = c; break; } x += w; }
            return row >= 0 && col >= 0;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (HitTest(e.Location, out int r, out int c) && r >= Rows.Fixed && c >= Cols.Fixed)
            {
                Row = r; Col = c; Invalidate();
                if (this[r, c] is bool b && CanEdit(r, c)) CommitEdit(r, c, !b);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            StartEditing(Row, Col);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!char.IsControl(e.KeyChar)) StartEditing(Row, Col);
        }

        private bool CanEdit(int r, int c) =>
            AllowEditing && r >= Rows.Fixed && c >= Cols.Fixed && r < RowList.Count && c < ColList.Count
            && RowList[r].AllowEditing && ColList[c].AllowEditing;

        /// <summary>Opens the in-place editor on an editable cell.</summary>
        private bool StartEditing(int row, int col)
        {
            if (!CanEdit(row, col) || this[row, col] is bool) return false;
            FinishEditing();
            mEditRow = row; mEditCol = col;
            var style = GetCellStyleDisplay(row, col);
            string list = style?.ComboList ?? RowList[row].ComboList ?? ColList[col].ComboList;
            if (!string.IsNullOrEmpty(list))
            {
                var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                combo.Items.AddRange(list.Split('|').Where(s => s.Length > 0).Cast<object>().ToArray());
                combo.SelectedItem = Convert.ToString(this[row, col]);
                combo.SelectionChangeCommitted += (s, a) => FinishEditing();
                mEditor = combo;
            }
            else
            {
                var box = new TextBox { Text = Convert.ToString(this[row, col]), BorderStyle = BorderStyle.None };
                box.KeyDown += (s, a) =>
                {
                    if (a.KeyCode == Keys.Enter) { FinishEditing(); a.Handled = true; }
                    else if (a.KeyCode == Keys.Escape) { CancelEditing(); a.Handled = true; }
                };
                mEditor = box;
            }
            mEditor.Bounds = new Rectangle(ColList[col].Left, RowList[row].Top, ColWidthDisplay(col), RowList[row].HeightDisplay);
            mEditor.Leave += (s, a) => FinishEditing();
            Controls.Add(mEditor);
            mEditor.Focus();
            return true;
        }

        private void FinishEditing()
        {
            if (mEditor == null) return;
            var editor = mEditor;
            mEditor = null;
            object text = editor is ComboBox cb ? cb.SelectedItem ?? this[mEditRow, mEditCol] : editor.Text;
            Controls.Remove(editor);
            editor.Dispose();
            CommitEdit(mEditRow, mEditCol, text);
        }

        private void CancelEditing()
        {
            if (mEditor == null) return;
            var editor = mEditor;
            mEditor = null;
            Controls.Remove(editor);
            editor.Dispose();
        }

        /// <summary>Stores an edited value, converted to the column's DataType, and raises AfterEdit.</summary>
        private void CommitEdit(int row, int col, object value)
        {
            var type = ColList[col].DataType;
            if (type != null && value != null && type != typeof(object))
            {
                try { value = Convert.ChangeType(value, type); } catch (Exception) { return; }
            }
            this[row, col] = value;
            AfterEdit?.Invoke(this, new RowColEventArgs(row, col));
        }
    }
}
