/*
 * Fills a C1FlexGridClassic with one legend row per visible X scale, valid Y scale or enabled
 * curve of a trend. The Calc*LegendSize methods add each section's row count to m_Rows.
 * SetWindowSize then sizes the grid to that count, or clears it and shows the label. The Paint*
 * methods write text, a formatted value, a state and a symbol bitmap into consecutive rows,
 * advancing a shared row counter passed by ref. Init sets the column layout and value buffers,
 * reads the ruler orientation and position, and then calls Update.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using C1.Win.C1FlexGrid.Classic;
using TrendViewer3.Net20;


namespace LegendWnd
{
	class CLegendGrid : CLegendBridge
	{
		/// <summary>
		/// Member order gives the grid column indices. Init sets column 1 (colSymbolID) to zero
		/// width, so stored symbol IDs stay hidden, and sets colSymbol and colState to 20 pixels.
		/// </summary>
		protected enum ColTypeEnum
		{
			colSymbol,
			colSymbolID,
			colText,
			colValue,
			colState,
			colNote
		};

		private Label rulerLabel;
		protected CCurveSymbol m_CurveSymbol;
		protected UserControl m_LegendWnd;
		/// <summary>
		/// Row total built up by the Calc* methods and compared with the grid's row count in
		/// SetWindowSize; Detach resets it to zero.
		/// </summary>
		protected int m_Rows;
		public C1FlexGridClassic m_VsFlex;

		internal CLegendGrid(IFireEvent pFireEvent, UserControl pLegendWnd, C1FlexGridClassic pVsFlex, Label label)
			:
			base(pFireEvent)
		{
			m_LegendWnd = pLegendWnd;
			m_VsFlex    = pVsFlex;
			rulerLabel  = label;
		} 


		/// <summary>
		/// Like the other cell setters below, a write to a row at or beyond the current row count
		/// is dropped, so nothing shows until SetWindowSize has set Rows.
		/// </summary>
		private void Text(int row, string  text)
		{
			if (row >= m_VsFlex.Rows) return;
			m_VsFlex   [ row, (int)ColTypeEnum.colText]  = text;
		}

		private void Value(int row, string  value)
		{
			if (row >= m_VsFlex.Rows) return;
			m_VsFlex   [ row, (int)ColTypeEnum.colValue] = value;
		}

		private void Note(int row, string  note)
		{
			if (row >= m_VsFlex.Rows) return;
			m_VsFlex[ row, (int)ColTypeEnum.colNote] = note;
		}

		/// <summary>
		/// CellPicture acts on the current cell, so Row and Col are moved there before the picture
		/// is assigned.
		/// </summary>
		private void Symbol(int row, Image pPic, string text)
		{
			if (row >= m_VsFlex.Rows) return;
			m_VsFlex.Row = row;  
			m_VsFlex.Col = (int)ColTypeEnum.colSymbol;
			m_VsFlex.CellPicture = pPic;
			m_VsFlex[row, (int)ColTypeEnum.colSymbol] = text;
		}

		/// <summary>
		/// Stores the symbol's numeric ID in the hidden column so that CheckSymbolID can later
		/// avoid rebuilding the bitmap.
		/// </summary>
		private void SymbolID(int row, int value)
		{
			if (row >= m_VsFlex.Rows) return;
			m_VsFlex.Row = row;
			m_VsFlex.Col = (int)ColTypeEnum.colSymbolID;
			m_VsFlex.SetData(row, (int)ColTypeEnum.colSymbolID, value, false);
		}

		/// <summary>
		/// An empty ID cell returns false, so a row's first paint always draws its symbol. If the
		/// stored ID is 5 and value is 5, the result is true and the bitmap is kept.
		/// </summary>
		private bool CheckSymbolID(int row, int value)
		{
			if (row >= m_VsFlex.Rows) return false;
			if (m_VsFlex.get_TextMatrix(row, (int)ColTypeEnum.colSymbolID) == "") return false;
			return value == (int)m_VsFlex.get_ValueMatrix(row, (int)ColTypeEnum.colSymbolID);
		}

		private void State(int row, string  text)
		{
			if (row >= m_VsFlex.Rows) return;
			m_VsFlex[ row, (int)ColTypeEnum.colState] = text;
		}

		protected void CalcXScLegendSize()
		{
			// There are two X scales, at indices 0 and 1.
			for (int i = 0; i < 2; i++)
			{
				CTVXScale tmpXSc = m_pTrend.GetXScale(i);
				if (tmpXSc.Visible && tmpXSc.Enabled) m_Rows += 1;
			}

		}

		protected void CalcYScLegendSize()
		{
			int licLevel = GetLicLevel();
			int count = 0;

			// count grows for every index, valid or not. Below licence level 3, only valid scales
			// at indices 0 and 1 get rows. For example, if scale 0 is invalid and scales 1 and 2
			// are valid, one row is added.
			for (int i = 0; i < m_pTrend.YScales; i++)
			{
				count += 1;

				if (YScaleIsValid(i))
				{
					if (licLevel < 3 && count > 2)
						break;

					m_Rows += 1;
				}
			}

		}

		protected void CalcCurveLegendSize()
		{
			int licLevel = GetLicLevel();
			int count = 0;

			for (short i = 0; i < m_pTrend.Curves; i++)
			{
				count += 1;
				CTVCurve tempCurve = m_pTrend.GetCurve(i);

				if (tempCurve.Enabled)
				{
					// Below licence level 3, only curve index 0 can add a row, and only if it is
					// enabled.
					if (licLevel < 3 && count > 1)
						break;

					m_Rows += 1;
				}
			}

		}

		protected void PaintXScLegend(ref int row)
		{
			int licLevel = GetLicLevel();
			CTVXScale tmpXSc = null;

			for (short i = 0; i < 2; i++)
			{
				tmpXSc = m_pTrend.GetXScale(i);
				if (tmpXSc.Visible && tmpXSc.Enabled)
				{
					// Only the current cell's fore colour is compared. When it already matches,
					// the row's cells keep whatever colours they had.
					if (m_VsFlex.CellForeColor != tmpXSc.ForeColor)
					{
						for (short col = 0; col < m_VsFlex.Cols; col++)
						{
							m_VsFlex.Row = row;
							m_VsFlex.Col = col;
							m_VsFlex.CellForeColor = tmpXSc.ForeColor;
						}
					}

					string text = tmpXSc.Text;
					if (licLevel < 3)
						text = "Demo (" + text + ")";

					Text(row, text);

					string value = FormatXScValue(i);

					// The handler may replace the formatted text through the ref argument before
					// it is written.
					m_pFireEvent.FireXScFormatText(i, GetLegXValue(i), ref value);

					Value(row, value);
					row += 1;
				}
			}

		}

		protected void PaintYScLegend(ref int row)
		{
			int count = 0;
			int maxYSc = m_pTrend.YScales;
			int licLevel = GetLicLevel();
			CTVYScale tmpYSc = null;

			for (short i = 0; i < maxYSc; i++)
			{
				count += 1;
				tmpYSc = m_pTrend.GetYScale(i);

				if (YScaleIsValid(i))
				{
					if (licLevel < 3 && count > 2)
						break;

					if (m_VsFlex.CellForeColor != tmpYSc.ForeColor)
					{
						for (int col = 0; col < m_VsFlex.Cols; col++)
						{
							m_VsFlex.Row = row;
							m_VsFlex.Col = col;
							m_VsFlex.CellForeColor = tmpYSc.ForeColor;
						}
					}

					string text = tmpYSc.Text;
					if (licLevel < 3)
						text = DEMOTEXT + text;

					Text(row, text);

					string value = FormatYScValue(i);

					m_pFireEvent.FireYScFormatText(i, GetLegYValue(i), ref value);

					// Writes to the current row, then advances it.
					Value(row++, value);
				}
			}

		}

		protected void PaintCurveLegend(ref int row)
		{
			int count = 0;
			int licLevel = GetLicLevel();

			for (short i = 0; i < m_pTrend.Curves; i++)
			{
				count += 1;
				CTVCurve c = m_pTrend.GetCurve(i);

				if (c.Enabled)
				{
					if (licLevel < 3 && count > 1)
						break;

					CTVLineStyle ls = c.LineStyle;
					m_VsFlex.Row = row;
					m_VsFlex.Col = (int)ColTypeEnum.colSymbol;

					if (m_VsFlex.CellForeColor != ls.Color)
					{
						for (short col = 0; col < m_VsFlex.Cols; col++)
						{
							m_VsFlex.Row = row;
							m_VsFlex.Col = col;
							m_VsFlex.CellForeColor = ls.Color;
						}
					}

					string text = c.Text;
					if (licLevel < 3)
						text = DEMOTEXT + text;

					Text(row, text);

					string value = FormatCurveValue(i);

					m_pFireEvent.FireCurveFormatText(i, GetLegYValue(i), ref value);

					Value(row, value);
					State(row, FormatStateValue(i));

					CTVSymbol sy = c.Symbol;

					// The bitmap is rebuilt only when the stored ID differs from the symbol's
					// value.
					if (!CheckSymbolID(row, (int)sy.Value))
					{
						System.Drawing.Bitmap bitmap = sy.GetAsBitmap(c.LineStyle);
						Symbol(row, bitmap, "   ");
						SymbolID(row, (int)sy.Value);
					}
					row++;
				}
			}
		}

		protected void ClearSymbols()
		{
			int rw = 0;
			int rows = m_VsFlex.Rows;

			for (int i = 0; i < rows; i++)
			{
				// Sets every row's ID to -2 and removes its picture, so a later paint with any
				// other symbol value draws the bitmap again.
				SymbolID(rw, -2);
				Symbol(rw, null, "");
				rw += 1;
			}
		}

		protected void ClearStates()
		{
			int rw = 0;
			int rows = m_VsFlex.Rows;

			for (int i = 0; i < rows; i++)
			{
				State(rw++, "");
			}
		}

		protected void ClearGrid()
		{
			// Clears content, turns off highlighting, removes rows, and leaves the grid with zero
			// rows and direct redraw.
			m_VsFlex.Clear(C1.Win.C1FlexGrid.ClearFlags.Content, 0, 0);
			m_VsFlex.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;

			for (int i = 0; i < m_VsFlex.Rows; i++)
			{
				m_VsFlex.RemoveItem(i);
			}

			m_VsFlex.Rows = 0;
			m_VsFlex.Redraw = RedrawSettings.flexRDDirect;
		}

		protected void SetWindowRect()
		{
		}

		protected void Init()
		{
			// Width
			m_VsFlex.set_ColWidth(1, 0);
			m_VsFlex.set_ColWidth(0, 20);
			m_VsFlex.set_ColWidth(4, 20);
			m_VsFlex.ExtendLastCol = true;

			// Height
			m_VsFlex.set_RowHeight(0, 0);
			m_VsFlex.FixedRows = 1;

			// user resize
			m_VsFlex.AllowUserResizing = AllowUserResizeSettings.flexResizeBoth;

			// Curves and Y scales share the Y-value and state buffers, so they are sized for the
			// larger count. For example, 3 curves and 5 Y scales gives 5.
			int valBufCnt = Math.Max(m_pTrend.Curves, m_pTrend.YScales);

			m_pXValues = new double[2];
			m_pYValues = new double[valBufCnt];
			m_pSValues = new int[valBufCnt];

			for (int i = 0; i < valBufCnt; i++)
			{
				m_pSValues[i] = 0;
			}

			m_YSValueCount = valBufCnt;

			SetFont();
			SetBackColor();

			// With no ruler, the orientation and values are left as they are and Update is not
			// called.
			if (m_pRuler == null)
			{
				return;
			}

			m_Orient = (int)m_pRuler.ViewType;

			int pos1 = 0;
			int pos2 = 0;
			m_pRuler.GetPosition(ref pos1, ref pos2);

			// When both positions are negative, the ruler is treated as automatic. SetWindowSize
			// then clears the grid and shows the label instead of rows.
			m_bRulerOff = (pos1 < 0 && pos2 < 0); // automatic ruler

			GetLegendValues(pos1, pos2);
			ValidateValueBuffer();

			// Update is virtual, so a derived class such as CRulerGrid fills the grid here.
			Update();

		}

		public void SetDispatch(TrendViewer3.Net20.TrendViewer newValue)
		{
			base.SetDispatch(newValue);

			if (newValue != null)
			{
				Init();
			}
		}

		public TrendViewer3.Net20.TrendViewer GetDispatch()
		{
			return base.GetDispatch();
		}

		public void Detach()
		{
			m_Rows = 0;
		}

		public override void Show()
		{
		}

		public override void Hide()
		{
		}

		public override bool SetWindowSize()
		{
			int rows = 0;
			CTVXScale tmpXSc = null;

			for (short i = 0; i < 2; i++)
			{
				tmpXSc = m_pTrend.GetXScale(i);
				if (tmpXSc.Visible && tmpXSc.Enabled)
					rows += 1;
			}

			// Orientations 1 and 3 freeze the visible X-scale rows as fixed rows; any other
			// orientation has none.
			m_VsFlex.FixedRows = (m_Orient == 1 || m_Orient == 3) ? rows : 0;

			// The grid is rebuilt when the ruler is off or the row count has changed. The label
			// stays visible unless rows follow.
			if (m_bRulerOff || m_VsFlex.Rows != m_Rows)
			{
				ClearGrid();
				rulerLabel.Visible = true;
			}

			// A false return tells the caller to skip painting.
			if (m_Rows == 0 || m_bRulerOff)
				return false;

			rulerLabel.Visible = false;

			m_VsFlex.Rows = m_Rows;

			// Selects rows 1 through m_Rows-1 across all columns before alignment is set. For
			// example, m_Rows = 4 selects rows 1 to 3.
			if (m_Rows > 1)
				m_VsFlex.Select(1, 0, m_Rows - 1, (m_VsFlex.Cols - 1));

			m_VsFlex.CellAlignment = AlignmentSettings.flexAlignLeftCenter;

			// A nonzero split row replaces that selection with the split row alone.
			if (m_SplitRow != 0)
				m_VsFlex.Select(m_SplitRow, 0, m_SplitRow, (m_VsFlex.Cols - 1));

			return true;
		}

		public override void SetFont()
		{
			if (m_pTrend != null)
			{
				// Only the family and size are copied, so the trend font's style is not carried
				// over.
				Font font = new Font(m_pTrend.Font.FontFamily, m_pTrend.Font.Size);
				m_VsFlex.Font = font; 
			}
		}

		public override void SetBackColor()
		{
		}

		public override void Update()
		{
		}
	}
}
