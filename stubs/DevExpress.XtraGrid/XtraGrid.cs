// Stands in for the DevExpress grid (DevExpress.XtraGrid with .Views.Base, .Views.Grid, .Columns):
// a GridControl hosting a WinForms DataGridView bound to the DataSource; the GridView holds the
// columns and options, edits cells and raises CellValueChanging before a check cell is committed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class ControlNavigator
    {
        public string Name { get; set; }
    }

    public class ViewCollection : List<BaseView>
    {
        public new void AddRange(IEnumerable<BaseView> views) => base.AddRange(views);
    }

    public class GridControl : Control, ISupportInitialize
    {
        internal readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            AutoGenerateColumns = false, SelectionMode = DataGridViewSelectionMode.CellSelect
        };
        private object mDataSource;
        private BaseView mMainView;

        public GridControl() { Controls.Add(Grid); }

        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public ViewCollection ViewCollection { get; } = new ViewCollection();
        public BaseView MainView { get => mMainView; set { mMainView = value; if (value != null) value.GridControl = this; } }

        public object DataSource
        {
            get => mDataSource;
            set { mDataSource = value; (mMainView as GridView)?.Bind(); }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        internal Action Changed = () => { };
        private bool mAllowEdit = true, mAllowSize = true, mShowCaption = true;
        private DefaultBoolean mAllowSort = DefaultBoolean.Default;
        public bool AllowEdit { get => mAllowEdit; set { mAllowEdit = value; Changed(); } }
        public bool AllowSize { get => mAllowSize; set { mAllowSize = value; Changed(); } }
        public bool AllowMove { get; set; } = true;
        public DefaultBoolean AllowSort { get => mAllowSort; set { mAllowSort = value; Changed(); } }
        public bool ShowCaption { get => mShowCaption; set { mShowCaption = value; Changed(); } }
    }

    public class GridColumn
    {
        internal DataGridViewColumn Shown;
        private int mImageIndex = -1;
        public GridColumn() { OptionsColumn.Changed = Apply; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int ColumnHandle { get; internal set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public int ImageIndex { get => mImageIndex; set { mImageIndex = value; Shown?.DataGridView?.InvalidateColumn(Shown.Index); } }

        /// <summary>Copies the options onto the shown DataGridView column.</summary>
        internal void Apply()
        {
            if (Shown == null) return;
            Shown.ReadOnly = !OptionsColumn.AllowEdit;
            Shown.Resizable = OptionsColumn.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False;
            Shown.SortMode = OptionsColumn.AllowSort == DefaultBoolean.False ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
            Shown.HeaderText = OptionsColumn.ShowCaption ? Caption : "";
        }
    }

    public class GridColumnCollection : List<GridColumn> { }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public abstract class BaseView : Component, ISupportInitialize
    {
        public virtual GridControl GridControl { get; set; }
        public string Name { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedRow { get; set; } = true;
    }

    public class GridOptionsView
    {
        internal Action Changed = () => { };
        private bool mColumnAutoWidth = true;
        public bool ShowGroupPanel { get; set; } = true;
        public bool ColumnAutoWidth { get => mColumnAutoWidth; set { mColumnAutoWidth = value; Changed(); } }
    }

    public class GridView : BaseView
    {
        private GridControl mGrid;

        public GridView() { OptionsView.Changed = ApplyOptions; }

        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
        /// <summary>Column header images: an ImageList.</summary>
        public object Images { get; set; }
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        /// <summary>Raised with the pending value before an edited cell is stored.</summary>
        public event CellValueChangedEventHandler CellValueChanging;

        public override GridControl GridControl
        {
            get => mGrid;
            set
            {
                if (mGrid == value) return;
                mGrid = value;
                if (value == null) return;
                var g = value.Grid;
                g.CurrentCellDirtyStateChanged += OnDirty;
                g.CellParsing += (s, e) => RaiseChanging(e.RowIndex, e.ColumnIndex, e.Value);
                g.CellPainting += OnCellPainting;
                ApplyOptions();
            }
        }

        private DataTable Table => mGrid?.DataSource as DataTable;
        public int RowCount => mGrid?.Grid.Rows.Count ?? 0;

        /// <summary>Makes one column per table column, in table order.</summary>
        public void PopulateColumns(DataTable table)
        {
            Columns.Clear();
            foreach (DataColumn c in table.Columns)
                Columns.Add(new GridColumn { FieldName = c.ColumnName, Caption = c.ColumnName, ColumnHandle = Columns.Count });
            Bind();
        }

        internal void Bind()
        {
            if (mGrid == null) return;
            var g = mGrid.Grid;
            g.Columns.Clear();
            foreach (var col in Columns)
            {
                var type = Table?.Columns[col.FieldName]?.DataType;
                DataGridViewColumn shown = type == typeof(bool) ? new DataGridViewCheckBoxColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                shown.DataPropertyName = col.FieldName;
                shown.Name = col.FieldName;
                col.Shown = shown;
                g.Columns.Add(shown);
                col.Apply();
            }
            g.DataSource = mGrid.DataSource;
            ApplyOptions();
        }

        private void ApplyOptions()
        {
            if (mGrid != null)
                mGrid.Grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (column == null || mGrid == null || rowHandle < 0 || rowHandle >= RowCount) return;
            mGrid.Grid.Rows[rowHandle].Cells[column.ColumnHandle].Value = value;
        }

        private void OnDirty(object sender, EventArgs e)
        {
            var g = mGrid.Grid;
            if (g.CurrentCell is DataGridViewCheckBoxCell cell && g.IsCurrentCellDirty)
            {
                RaiseChanging(cell.RowIndex, cell.ColumnIndex, cell.EditedFormattedValue);
                g.CommitEdit(DataGridViewDataErrorContexts.Commit);
                g.EndEdit();
            }
        }

        private void RaiseChanging(int row, int col, object value)
        {
            if (row >= 0 && col >= 0 && col < Columns.Count)
                CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(row, Columns[col], value));
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0 || e.ColumnIndex >= Columns.Count) return;
            int index = Columns[e.ColumnIndex].ImageIndex;
            var image = Images is ImageList list && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
            if (image == null) return;
            e.Paint(e.CellBounds, DataGridViewPaintParts.All);
            e.Graphics.DrawImage(image, e.CellBounds.X + (e.CellBounds.Width - image.Width) / 2, e.CellBounds.Y + (e.CellBounds.Height - image.Height) / 2);
            e.Handled = true;
        }
    }
}
