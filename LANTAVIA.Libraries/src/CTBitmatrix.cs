/*
 * Keeps a set of (row, column) bits as one CBitmask of rows per column plus the column mask
 * m_Cols, where a column's bit stays set while that column holds any row. Set, Reset and ResetCol
 * update both masks together, and the counting and first-index queries read them. The column count
 * is fixed at construction and bounds every column argument.
 */
using System;

namespace LANTAVIA.Libraries
{
    /// <summary>
    /// 
    /// two dimensional bit matrix
    /// 
    /// </summary>
    /// <typeparam name="TR"></typeparam>
    /// <typeparam name="TC"></typeparam>
    public class CTBitmatrix<TR, TC>
    {
        public CTBitmatrix()
        {
            // Field initializers run before this body, so m_Cols already exists and its Length
            // sets the column count.
            m_ColCount = m_Cols.Length;
            m_pColRows = new CBitmask[m_ColCount];
            InitColRows( m_ColCount );
        }

        /// <summary>
        /// 
        /// more efficiently is minimum colCount and total columns
        /// 
        /// </summary>
        /// <param name="colCount"></param>
        public CTBitmatrix(short colCount)
        {
            // Columns are capped at the column mask's length: a colCount above m_Cols.Length is
            // cut down to it, and a smaller one allocates fewer row masks.
            m_ColCount  = Math.Min( colCount, m_Cols.Length );
            m_pColRows  = new CBitmask[ m_ColCount ];
            InitColRows( m_ColCount );
        }
        public CTBitmatrix(CTBitmatrix<TR, TC> matrix)
        {
        }
        /// <summary>
        /// After this, any member that indexes m_pColRows throws.
        /// </summary>
        public void Dispose()
        {
            m_pColRows = null;
        }
        public void Clear()
        {
            for (int i = 0; i < m_ColCount; i++)
            {
                m_pColRows[i].Clear();
            }
            m_Cols.Clear();
        }
        public void Set( short row, short col )
        {
            if ( false == CheckCol( col ) )
            {
                return;
            }
            // The column bit is set alongside the row bit so that IsSet and the column queries see
            // the column.
            m_Cols.Set( col );
            m_pColRows[col].Set( row );
        }

        public void Set( short row, short col, bool val )
        {
            if (val)
            {
                Set( row, col );
			    return;
            }
            Reset( row, col );
        }

        public void Reset( short row, short col )
        {
            // Returns when the column is out of range or already has no rows.
            if ( !CheckCol( col ) | !m_Cols.IsSet( col ) )
            {
                return;
            }

            m_pColRows[ col ].Reset( row );
            // The column bit is cleared once its last row is reset.
            if ( m_pColRows[ col ].GetCountOf( 1 ) == 0 )
            {
                m_Cols.Reset( col );
            }

        }

        public bool IsSet( short row, short col )
        {
            // col must be below the column count: & evaluates both sides, so the row mask is
            // indexed even when the column bit is clear.
            return ( m_Cols.IsSet( col ) & m_pColRows[ col ].IsSet( row ) );
        }

        public void ResetCol( short col )
        {
            if ( false == CheckCol( col ) )
            {
                return;
            }
            m_pColRows[ col ].Clear();
            m_Cols.Reset( col );
        }

        /// <summary>
        /// Goes through Reset for each column, so columns emptied here also lose their column bit.
        /// </summary>
        public void ResetRow( short row )
        {
            for( short i = 0; i < m_ColCount; i++ )
            {
                Reset( row, i );
            }
        }

        public int GetColCount()
        {
            return m_Cols.GetCountOf( 1 );
        }

        public int GetColCount( short row )
        {
            int count = 0;
            for ( short i = 0; i < m_ColCount; i++ )
            {
                if ( IsSet( row, i ) ) count++;
            }
            return count;
        }

        /// <summary>
        /// Largest row count of any single column, not a count of distinct rows: column 0 with rows
        /// {1, 3} and column 1 with row {3} give 2.
        /// </summary>
        public int GetRowCount()
        {
            int count = 0;
            for ( short i = 0; i < m_ColCount; i++ )
            {
                count = Math.Max( GetRowCount( i ), count );
            }
            return count;
        }

        public int GetRowCount( short col )
        {
            if ( false == CheckCol( col ) )
            {
                return 0;
            }
            return m_pColRows[ col ].GetCountOf( 1 );
        }

        public int GetFirstCol()
        {
            for ( int i = 0; i < m_ColCount; i++ )
            {
                if ( m_Cols.IsSet( i ) )
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Smallest first row across columns, e.g. a first row of 5 in column 0 and 2 in column 2
        /// gives 2; -1 when nothing is set.
        /// </summary>
        public int GetFirstRow()
        {
            int row = -1;
            for ( int col = 0; col < m_ColCount; col++ )
            {
                int rowcol = GetFirstRow( col );
                if ( rowcol != -1 )
                {
                    row = row == -1 ? rowcol : Math.Min( rowcol,row );
                }
            }

            return row;
        }
        
        protected CBitmask m_Cols = new CBitmask();
        protected CBitmask[] m_pColRows;

        private bool CheckCol(int col)
        {
            return col < m_ColCount;
        }
        private int GetFirstRow(int col)
        {
            if ( !CheckCol( col ) )
            {
                return -1;
            }

            // Scans the row mask from index 0 up to its Length.
            for ( int i = m_pColRows[ col ].Length, j = 0; j < i; j++ )
            {
                if ( m_pColRows[ col ].IsSet( j ) )
                {
                    return j;
                }
            }

            return -1;
        }

        private void InitColRows( int colCount )
        {
            for ( int col = 0; col < colCount; col++ )
            {
                m_pColRows[ col ] = new CBitmask();
            }
        }
        private int m_ColCount;
    }
}
