using System.Windows.Forms;


namespace LegendWnd
{
	class CRulerGrid : CLegendGrid
	{
		private void Alloc()
		{
		}

		internal CRulerGrid(IFireEvent pFireEvent, UserControl pLegendWnd, 
									C1.Win.C1FlexGrid.Classic.C1FlexGridClassic pVsFlex, 
									Label label)
			:
			base(pFireEvent, pLegendWnd, pVsFlex, label)
		{
		}

		/// <summary>
		/// Recounts rows for the current orientation; 0 means no ruler legend and nothing is drawn.
		/// </summary>
		public override bool SetWindowSize()
		{
			m_Rows = 0;

			if (m_Orient == 0)
				return false;

			if (m_Orient == 2)
			// Vertical Orientation
			{
				m_SplitRow = 0;
				CalcYScLegendSize();
			}
			else
			// Horizonal Orientation
			{
				CalcXScLegendSize();
				// Time-axis rows come first, so their count is the row where curve rows start.
				m_SplitRow = m_Rows;
				if (m_Orient == 3)
					CalcYScLegendSize();
				else
					CalcCurveLegendSize();
			}

			return base.SetWindowSize();
		}

		public override void Update()
		{
			C1.Win.C1FlexGrid.Classic.RedrawSettings oldRedraw = m_VsFlex.Redraw;
			// Drawing is suspended while filling; the early return below restores it.
			m_VsFlex.Redraw = C1.Win.C1FlexGrid.Classic.RedrawSettings.flexRDNone;

			// Determine Grid Rows Count
			if (!SetWindowSize())
			{
				m_VsFlex.Redraw = oldRedraw;
				return;
			}

			// Symbols and states of the previous layout belong to different rows, so they are
			// cleared on orientation change.
			if (m_OldOrient != m_Orient)
			{
				// remove old seleceted symbols
				ClearSymbols();
				ClearStates();
				m_OldOrient = m_Orient;
			}

			// Fill the Grid
			int row = 0;

			if (m_Orient == 2)
			// Vertical Orientation
			{
				PaintYScLegend(ref row);
			}
			else if (m_Orient == 1)
			// Horizonal Orientation
			{
				PaintXScLegend(ref row);
				PaintCurveLegend(ref row);
			}
			else if (m_Orient == 3)
			// Mix-Grid: Left X-Scale and Right X-Scale (top horz) and Y-Scales (center)
			{
				PaintXScLegend(ref row);
				PaintYScLegend(ref row);
			}

			// Auto Fit
			m_VsFlex.AutoSizeCols(2, m_VsFlex.Cols - 2, 0);

			m_VsFlex.Redraw = oldRedraw;
		}
	}
}
