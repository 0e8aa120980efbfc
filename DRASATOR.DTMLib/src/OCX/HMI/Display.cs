/*
 * Renders a character-grid display onto a WinForms panel, taking content from the State object and
 * fonts, brushes and grid size from DisplayConfiguration. The constructor captures the panel size.
 * Init must run before Paint because it sets the state, the configuration and every measured
 * dimension. Paint draws the frame and footer and then, unless the mode is None, draws the header
 * path line, the selected name line and a mode-specific body. That body is a scrolling list for
 * Choice or Enum, or a value area for String and Value. Rows 0 and 1 form the header, the last row
 * is the footer, and the rows between hold the list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.DTMLib.OCX.HMI
{
	internal class Display
	{
		// Dimensions
		Panel				mPanel;
		State				mState;
		DisplayConfiguration mCfg;
		/// <summary>
		/// Number of list rows between the two header rows and the footer.
		/// </summary>
		int					mRowsInList;
		Size				mSize;
		/// <summary>
		/// Pixel size of the grid actually drawn, centred inside the panel size mSize.
		/// </summary>
		Size				mUsedSize;
		/// <summary>
		/// Pixel y of the grid's top edge; mBottom is its bottom edge.
		/// </summary>
		int					mTop;
		int					mBottom;
		int					mXMargin;
		int					mLineHeight;

		// Device Cfg

		int					mBigHeight;
		/// <summary>
		/// Width of one big-font character.
		/// </summary>
		int					mBigWidth;
		/// <summary>
		/// mXIndent is the list text offset, about half a character cell; mXRight is the rest of
		/// that cell and is used as the scroll track width.
		/// </summary>
		int					mXIndent;
		int					mXRight;

		public Display(Panel panel)
		{
			mPanel = panel;
			mSize = panel.Size;
			mUsedSize = mSize;
		}

		public void Init(State state, DisplayConfiguration cfg)
		{
			mState = state;
			mCfg = cfg;
			// Three rows are reserved: the path line, the selected name line and the footer. With
			// 8 rows the list shows 5 entries.
			mRowsInList = mCfg.mRows - 3;

			// Estimate sizes
			Graphics g = mPanel.CreateGraphics();
			InitSizes(g);
		}

		private void InitSizes(Graphics g)
		{
			// The 16-character sample is scaled to mColumns characters, so each character is the
			// sample width divided by 16. The big-font sample has 5 characters, hence the division
			// by 5 below.
			SizeF s = g.MeasureString("_1|2|3|45|6|7|8_", mCfg.mFont);
			SizeF b = g.MeasureString("_1|2_", mCfg.mBigFont);
			s.Width *= mCfg.mColumns;
			s.Width /= 16;

			// Estimate column width
			mUsedSize.Width = (int) s.Width;
			// Centres the used width horizontally; for example, a 320-pixel panel with 240 pixels
			// of text gives a margin of 40 on each side.
			mXMargin = (mSize.Width - mUsedSize.Width) / 2;
			int colWidth = (mSize.Width - 2 * mXMargin) / mCfg.mColumns;
			mXIndent = colWidth / 2 - 2;
			mXRight = colWidth - mXIndent;

			//Estimate line height
			mLineHeight = (int) s.Height + 1;
			mUsedSize.Height =  mCfg.mRows*mLineHeight;
			if ( mUsedSize.Height > mSize.Height)
			{
				mUsedSize.Height = mSize.Height;
			}

			// Centres the grid using its uncapped height, then clamps to 0 when the grid is taller
			// than the panel. A 200-pixel panel with 8 rows of 20 pixels gives mTop 20 and mBottom
			// 180.
			mTop = (mSize.Height - mCfg.mRows*mLineHeight) / 2;
			if (mTop < 0)
			{
				mTop = 0;
			}
			mBottom = mTop + mUsedSize.Height;

			mBigHeight = (int) b.Height + 0;
			mBigWidth = (int) b.Width / 5;
		}

		public void Invalidate()
		{
			mPanel.Invalidate();
		}

		/// <summary>
		/// Builds a line of len characters with sLeft at the start and sRight flush at the end.
		/// With len 10, "abc" and "xyz" give "abc    xyz". When both don't fit, the right text is
		/// cut, so "abcdefg" and "xyzw" give "abcdefgxyz". A left text longer than len is truncated
		/// on its own.
		/// </summary>
		public string GetLine(string sLeft, string sRight, int len)
		{
			if (sLeft.Length > len)
			{
				return sLeft.Substring(0, len);
			}
			if (sLeft.Length + sRight.Length < len)
			{
				return sLeft.PadRight(len - sRight.Length, ' ') + sRight;
			}
			return sLeft + sRight.Substring(0, len - sLeft.Length);
		}

		public void Paint(Graphics g)
		{
			// Any exception while painting is logged, and the remaining drawing for that paint is
			// skipped.
			try
			{
				drawFrame(g);
				State.Mode mode = mState.GetMode();
				string s = GetLine(mState.GetFooterLeft(), mState.GetFooterRight(), mCfg.mColumns);
				drawString(g, mCfg.mRows - 1, s, false, 0);
				// In None mode (before init) only the frame and footer are shown.
				if (mode == State.Mode.None)
				{
					return;
				}

				s = GetLine(mState.GetSelectedPath(), mState.GetSubdeviceName(), mCfg.mColumns);
				drawString(g, 0, s, false, 0);
				drawString(g, 1, mState.GetSelectedName(), true, 0);

				switch (mode)
				{
					case State.Mode.Choice:
						int active;
						int pos;
						int cnt;
						// List rows start at row 2. The active entry is drawn with invert false
						// and every other entry with invert true, so it shows in the opposite
						// colours. el must hold at least mRowsInList entries.
						string[] el = mState.GetChoice(mRowsInList, out pos, out cnt, out active);
						for (int i = 0 ; i < mRowsInList; i++)
						{
							drawString(g, i + 2, el[i], active != i, mXIndent);
						}
						drawVerticalScroll(g, pos, cnt);
						break;

					case State.Mode.Enum:
						int active1;
						int pos1;
						int cnt1;
						string[] el1 = mState.GetEnumChoice(mRowsInList, out pos1, out cnt1, out active1);
						for (int i = 0 ; i < mRowsInList; i++)
						{
							drawString(g, i + 2, el1[i], active1 != i, mXIndent);
						}
						// With pos 0 and count 1, barH is capped to the whole track, so the enum
						// list always shows a full-height bar.
						drawVerticalScroll(g, 0, 1);
						break;

					case State.Mode.String:
						drawValueBack(g);
						string stringValue = mState.GetValue();
						// The string appears on row 3, the second list row, in the same
						// invert-brush background as the value area.
						drawString(g, 3, stringValue, true, 0);
						break;

					case State.Mode.Value:
						drawValueBack(g);
						drawIntValue(g);
						break;
				}
			}
			catch (Exception ex)
			{
				KitLogger.GetErrorLogger().Error(string.Empty, ex);
			}
		}

		/// <summary>
		/// Fills the grid area with the normal brush and the four strips around it with the frame
		/// brush.
		/// </summary>
		private void drawFrame(Graphics g)
		{
			g.FillRectangle(mCfg.mNormalBrush, mXMargin, mTop, mUsedSize.Width, mBottom - mTop);
			g.FillRectangle(mCfg.mFrameBrush, 0, 0, mSize.Width, mTop);
			g.FillRectangle(mCfg.mFrameBrush, 0, 0, mXMargin, mSize.Height);
			g.FillRectangle(mCfg.mFrameBrush, mSize.Width - mXMargin, 0, mXMargin, mSize.Height);
			g.FillRectangle(mCfg.mFrameBrush, 0, mBottom, mSize.Width, mSize.Height - mBottom);
		}

		private void drawValueBack(Graphics g)
		{
			int top = mTop + 2 * mLineHeight;
			int height = mRowsInList * mLineHeight;
			g.FillRectangle(mCfg.mInvertBrush, mXMargin, top, mUsedSize.Width, height);
		}

		/// <summary>
		/// Draws a track width pixels long as two horizontal lines, at yPos and at yPos + height +
		/// 1. It then fills the first portion pixels between them, so portion is a pixel length
		/// already scaled to the track.
		/// </summary>
		private void drawPortion(Graphics g, int xPos, int yPos, int width, int height, int portion)
		{
			g.DrawLine(mCfg.mInvertPen, xPos, yPos, xPos + width - 1, yPos);
			g.DrawLine(mCfg.mInvertPen, xPos, yPos + height + 1, xPos + width - 1, yPos + height + 1);
			g.FillRectangle(mCfg.mNormalBrush, xPos, yPos + 1, portion, height);
		}

		/// <summary>
		/// Draws the value in the big font, one cell per digit and a 9-pixel step for a decimal
		/// point, and highlights the cell whose position equals active. integ counts positions
		/// across the leading blank cells and then the digits, and active is compared in that same
		/// numbering.
		/// </summary>
		private void drawIntValue(Graphics g)
		{
			int active = mState.GetActive();
			string s = mState.GetValue();
			string unit = mState.GetUnit();
			int trackWidth = mCfg.mTrack;
			int intChars, decChars;
			int integ = 0;
			int decim = 0;
			int activeChar = 0;
			int digitWidth = mBigWidth - 8;

			int xPos = mXMargin;
			// Centres the big-font line vertically in the list area, then moves it 5 pixels down.
			int yPos = mTop + 2 * mLineHeight + (mRowsInList * mLineHeight - mBigHeight) / 2 + 5;
			int trackX = mSize.Width - mXMargin - trackWidth;

			int portion = mState.GetPortion(trackWidth, out intChars, out decChars, out activeChar);

			// Equalize integral digits to limit
			if (intChars > mCfg.mLimitDigits)
			{
				int diff = intChars - mCfg.mLimitDigits;
				if (decChars < diff)
				{
					diff = decChars;
				}
				activeChar -= diff;
			}

			if (activeChar <= mCfg.mLimitDigits)
			{
				// Without centring, the number is pushed right by mLimitDigits - activeChar blank
				// cells; limit 6 and activeChar 4 leave 2 empty cells. The loop below only
				// advances xPos over them and fills a cell when active falls on it.
				int digits = mCfg.mLimitDigits - activeChar;
				if (intChars < activeChar)
				{
					intChars = activeChar;
				}
				if (mCfg.mCenterValue)
				{
					// Centring places intChars cells around the middle of the used width, and
					// active is shifted by 5 - intChars to match the changed count of blank cells.
					xPos = mXMargin + mUsedSize.Width / 2 - digitWidth * intChars / 2;
					if (decChars != 0)
					{
						xPos -= 5;
					}
					digits = intChars - activeChar;
					if (active >= 0)
					{
						active -= (5 - intChars);
					}
				}
				else if (decChars == 0)
				{
					// With no decimals, the 9 pixels a decimal point would take are skipped.
					xPos += 9;
				}
				while (integ < digits)
				{
					if (integ == active)
					{
						g.FillRectangle(mCfg.mNormalBrush, xPos, yPos + 5, digitWidth, mBigHeight - 20);
					}
					xPos += digitWidth;
					integ++;
				}
			}

			StringFormat mSF = StringFormat.GenericTypographic;
			StringFormat mRSF = StringFormat.GenericTypographic;
			StringFormat mCSF = StringFormat.GenericTypographic;

			mSF.Alignment = StringAlignment.Near;
			mRSF.Alignment = StringAlignment.Far;
			mCSF.Alignment = StringAlignment.Center;

			bool prevWasPoint = false;
			// Once integ reaches mLimitDigits, a decimal point ends the drawing, and so does any
			// digit that follows a point. Integral digits before any point are still drawn.
			foreach (char c in s)
			{
				string cs = new string(c, 1);
				if (!Char.IsDigit(c))
				{
					if (integ >= mCfg.mLimitDigits)
					{
						break;
					}
					g.DrawString(".", mCfg.mBigFont, mCfg.mNormalBrush, xPos + 4, yPos, mCSF);
					xPos += 9;
					prevWasPoint = true;
				}
				else
				{
					if (prevWasPoint && (integ >= mCfg.mLimitDigits))
					{
						break;
					}
					if (integ == active)
					{
						g.FillRectangle(mCfg.mNormalBrush, xPos, yPos + 5, digitWidth, mBigHeight - 20);
						g.DrawString(cs, mCfg.mBigFont, mCfg.mInvertBrush, xPos - 11, yPos);
					}
					else
					{
						g.DrawString(cs, mCfg.mBigFont, mCfg.mNormalBrush, xPos - 11, yPos);
					}
					xPos += digitWidth;
					integ++;
				}
			}
			// An active position beyond the last drawn cell is still marked with a filled cell at
			// its place.
			if (integ <= active)
			{
				xPos += digitWidth * (active - integ);
				g.FillRectangle(mCfg.mNormalBrush, xPos, yPos + 5, digitWidth, mBigHeight - 20);
			}

			// A negative portion hides the track. Otherwise the track sits midway between the
			// header and the value, or 9 pixels below the value's top.
			if (portion >= 0)
			{
				if (mCfg.mTopPortion)
				{
					int t = (mTop + 2 * mLineHeight + yPos) / 2 - 5;
					drawPortion(g, trackX, t, trackWidth, 9, portion);
				}
				else
				{
					drawPortion(g, trackX, yPos + 9, trackWidth, 9, portion);
				}
			}

			if (mCfg.mBottomUnit)
			{
				// The unit goes right-aligned on the last list row. The other branch places it at
				// the track's x position, near the lower part of the big digits.
				g.DrawString(unit, mCfg.mFont, mCfg.mNormalBrush, mUsedSize.Width - 2, mTop + (1 + mRowsInList) * mLineHeight, mRSF);
			}
			else
			{
				g.DrawString(unit, mCfg.mFont, mCfg.mNormalBrush, trackX, yPos + mBigHeight - mLineHeight - 9);
			}
		}

		/// <summary>
		/// Draws a track mXRight wide at the list's right edge, with the parts above and below the
		/// bar in the invert brush and the bar in the normal brush. barH is three entries' share of
		/// count, and top1 is pos scaled to the track. With height 57, count 10 and pos 4, the bar
		/// is 17 pixels tall, starts 22 pixels down, and has 18 inverted pixels below it.
		/// </summary>
		private void drawVerticalScroll(Graphics g, int pos, int count)
		{
			int x = mSize.Width - mXMargin - mXRight;
			int top = mTop + 2 * mLineHeight;
			int bottom = top + mRowsInList * mLineHeight - 1;
			int height = bottom - top - 1;

			g.DrawLine(mCfg.mNormalPen, mXMargin, top, mXMargin + mUsedSize.Width, top);
			g.DrawLine(mCfg.mNormalPen, mXMargin, bottom, mXMargin + mUsedSize.Width, bottom);
			g.DrawLine(mCfg.mNormalPen, x, top, x, bottom);
			g.DrawLine(mCfg.mInvertPen, x + 1, top + 1, x + 1, bottom - 1);

			// With no entries, the whole track is filled as one bar.
			if (count <= 0)
			{
				g.FillRectangle(mCfg.mNormalBrush, x + 2, top + 1, mXRight - 2, height);
				return;
			}

			int barH = height * 3 / count;
			if (barH > height)
			{
				barH = height;
			}

			int top1 = pos * height / count;
			if (top1 > height - barH)
			{
				top1 = height - barH;
			}

			if (pos > 0)
			{
				// At pos count - 3 the bar is pinned to the bottom edge regardless of rounding.
				if (pos == (count - 3))
				{
					top1 = height - barH;
				}
			}

			if (pos < 0)
			{
				// A negative pos sets top1 to the full height, so the whole track is inverted and
				// no bar is drawn.
				top1 = height;
			}

			if (barH < 2)
			{
				barH = 2;
			}

			if (pos != 0)
			{
				g.FillRectangle(mCfg.mInvertBrush, x + 2, top + 1, mXRight - 2, top1);
			}
			if ((pos >= 0) && (pos < count))
			{
				g.FillRectangle(mCfg.mNormalBrush, x + 2, top + 1 + top1, mXRight - 2, barH);
			}
			if ((pos >= 0) && (pos < (count - 3)))
			{
				g.FillRectangle(mCfg.mInvertBrush, x + 2, top + 1 + top1 + barH, mXRight - 2, height - top1 - barH);
			}
		}

		/// <summary>
		/// Row lno is drawn at mTop + lno * mLineHeight. Highlighted text gets an invert-brush
		/// background across the used width and is written with the normal brush, whose fill is two
		/// pixels shorter on row 1. Plain text is written with the invert brush over the frame's
		/// normal background.
		/// </summary>
		private void drawString(Graphics g, int lno, string s, bool invert, int indent)
		{
			int x = mXMargin + indent;
			int y = mTop + lno * mLineHeight;

			if (invert)
			{
				int h = ( lno == 1 ) ? mLineHeight - 2 : mLineHeight;
				g.FillRectangle(mCfg.mInvertBrush, mXMargin, y, mUsedSize.Width, h);
			}
			g.DrawString(s, mCfg.mFont, invert ? mCfg.mNormalBrush : mCfg.mInvertBrush, x, y);
		}
	}
}
