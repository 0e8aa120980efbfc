/*
 * Draws one trend scale: an optional overview bar that marks the visible range, a legend caption
 * with optional edge texts, and a ruler of main, beside and divider ticks with formatted labels,
 * or a plain 0/1 scale for binary data. Draw is the entry point. It copies region, position,
 * scale-data and style settings into a bitmask of flags, rotates the rectangles of vertical
 * scales, and then calls DrawOverviewBar, DrawLegend and DrawScale, or DrawBinScale for binary
 * data. DrawScale builds a new tick list on each pass, lets the subclass fill the raster through
 * InitRaster, maps values to pixels with SetIntervall and GetNextXPos, and renders ticks and
 * labels before it drops the lists. GetToolTipValue and DrawTooltip invert the same linear or
 * logarithmic mapping to report the value under the mouse.
 */
using System;
using System.Drawing;
using LANTAVIA.Libraries;
using LANTAVIA.Libraries.Core;
using LANTAVIA.Libraries.TrendLib;
using LANTAVIA.Libraries.TrendLib.MfcLib;
using System.Collections.Generic;
using LANTAVIA.Libraries.Core.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TimeZoneInfo = LANTAVIA.Libraries.TrendLib.TimeZoneInfo;

namespace TrendViewer3.Net20
{

    /// <summary>
    /// Subclasses supply the grid, the text formats and the label formatting through the abstract
    /// members. All layout state lives in fields that each call to Draw overwrites before drawing.
    /// </summary>
    abstract class CScaleFormatter {
        /// <summary>
        /// Bit indices into m_State. Each Get/Set pair below reads or writes exactly one of these
        /// bits.
        /// </summary>
        private enum eState
        {
            sfLogarithmic = 0,
            sfSideShifted = 1,
            sfRotated = 2,
            sfHorizontal = 3,
            sfMirrored = 4,
            sfVertical = 5,
            sfDrawText = 6,
            sfDrawOVBar = 7,
            sfAutoGrid = 8,
        }
        internal const int MAIN_RASTER_SIZE = 1;
        /// <summary>
        /// Sub-tick heights as fractions of the main tick height, applied in CalcTicksSize: divider
        /// ticks get one half and beside ticks three quarters.
        /// </summary>
        internal const double DEVIDER_RASTER_SIZE = 0.5;
        internal const double BESIDE_RASTER_SIZE = 0.75;
        /// <summary>
        /// Stays -1 until AddTickArray places a tick exactly on the left edge of the bounds.
        /// </summary>
        private double m_LeftTick = -1;
        /// <summary>
        /// Value span of the scale. SetIntervall divides the pixel width by it; a zero value leaves
        /// m_Intervall as it was.
        /// </summary>
        private double m_DeltaRes;
        /// <summary>
        /// CalcTicks starts the ruler at the low value, and the main tick count covers the span
        /// from low to high.
        /// </summary>
        private double m_LowScaleVal, m_HighScaleVal;
        /// <summary>
        /// Value step between labelled main ticks. CalcTicks overwrites it with 10 when it switches
        /// to decade ticks on a logarithmic scale.
        /// </summary>
        private double m_MainGrid;
        /// <summary>
        /// Pixels per value unit, or per decade on a logarithmic scale. GetNextXPos multiplies by
        /// it and SetIntervall computes it.
        /// </summary>
        private double m_Intervall;
        private CBitmask m_State = new CBitmask();
        private string m_TextFormat = string.Empty;
        private string m_TooltipFormat = string.Empty;
        /// <summary>
        /// Created at the start of DrawScale and DrawBinScale and set to null at the end of a full
        /// DrawScale pass. DrawTicks and CalcTicksText iterate it without a null check.
        /// </summary>
        private List<CTicksArray> m_TicksArray;
        protected internal CTicks  m_Ticks = new CTicks();
        protected string m_LegendToolText = string.Empty;
        /// <summary>
        /// Created lazily by CalcTicksText as a CTextModulo, and released at the end of DrawScale
        /// or in Dispose.
        /// </summary>
        private CTicksText m_pTTList;
        private int m_HTextAlign;

        protected TimeZoneInfo m_TimeZoneInfo;
        private CTrendObiator m_TrendObiator;
        /// <summary>
        /// Visible value range. CheckDrawRange drops ticks outside it, and GetNextXPos measures
        /// pixel offsets from m_MinRange.
        /// </summary>
        protected internal double m_MinRange;
        protected internal double m_MaxRange;
        protected internal bool m_bIsTimeScale;

        /// <summary>
        /// m_LeftTick keeps its -1 initializer, so no left-edge tick is known until ticks are
        /// calculated.
        /// </summary>
        internal CScaleFormatter() {
            m_DeltaRes = 0;
            m_DeltaRes = 0;
            m_LowScaleVal = 0;
            m_HighScaleVal = 0;
            m_MainGrid = 0;
            m_Intervall = 0;
            m_bIsTimeScale = false;
            m_pTTList = null;
        }
        /// <summary>
        /// A second call does nothing, because both list fields are null after the first call.
        /// </summary>
        internal void Dispose() {
            //CScaleFormatter object. Delete the pointers stored in this collection class.
            if (m_pTTList != null) {
                m_pTTList.Clear();
                m_pTTList = null;
            }

            //CScaleTicksList object. Delete the pointers stored in this collection class.
            if (m_TicksArray != null) {
                m_TicksArray.Clear();
                m_TicksArray = null;
            }
        }

        /// <summary>
        /// The obiator is used only by CreateTicksText for time-style labels; with null, the label
        /// text is used unchanged.
        /// </summary>
        internal void SetTrendObiator(CTrendObiator trendObiator) {
            m_TrendObiator = trendObiator;
        }

        protected TimeZoneInfo GetTimeZoneInfo() {
            return m_TimeZoneInfo;
        }
       
        /// <summary>
        /// Fills m_TicksArray with main ticks one grid step apart, starting at the low scale value.
        /// Beside and divider ticks fill the gap below each main tick. Example: low 0, high 100,
        /// grid 20 gives items = ceil(100/20)+1 = 6 main ticks at 0, 20, ..., 100. With 2 beside
        /// and 2 divider ticks, the main tick at 40 adds beside ticks at 30 and 20 and divider
        /// ticks at 35 and 25. Sub-ticks below the range, such as those under the first tick at 0,
        /// are discarded by AddTickArray.
        /// </summary>
        internal void CalcTicks(CTrendGraphics pdc, CRectEx rcBounds, CScaleData scaleData) {
            int y = rcBounds.Top;
            // Ticks normally hang down from the top edge. A side-shifted scale anchors them at the
            // bottom and negates the heights, so they point upward.
            int sign = 1;
            double actTick = m_LowScaleVal;
            if (GetSideShifted()) {
                sign = -1;
                y = rcBounds.Bottom;
            }
            // Starting one grid step below the first tick makes the first divider gap equal to a
            // full grid step.
            double divgrid = actTick - m_MainGrid;  // MainGrid set by InitRaster.

            int items = 0;
            if (m_MainGrid > 0) {
                items = (int)Math.Ceiling((GetHighScaleVal() - GetLowScaleVal()) / m_MainGrid) + 1;
            }

            int devider = m_Ticks.GetDeviderRaster();
            int byesid = m_Ticks.GetBesideRaster();
            // When more sub-ticks are requested than the rectangle is wide in pixels, the beside
            // count is replaced by the width and the divider count by 2.
            if (byesid * devider > rcBounds.Width) {
                byesid = rcBounds.Width;
                devider = 2;
            }
            int method = 1;
            bool bIsLog = false;
            double LogIntro = 0;

            // Decade ticks are considered only when the range spans more than 3500 times its
            // minimum. Example: min 1, max 10000 passes (9999 > 3500), and LogIntro = floor(log10
            // 1) = 0.
            if ((GetLogarithmic()) && ((m_MaxRange - m_MinRange) > (m_MinRange * 3.5 * 1000))) {
                LogIntro = Math.Floor(Math.Log10(m_MinRange));
                // Switches to decade ticks when the range covers more decades than log10 of the
                // current grid. Example: 4 decades against a grid of 1000 (log10 = 3) switches,
                // and the grid becomes 10.
                if ((Math.Log10(m_MaxRange) - Math.Log10(m_MinRange)) > Math.Log10(m_MainGrid)) {
                    bIsLog = true;
                    m_MainGrid = 10;
                }
                if ((bIsLog) && (m_MainGrid != 1)) {
                    // Counts the decades needed to reach the maximum. For min 1, max 10000 and low
                    // value 1, the loop steps through 1, 10, 100, 1000 and 10000, which gives
                    // items = 6.
                    divgrid = actTick - Math.Pow(GetMainGrid(), LogIntro);
                    double divrang = actTick;
                    double divint = LogIntro;
                    items = 1;
                    while (divrang < m_MaxRange) {
                        divrang = Math.Pow(GetMainGrid(), divint);
                        divint++;
                        items++;
                    }
                    method = 1;
                }
            }

            double divider;
            int i = 0;
            while (i < items) {
                // The divider is the value gap to the previous main tick. Beside ticks split it
                // evenly, and divider ticks split each beside gap again.
                divider = actTick - divgrid;
                AddTickArray(rcBounds, y, actTick, 2, sign * m_Ticks.GetHeight());

                double myBeside = (byesid > 0) ? divider / byesid : 0;
                double myDevider = (devider > 0) ? myBeside / devider : 0;
                for (int x = 0; x < byesid; x++) {
                    // Beside tick IDs are 1 and divider tick IDs are 0. Only ID 2, used for main
                    // ticks, receives a label in CalcTicksText.
                    AddTickArray(rcBounds, y, actTick - myBeside, 1, sign * m_Ticks.GetHeightSub0());
                    double myTick = actTick - myBeside + myDevider;
                    for (int k = 0; k < (devider - 1); k++) {
                        AddTickArray(rcBounds, y, myTick, 0, sign * m_Ticks.GetHeightSub1());
                        myTick = myTick + myDevider;
                    }
                    myBeside += (byesid > 0) ? divider / byesid : 0;
                }
                // Remembers this main tick so that the next iteration's divider equals the
                // distance between consecutive main ticks, which also holds for uneven decade
                // steps.
                divgrid = actTick;
                if ((GetLogarithmic()) && (bIsLog)) {
                    // On decade scales the next main tick is the next power of the grid
                    // (10^LogIntro), not a fixed linear step.
                    actTick = Math.Pow(GetMainGrid(), LogIntro);
                    LogIntro++;
                }
                else {
                    // method is 1 on every path, so the linear step is exactly one main grid and i
                    // advances one tick per loop.
                    actTick += GetMainGrid() * method;
                }
                i += method;
            }
        }
        /// <summary>
        /// Tick points are stored relative to the rectangle and are shifted back to absolute
        /// coordinates here. Unless the overview bar is enabled, each tick starts one pixel away
        /// from the axis line, toward the side it extends into. The signed tick height makes
        /// side-shifted ticks extend upward.
        /// </summary>
        protected internal void DrawTicks(CTrendGraphics pdc, CRectEx rect, Color color, bool bIsOvBar) {
            using (Pen pen = new Pen(color)) {
                pen.DashStyle = DashStyle.Solid;
                int tickX = -1;
                for (int i = 0; i < m_TicksArray.Count; i++) {
                    int sign = 0;
                    CTicksArray pTick = m_TicksArray[i];
                    if (GetSideShifted()) {
                        sign = sign * (-1);
                    }
                    Point p = pTick.GetPoint();
                    p.X += rect.Left;
                    p.Y += rect.Top;
                    if (!bIsOvBar) {
                        if (GetSideShifted()) {
                            p.Y -= 1;
                        }
                        else {
                            p.Y += 1;
                        }
                    }
                    if (tickX != p.X) {// to eliminate extra draws on edges
                        pdc.DrawLine(pen, p.X, p.Y, p.X, p.Y + pTick.GetTickHeight());
                    }
                    tickX = p.X;
                }
            }
        }
        /// <summary>
        /// Ticks outside m_MinRange..m_MaxRange are dropped. Kept ticks are stored relative to
        /// rcBounds together with their value, ID and signed height, so DrawTicks and CalcTicksText
        /// can use them later.
        /// </summary>
        protected internal void AddTickArray(CRectEx rcBounds, int yValue, double actTick, short tickID, int tickHeight) {
            if (CheckDrawRange(m_MinRange, m_MaxRange, actTick)) {
                int xVal = GetNextXPos(rcBounds, actTick, GetLogarithmic(), GetMirrored());
                // Records the value whose pixel position falls exactly on the left edge, which
                // GetLeftTick then returns.
                if (xVal == rcBounds.Left) {
                    SetLeftTick(actTick);
                }
                CTicksArray pTA = new CTicksArray(xVal - rcBounds.Left, yValue - rcBounds.Top, tickID, tickHeight, actTick);
                m_TicksArray.Add(pTA);
            }
        }
        /// <summary>
        /// Maps a value to a pixel column. Example: left 100, min 0, interval 2.5 px, tick 10 gives
        /// 100 + (int)(10*2.5 + 0.5) = 125. Mirrored, the same offset is subtracted from the right
        /// edge. The +0.5 before truncation rounds non-negative offsets to the nearest pixel.
        /// </summary>
        protected internal int GetNextXPos(CRectEx rcBounds, double actTick, bool isLogarithmic, bool isMirrored) {
            int xRet = rcBounds.Left;
            int sign = 1;
            if (isMirrored) {
                sign = -1;
                xRet = rcBounds.Right;
            }
            // On a logarithmic scale the offset is measured in decades. Example: min 1, tick 100,
            // interval 50 px per decade gives an offset of 2*50 = 100 px. Non-positive ticks fall
            // back to the linear formula.
            if ((isLogarithmic) && (actTick>0)) {
                xRet = xRet + sign * (int)((Math.Log10(actTick) - Math.Log10(m_MinRange)) * m_Intervall + 0.5);
            }
            else {
                xRet = xRet + sign * (int)((actTick - m_MinRange) * m_Intervall + 0.5);
            }
            return xRet;
        }
        protected internal CTicksText CreateTicksText(CTrendGraphics pdc, CRectEx rcBound, int x, int y, ref CTrendStyle style, string text) {
            CTicksText pTT = null;
            // Time-style labels are passed to the obiator callback, which may replace the text,
            // and are laid out with CTextModulo. Every other style uses CTextClassic.
            switch ((int)style.GetTTStyle()) {
                case (int)CTrendStyle.eTTStyle.TS_TIME:
                    if (m_TrendObiator != null) {
                        CTickTextData pTTD;
                        pTTD = new CTickTextData((short)34, 0, text);
                        m_TrendObiator.ScaleDrawTickText(pTTD);
                        text = pTTD.GetValue2();
                    }
                    pTT = new CTextModulo(pdc, rcBound, x, y, ref style, text);
                    break;
                case (int)CTrendStyle.eTTStyle.TS_TREND:
                    pTT = new CTextClassic(pdc, rcBound, x, y, ref style, text);
                    break;
                case (int)CTrendStyle.eTTStyle.TS_BAR:
                    pTT = new CTextClassic(pdc, rcBound, x, y, ref style, text);
                    break;
                default:
                    pTT = new CTextClassic(pdc, rcBound, x, y, ref style, text);
                    break;
            }
            return pTT;
        }
        /// <summary>
        /// The bounding rectangle is widened by both margin widths so labels at the ends of the
        /// scale can extend into the margins. Only main ticks (ID 2) get a label, placed at the tip
        /// of the tick (y plus the signed tick height) and formatted with the current text format.
        /// </summary>
        protected internal void CalcTicksText(CTrendGraphics pdc, CRectEx rect, int lMargin, int rMargin, ref CTrendStyle style) {
            uint height = (uint)Math.Abs(style.GetTextStyle().GetHeight());
            CRectEx rcBound = rect.Clone();
            rcBound.Left -= lMargin;
            rcBound.Width += lMargin + rMargin;
            for (int i = 0; i < m_TicksArray.Count; i++) {
                CTicksArray pTick = m_TicksArray[i];
                if (pTick.GetTickID() == 2) {
                    string krit = GetFormattetText(pTick.GetValue(), GetFormat());
                    Point p = pTick.GetPoint();
                    p.X += rect.Left;
                    p.Y += rect.Top;
                    int offsetV = pTick.GetTickHeight();
                    if (m_pTTList == null) {
                        m_pTTList = new CTextModulo();
                        m_pTTList.Add(CreateTicksText(pdc, rcBound, p.X, p.Y + offsetV, ref style, krit));
                    }
                    else {
                        m_pTTList.Add(CreateTicksText(pdc, rcBound, p.X, p.Y + offsetV, ref style, krit));
                    }
                }
            }
        }
        /// <summary>
        /// Same count as in CalcTicks. Example: span 0..100 with grid 30 gives ceil(3.33) + 1 = 5.
        /// A grid of zero or less returns 0.
        /// </summary>
        protected internal int CalcMainTicks() {
            int items = 0;
            if (m_MainGrid > 0) {
                items = (int)Math.Ceiling((GetHighScaleVal() - GetLowScaleVal()) / m_MainGrid) + 1;
            }
            return items;
        }
        /// <summary>
        /// Labels are skipped entirely when Draw decided the font is too small. Label rotation is
        /// requested only when the scale is both rotated and vertical.
        /// </summary>
        protected internal void DrawTicksText(CTrendGraphics pdc, ref CTrendStyle style, Color foreColor) {
            if (!GetDrawText()) {
                return;
            }
            if ((m_pTTList != null)&&(m_pTTList.Count>0)) {
                m_pTTList.DrawText(pdc, GetHorizontalTextAlign(), GetRotated() && GetVertical(), GetMirrored(), GetHorizontal(), GetSideShifted(), ref style, foreColor);
            }
        }
        protected internal void DrawAdditionalText(CTrendGraphics pdc, CRectEx rcBound, CScaleData scaleData, ref CTrendStyle style) { }
        private void CreateTextFont(Font pFont, CTrendStyle trendStyle) { }

       
        protected internal double GetLowScaleVal() {
            return m_LowScaleVal;
        }
        protected internal void SetLowScaleVal(double value) {
            m_LowScaleVal = value;
        }
        protected internal double GetHighScaleVal() {
            return m_HighScaleVal;
        }
        protected internal void SetHighScaleVal(double value) {
            m_HighScaleVal = value;
        }
        protected internal double GetMainGrid() {
            return m_MainGrid;
        }
        protected internal void SetMainGrid(double value) {
            m_MainGrid = value;
        }
        protected internal double GetLeftTick() {
            return m_LeftTick;
        }
        protected internal void SetLeftTick(double value) {
            m_LeftTick = value;
        }
        protected internal double GetIntervall() {
            return m_Intervall;
        }
        /// <summary>
        /// Example: a width of 500 px over a delta of 100 gives 5 px per unit. DrawScale stops
        /// before calculating ticks when this returns false, that is, when the interval is zero or
        /// negative.
        /// </summary>
        protected internal bool SetIntervall(double boundWidth) {
            if (m_DeltaRes != 0) {
                m_Intervall = ((double)boundWidth) / m_DeltaRes;
            }
            if (m_Intervall > 0)
                return true;
            return false;
        }

        protected internal string GetFormat() {
            return m_TextFormat;
        }
        protected internal void SetFormat(string value) {
            m_TextFormat = value;
        }

        /// <summary>
        /// Converts the mouse position back to a scale value, the inverse of GetNextXPos.
        /// Horizontal scales measure from the left edge, or from the right when mirrored. Vertical
        /// scales measure from the bottom, or from the top when mirrored. Example: width 200,
        /// offset 50, range 0..100 gives 0 + (50/200)*100 = 25. Because length is a double,
        /// x/length is a floating-point ratio.
        /// </summary>
        protected internal double GetToolTipValue(CRectEx rcBound, CScaleData scaleData) {
            CMathLib mathLib = new CMathLib();
            Point p = scaleData.GetMousePoint();
            int x;
            double length = 0;
            CRectEx rect = rcBound;

            if (!GetVertical()) {
                if (GetMirrored()) {
                    x = mathLib.roundup(rect.Right - p.X);
                }
                else {
                    x = mathLib.roundup(p.X - rect.Left);
                }
                length = rect.Width;
            }
            else {
                if (GetMirrored()) {
                    x = mathLib.roundup(rect.Height + p.Y - rect.Bottom);
                }
                else {
                    x = mathLib.roundup(rect.Top + rect.Height - p.Y);
                }
                length = rect.Height;
            }

            double historyVal = 0;
            // Logarithmic scales interpolate between safelog of the range ends and apply Math.Exp
            // to the result.
            if (GetLogarithmic()) {
                double dTemp = mathLib.safelog(m_MinRange);
                double dTemp2 = mathLib.safelog(m_MaxRange);
                historyVal = dTemp + (x / length) * (dTemp2 - dTemp);
                historyVal = Math.Exp(historyVal);
            }
            else {
                historyVal = m_MinRange + (x / length) * (m_MaxRange - m_MinRange);
            }
            return historyVal;
        }
        /// <summary>
        /// Runs only when scaleData holds a tooltip window. After showing the text, it resets that
        /// window with ttInvalid, so each request is answered once. Legend tooltips show the full
        /// caption that DrawLegend stores only when the caption was truncated.
        /// </summary>
        protected internal void DrawTooltip(CTrendScale scale, CRectEx rcBound, CScaleRange range, CScaleData scaleData) {
            CTooltip pToolTip = scaleData.GetToolTipWindow();
            if (pToolTip != null) {
                CScaleRegion region = scale.GetRegion();
                CRectEx rectLocal = region.GetScaleRect();
                if (!GetVertical()) {
                    rectLocal.Width -= 1;
                }
                string buffer = string.Empty;
                switch (scaleData.GetToolTipType()) {
                    case CScaleData.eToolTipType.ttLegend:
                        buffer = m_LegendToolText;
                        break;
                    case CScaleData.eToolTipType.ttScaleData:
                        // Binary scales have no value mapping, so their scale tooltip shows the
                        // legend text instead.
                        if (scaleData.GetBinary()) {
                            buffer = m_LegendToolText;
                        }
                        else {

                            double historyVal = GetToolTipValue(rectLocal, scaleData);
                            buffer = GetFormattetText(historyVal, GetTooltipFormat());
                        }
                        break;
                    case CScaleData.eToolTipType.ttOverview: {
                            if (scaleData.GetBinary()) {
                                buffer = string.Empty;
                            }
                            else {
                                // On a time scale with a known time zone, all four values below
                                // are converted from local time to UTC before formatting.
                                CTimeZoneValue tzv = null;
                                if (m_bIsTimeScale && m_TimeZoneInfo != null) {
                                    tzv = new CTimeZoneValue(m_TimeZoneInfo);
                                }
                                double historyVal = 0;
                                // Builds four tab-aligned lines: data minimum and maximum, then
                                // visible range minimum and maximum. historyVal is reused as the
                                // output of each conversion.
                                CVariantValue<double> dMin = range.GetDataMin();
                                CVariantValue<double> dMax = range.GetDataMax();
                                dMin.GetConvertValue(ref historyVal);
                                if (tzv != null) {
                                    historyVal = tzv.ConvertLocalToUTC(historyVal);
                                }
                                buffer = "Data min\t :" + GetFormattetText(historyVal, GetTooltipFormat());
                                dMax.GetConvertValue(ref historyVal);
                                if (tzv != null) {
                                    historyVal = tzv.ConvertLocalToUTC(historyVal);
                                }
                                buffer += "\nData max\t :" + GetFormattetText(historyVal, GetTooltipFormat());
                                dMin = range.GetMin();
                                dMax = range.GetMax();
                                dMin.GetConvertValue(ref historyVal);
                                if (tzv != null) {
                                    historyVal = tzv.ConvertLocalToUTC(historyVal);
                                }
                                buffer += "\nRange min\t :" + GetFormattetText(historyVal, GetTooltipFormat());
                                dMax.GetConvertValue(ref historyVal);
                                if (tzv != null) {
                                    historyVal = tzv.ConvertLocalToUTC(historyVal);
                                }
                                buffer += "\nRange max\t :" + GetFormattetText(historyVal, GetTooltipFormat());
                                tzv = null;
                            }
                        }
                        break;
                }
                pToolTip.SetPosition(scaleData.GetMousePoint());
                pToolTip.SetTextColor(scale.GetForeColor());
                pToolTip.Enabled = true;
                pToolTip.ShowToolTip(buffer);
                scaleData.SetToolTipWindow(null, CScaleData.eToolTipType.ttInvalid);
            }
        }
        protected internal string GetTooltipFormat() {
            return m_TooltipFormat;
        }
        protected internal void SetTooltipFormat(string newValue) {
            m_TooltipFormat = newValue;
        }

        internal List<CTicksArray> GetTickList() {
            return m_TicksArray;
        }
        internal bool GetLogarithmic() {
            return m_State.IsSet((int)eState.sfLogarithmic);
        }
        internal void SetLogarithmic(bool value) {
            m_State.Set((int)eState.sfLogarithmic, value);
        }
        internal bool GetSideShifted() {
            return m_State.IsSet((int)eState.sfSideShifted);
        }
        internal void SetSideShifted(bool value) {
            m_State.Set((int)eState.sfSideShifted, value);
        }
        internal bool GetRotated() {
            return m_State.IsSet((int)eState.sfRotated);
        }
        internal void SetRotated(bool value) {
            m_State.Set((int)eState.sfRotated, value);
        }
        internal bool GetHorizontal() {
            return m_State.IsSet((int)eState.sfHorizontal);
        }
        internal void SetHorizontal(bool value) {
            m_State.Set((int)eState.sfHorizontal, value);
        }
        internal int GetHorizontalTextAlign() {
            return m_HTextAlign;
        }
        internal void SetHorizontalTextAlign(int value) {
            m_HTextAlign = value;
        }
        internal bool GetMirrored() {
            return m_State.IsSet((int)eState.sfMirrored);
        }
        internal void SetMirrored(bool value) {
            m_State.Set((int)eState.sfMirrored, value);
        }
        internal bool GetVertical() {
            return m_State.IsSet((int)eState.sfVertical);
        }
        internal void SetVertical(bool value) {
            m_State.Set((int)eState.sfVertical, value);
        }
        internal bool GetDrawText() {
            return m_State.IsSet((int)eState.sfDrawText);
        }
        internal void SetDrawText(bool value) {
            m_State.Set((int)eState.sfDrawText, value);
        }
        internal bool GetOvBar() {
            return m_State.IsSet((int)eState.sfDrawOVBar);
        }
        internal void SetOvBar(bool value) {
            m_State.Set((int)eState.sfDrawOVBar, value);
        }
        internal bool GetAutoGrid() {
            return m_State.IsSet((int)eState.sfAutoGrid);
        }
        internal void SetAutoGrid(bool value) {
            m_State.Set((int)eState.sfAutoGrid, value);
        }
        /// <summary>
        /// Example: text height 12 with text drawn gives 8*2/3... precisely (int)(12*2/3) = 8, so
        /// main 8, beside (int)(8*0.75) = 6 and divider 4. Without text the multiplier is 2: main
        /// 16, beside 24, divider 16. A computed height of zero leaves the previous heights
        /// unchanged.
        /// </summary>
        protected internal void CalcTicksSize(CRectEx rcBounds, double textHeight) {
            double multi = GetDrawText() ? 1 : 2;
            int height = ((int)(textHeight * 2.0 / 3.0)) * ((int)multi);
            if (height > 0) {
                m_Ticks.SetHeight(height);
                m_Ticks.SetHeightSub0((int)(height * BESIDE_RASTER_SIZE * multi));
                m_Ticks.SetHeightSub1((int)(height * DEVIDER_RASTER_SIZE * multi));
            }
        }
        protected internal string FormatTimeString(double dValue, string strFormat, double dataMin, bool absoluteTime) {
            return CFormatString.FormatTimeString(dValue, strFormat, dataMin, absoluteTime, true);
        }
        protected internal double GetDeltaRes() {
            return m_DeltaRes;
        }
        /// <summary>
        /// Only deltaRange is stored. SetIntervall later divides the pixel width by it.
        /// </summary>
        protected internal void SetDeltaRes(double scaleRes, double deltaRange) {
            double b;
            m_DeltaRes = b = deltaRange;
        }
        protected internal bool CheckDrawRange(double minRange, double maxRange, double tick) {
            // Round values because precision errors may occur
            // e.g. (41712.3 - 41712.300001) > 0
            tick = Math.Round(tick, 10);
            minRange = Math.Round(minRange, 10);
            maxRange = Math.Round(maxRange, 10);
            // Both ends are inclusive, so ticks exactly at the minimum or maximum are still drawn.
            if (tick >= minRange && tick <= maxRange) return true;

            return false;
        }
        /*****************************************************************
         *  function:  DrawOverviewBar
         *  input:		CTrendGraphics*, CRectEx, CScaleRange*, CScaleData*
         *	output:		none
         ***********************************************************/
        protected internal void DrawOverviewBar(CTrendGraphics pdc, CRectEx rcBound, CScaleRange range, CScaleData scaleData, ref CTrendStyle style) {

            // Draw sets this flag only when the overview rectangle has height and the bar is
            // enabled in scaleData.
            if (!GetOvBar()) {
                return;
            }

            CRectEx rect = rcBound.Clone();
            using (SolidBrush br = new SolidBrush(scaleData.GetOvBarBackColor())) {
                pdc.FillRectangle(br, rect.X, rect.Y, rect.Width, rect.Height);
            }

            using (Pen pen = new Pen(scaleData.GetForeColor())) {
                pen.DashStyle = DashStyle.Solid;
                pdc.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }

            // With a zero range difference, only the bar's background and frame are drawn.
            double d = 0;
            CVariantValue<double> dTemp = range.GetRangeDiff();
            dTemp.GetValue(ref d);
            if (d == 0)
                return;

            CRectEx rectBar = rect.Clone();
            int left, right;
            CMathLib mathLib = new CMathLib();
            // Time scales use the data-relative fractions and stop when the data range difference
            // is zero. Negative left offsets are raised to 0.
            if (m_bIsTimeScale) {
                double dtemp = 0;
                range.GetDataRangeDiff().GetConvertValue(ref dtemp);
                if (dtemp == 0)
                    return;
                left = mathLib.roundup(range.GetDataActRangeMin() * rect.Width);

                if (left < 0) {
                    left = 0;
                }
                right = mathLib.roundup(range.GetDataActRangeMax() * rect.Width);

                if (right > 0) {
                    right = 0;
                }
            }
            else {
                // Range fractions are multiplied by the bar width to give pixel offsets.
                left = mathLib.roundup(range.GetActualRangeMin() * rect.Width);
                right = mathLib.roundup(range.GetActualRangeMax() * rect.Width);
            }

            // Not mirrored, left is an offset from the left edge, and right is added to rect.Right
            // - 1, so it acts as an offset from the right edge. Mirrored, both offsets are applied
            // from the opposite edges.
            if (!GetMirrored()) {
                right += rect.Right - 1;
                rectBar.Left = left + rect.Left;
                rectBar.Right = right;
            }
            else {
                rectBar.Left = rect.Left - right;
                rectBar.Right = rect.Right - left - 1;
            }
            if (!GetVertical()) {
                rectBar.Left += 1;
            }
            rectBar.Top += 1;
            // A bar of positive width is filled. Otherwise a one-pixel line marks the range, at
            // the bar's right edge when it sits nearer the right end of the bounds and at Left + 1
            // otherwise, and only if that column lies inside the bar.
            if (rectBar.Right > rectBar.Left) {
                using (SolidBrush br = new SolidBrush(scaleData.GetOvBarRangeColor())) {
                    pdc.FillRectangle(br, rectBar.CloneAsRectangle());
                }
            }
            else {
                int barX = ((rectBar.Left - rcBound.Left) > (rcBound.Right - rectBar.Left)) ? rectBar.Right : rectBar.Left + 1;
                if (barX >= rectBar.Left && barX <= (rectBar.Left + rectBar.Width)) {
                    using (Pen pen = new Pen(scaleData.GetOvBarRangeColor())) {
                        pdc.DrawLine(pen, barX, rectBar.Top, barX, rectBar.Bottom - 1);
                    }
                }
            }
            CVariantValueRange rdv = range.GetDataRange();

            // The data-range marker is drawn only on non-time scales when enabled and the data
            // range is not null. It is a black horizontal line at mid height with 5-pixel end caps
            // when the two ends differ.
            if (scaleData.GetDataRangeEnabled() && ((!rdv.IsNull())) && (!m_bIsTimeScale)) {
                left = mathLib.roundup(range.GetDataRangeMin() * rect.Width);

                right = mathLib.roundup(range.GetDataRangeMax() * rect.Width);
                if (!GetMirrored()) {
                    left += rect.Left;
                    right += rect.Right;
                }
                else {
                    left = rect.Right - left;
                    right = rect.Left - right;
                }
                int midValue = rect.Top + (rect.Bottom - rect.Top) / 2;
                using (Pen pen = new Pen(Color.Black)) {
                    pdc.DrawLine(pen, left, midValue, right, midValue);
                    if (left!=right) {
                        pdc.DrawLine(pen, left, midValue - 2, left, midValue + 2);
                        pdc.DrawLine(pen, right, midValue - 2, right, midValue + 2);
                    }
                }
            }
        }
        /*****************************************************************
         *  function:  DrawLegend
         *  input:		CTrendGraphics*, CRectEx, CScaleRange*, CScaleData*
         *	output:		none
         ***********************************************************/
        protected internal void DrawLegend(CTrendGraphics pdc, CRectEx rcBound, CScaleRange range, CScaleData scaleData, CScalePosition position, ref CTrendStyle style) {
            // The legend needs both the legend setting and a font large enough for Draw to allow
            // text.
            if (!scaleData.GetScaleLegendEnabled()) {
                return;
            }
            if (!GetDrawText()) {
                return;
            }
            Font pFont = style.GetLogFont();
            SolidBrush br = new SolidBrush(scaleData.GetForeColor());

            CTrendStyle trendStyle = style;
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
            // Side-shifted scales align the legend text to the far vertical edge of each text box,
            // and the other scales to the near edge.
            if (GetSideShifted()) {
                sf.LineAlignment = StringAlignment.Far;
            }
            else {
                sf.LineAlignment = StringAlignment.Near;
            }
            sf.Alignment = StringAlignment.Center;
            string pLeftString = string.Empty;
            string pRightString = string.Empty;
            SizeF rc1 = new SizeF(0,0);
            SizeF rc2 = new SizeF(0,0);
            Rectangle ownRect = new Rectangle();
            MathMethods mathLib = new MathMethods();
            int top, left;


            // Edge texts appear only on time scales with the date visible. Mirrored scales swap
            // them so that each text stays at its matching end.
            bool bShowText = m_bIsTimeScale && scaleData.GetLegendDateVisible();
            if ((bShowText)) {
                if (!GetMirrored()) {
                    GetLegendEdgesText(ref pLeftString, ref pRightString, range, trendStyle, scaleData);
                }
                else {
                    GetLegendEdgesText(ref pRightString, ref pLeftString, range, trendStyle, scaleData);
                }
                rc1 = pdc.MeasureString(pLeftString, pFont);
                rc2 = pdc.MeasureString(pRightString, pFont);

            }
            SizeF rc3 = new SizeF(0,0);
            string pCenterString = scaleData.GetText();
            // Cleared on each draw. It is set again below only when the caption gets truncated.
            m_LegendToolText = "";

            rc3 = pdc.MeasureString(pCenterString, pFont);
            // Shortens the caption to its first i characters plus "..." one step at a time until
            // caption and edge texts fit or i reaches 0. Example: a 10-character caption first
            // tries its first 7 characters plus "...", then 6, and so on.
            int i = pCenterString.Length - 3;
            for (; rc3.Width + rc1.Width + rc2.Width > rcBound.Width && i > 0; i--) {
                pCenterString = pCenterString.Substring(0, i) + "...";
                rc3 = pdc.MeasureString(pCenterString, pFont);
            }

            Rectangle ownRectLeft, ownRectRight;
            if ((bShowText)) {
                // When everything fits, the edge texts are drawn at the left and right ends,
                // vertically centred by the height of the left text. Otherwise the edge texts are
                // dropped and the caption is truncated again against the full width alone.
                if (rc3.Width + (rc1.Width) + rc2.Width < rcBound.Width) {
                    ownRectLeft = new Rectangle();
                    ownRectRight = new Rectangle();
                    top = mathLib.RoundUp(rcBound.Top + ((rcBound.Height / 2) - ((rc1.Height) / 2)));
                    ownRectLeft.X = rcBound.Left;
                    ownRectLeft.Y = top;
                    ownRectLeft.Height = mathLib.RoundUp(rc1.Height);
                    ownRectLeft.Width = mathLib.RoundUp(rc1.Width);
                    pdc.DrawString(pLeftString, pFont, br, ownRectLeft, sf);
                    ownRectRight.X = rcBound.Right - mathLib.RoundUp(rc2.Width);
                    ownRectRight.Y = top;
                    ownRectRight.Height = mathLib.RoundUp(rc1.Height);
                    ownRectRight.Width = mathLib.RoundUp(rc2.Width);
                    pdc.DrawString(pRightString, pFont, br, ownRectRight, sf);


                }
                else {
                    pCenterString = scaleData.GetText();
                    rc3 = pdc.MeasureString(pCenterString, pFont);
                    i = pCenterString.Length - 3;
                    for (; rc3.Width > rcBound.Width && i > 0; i--) {
                        pCenterString = pCenterString.Substring(0, i) + "...";
                        rc3 = pdc.MeasureString(pCenterString, pFont);
                    }
                }
            }
            // A truncated caption stores its full text for the legend tooltip in DrawTooltip.
            if (pCenterString.Contains("...")) {
                m_LegendToolText = scaleData.GetText();
            }

            // Left and right alignment offset the caption by the edge text height plus half the
            // caption height. The default case centres the caption horizontally.
            switch (scaleData.GetTextAlign()) {
                case enumTextAlign.taLeft:
                    left = (int)(rcBound.Left + rc1.Height + (int)((int)rc3.Height / 2));
                    break;
                case enumTextAlign.taRight:
                    left = (int)(rcBound.Right - rc2.Height - (int)((int)rc3.Height / 2));
                    break;
                default:
                    left = (int)(rcBound.Left + rcBound.Width / 2 - (rc3.Width / 2));
                    break;
            }


            ownRect.X = left;
            ownRect.Height = mathLib.RoundUp(rc3.Height);
            ownRect.Width = mathLib.RoundUp(rc3.Width);
            ownRect.Y = mathLib.RoundUp(rcBound.Top + ((rcBound.Height / 2) - ((rc3.Height) / 2)));

            float angle = 0;
            // Rotated vertical scales turn the caption 180 degrees about its own centre. The
            // transform is saved and restored so that later drawing is not rotated.
            if (GetRotated() && GetVertical()) {
                angle = 180;
            }

            Matrix m = pdc.Transform;
            pdc.TranslateTransform(ownRect.X + ownRect.Width / 2, ownRect.Y + ownRect.Height / 2);
            pdc.RotateTransform(angle);
            pdc.TranslateTransform(-ownRect.X - ownRect.Width / 2, -ownRect.Y - ownRect.Height / 2);
            pdc.DrawString(pCenterString, pFont, br, ownRect, sf);
            pdc.Transform = m;
            br.Dispose();

        }
        protected internal void DrawScale(CTrendGraphics pdc, CRectEx rcBound, CScaleRange range, CRectEx lMargin, CRectEx rMargin, CScaleData scaleData, CScalePosition position, ref CTrendStyle style) {
            CRectEx rect = rcBound.Clone();

            // The axis line is omitted when the overview bar is shown. Otherwise it runs along the
            // bottom edge for side-shifted scales and along the top edge for the others.
            if (!GetOvBar()) {
                using (Pen pen = new Pen(scaleData.GetForeColor())) {
                    pen.DashStyle = DashStyle.Solid;
                    if (GetSideShifted()) {
                        pdc.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                    }
                    else {
                        pdc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                    }
                }
            }

            m_TicksArray = new List<CTicksArray>();	//alocating the new list of CTicksArray items

            // With auto grid the subclass derives the formats from the range and style. Otherwise
            // the label and tooltip formats come from scaleData.
            if (!GetAutoGrid()) {
                SetFormat(scaleData.GetGridTextFormat());
                SetTooltipFormat(scaleData.GetToolTipFormat()) ;
            }
            else {
                SetTextFormat(range, style);
            }
            // InitRaster runs before SetIntervall and CalcTicks, which read m_DeltaRes, m_MainGrid
            // and the scale values. Those fields change only through setters, and InitRaster is
            // the subclass hook called before them.
            InitRaster(rect, range, scaleData, position);
            if (!SetIntervall(rect.Width)) {
                return;
            }

            // Tick heights must be set before CalcTicks, which copies them into each tick entry.
            CalcTicksSize(rcBound, Math.Abs(style.GetTextStyle().GetHeight()));
            CalcTicks(pdc, rect, scaleData);
            DrawTicks(pdc, rect, scaleData.GetForeColor(), scaleData.GetOvBarEnabled());
            CalcTicksText(pdc, rect, lMargin.Width, rMargin.Width, ref style);
            DrawTicksText(pdc, ref style, scaleData.GetForeColor());
            // After a full pass both lists are released, so GetTickList returns null until the
            // next draw.
            if (m_pTTList != null) {
                m_pTTList.Clear();
                m_pTTList = null;
            }
            if (m_TicksArray != null) {
                m_TicksArray.Clear();
                m_TicksArray = null;
            }
        }
        /// <summary>
        /// Binary scales draw no ruler. A "0" is drawn at the left end and a "1" at the right end,
        /// each in a 12x12 box at the top or bottom edge depending on the side shift, in a size-8
        /// font, and rotated 90 degrees, or 180 when the region is rotated. The full caption
        /// becomes the legend tooltip text.
        /// </summary>
        private void DrawBinScale(CTrendGraphics pdc, CRectEx rcBound, CScaleRange range, CRectEx lMargin, CRectEx rMargin, CScaleData scaleData, CScalePosition position, ref CTrendStyle style) {
            GraphicsState myState = pdc.Save();
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
            sf.LineAlignment = StringAlignment.Far;
            sf.Alignment = StringAlignment.Center;
            CRectEx rect = rcBound.Clone();
            if (!GetOvBar()) {
                using (Pen pen = new Pen(scaleData.GetForeColor())) {
                    pen.DashStyle = DashStyle.Solid;
                    if (GetSideShifted()) {
                        pdc.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                    }
                    else {
                        pdc.DrawLine(pen, rect.Left, rect.Top + 1, rect.Right, rect.Top + 1);
                    }
                }
            }
            m_TicksArray = new List<CTicksArray>();//alocating the new list of CTicksArray items

            Font myFont = new Font(style.GetLogFont().FontFamily, 8);
            SolidBrush myBrush = new SolidBrush(scaleData.GetForeColor());
            Rectangle r1 = new Rectangle(rect.Left - 4, rect.Bottom - 13, 12, 12);
            Rectangle r2 = new Rectangle(rect.Right - 12, rect.Bottom - 13, 12, 12);
            if (!GetSideShifted()) {
                r1 = new Rectangle(rect.Left - 4, rect.Top, 12, 12);
                r2 = new Rectangle(rect.Right - 12, rect.Top, 12, 12);
            }
            // Each label rotates about the centre of its own box. The saved transform is restored
            // between the two labels so that the rotations do not accumulate.
            Matrix m = pdc.Transform;
            int o = (GetRotated()) ? 180 : 90;
            pdc.TranslateTransform(r1.X + r1.Width / 2, r1.Y + r1.Height / 2);
            pdc.RotateTransform(o);
            pdc.TranslateTransform(-r1.X - r1.Width / 2, -r1.Y - r1.Height / 2);
            pdc.DrawString("0", myFont, myBrush, r1, sf);
            pdc.Transform = m;
            pdc.TranslateTransform(r2.X + r2.Width / 2, r2.Y + r2.Height / 2);
            pdc.RotateTransform(o);
            pdc.TranslateTransform(-r2.X - r2.Width / 2, -r2.Y - r2.Height / 2);
            pdc.DrawString("1", myFont, myBrush, r2, sf);
            pdc.Transform = m;
            pdc.Restore(myState);
            m_LegendToolText = scaleData.GetText();
            myFont.Dispose();
            myBrush.Dispose();
        }

        /// <summary>
        /// Regions of 2 pixels or less in either dimension draw nothing. The time zone is stored
        /// first, because tooltips and subclass formatting read it.
        /// </summary>
        internal void Draw(CTrendScale scale, CTrendGraphics pdc, CScaleRegion region, CScaleRange range, CScaleData scaleData, CScalePosition position, TimeZoneInfo timeZoneInfo, ref CTrendStyle style) {
            CRectEx rectOrigin = region.GetRectOrigin();
            m_TimeZoneInfo = timeZoneInfo;

            if ((rectOrigin.Width <= 2) || (rectOrigin.Height <= 2)) {
                return;
            }

            CRectEx scaleRect = region.GetScaleRectOrigin();
            CRectEx ovbarRect = region.GetOverviewRectOrigin();
            // The overview bar is drawn only when its rectangle has height and scaleData enables
            // it.
            SetOvBar(((ovbarRect.Height) > 0) && (scaleData.GetOvBarEnabled()));
            CRectEx legendRect = region.GetLegendRectOrigin();
            CRectEx lMarginRect = region.GetLMarginRectOrigin();
            CRectEx rMarginRect = region.GetRMarginRectOrigin();

            // Vertical scales swap the left and right margin rectangles. Every layout shrinks the
            // scale, overview and legend widths by one pixel, and horizontal layouts also shrink
            // the overview height by one.
            if (position.IsVertical()) {
                lMarginRect = region.GetRMarginRectOrigin().Clone();
                rMarginRect = region.GetLMarginRectOrigin().Clone();
                scaleRect.Width -= 1;
                ovbarRect.Width -= 1;
                legendRect.Width -= 1;
            }
            else {
                scaleRect.Width -= 1;
                ovbarRect.Width -= 1;
                ovbarRect.Height -= 1;
                legendRect.Width -= 1;
            }
            CRectEx pBoundsLocal = region.GetScaleRectOrigin();

            pBoundsLocal.Top += rMarginRect.Height;
            pBoundsLocal.Bottom -= lMarginRect.Height;
            pBoundsLocal.Left += lMarginRect.Width;
            // Scales in the left or first group are side-shifted, so their ticks and labels face
            // upward from the bottom edge.
            SetSideShifted(position.GetGroup() == CScalePosition.eScaleGroup.sgLeft || position.GetGroup() == CScalePosition.eScaleGroup.sgFirst);
            SetRotated(region.GetRotated());
            SetHorizontal(scaleData.GetHorizontalText());
            SetMirrored(scaleData.GetMirrored());

            SetHorizontalTextAlign(scaleData.GetHorizontalTextAlign());
            SetAutoGrid(scaleData.GetAutoGrid());
            // A rotated region with a vertical scale inverts the mirror setting taken from
            // scaleData.
            if ((region.GetRotated()) && (position.IsVertical())) {
                SetMirrored(!GetMirrored());
            }


            if (position.IsVertical()) {
                SetVertical(true);
                int tHeight = region.Height;
                // All five rectangles get the same RotateTrans(90, region height, 0), so they stay
                // aligned with each other.
                scaleRect.RotateTrans(90, tHeight, 0);
                ovbarRect.RotateTrans(90, tHeight, 0);
                legendRect.RotateTrans(90, tHeight, 0);
                lMarginRect.RotateTrans(90, tHeight, 0);
                rMarginRect.RotateTrans(90, tHeight, 0);
            }
            else {
                SetVertical(false);
            }
            // Text, meaning labels and the legend, is drawn only when the absolute text height
            // exceeds 6. Otherwise CalcTicksSize doubles the tick heights.
            bool bDrawText = (Math.Abs(style.GetTextStyle().GetHeight()) > 6) ? true : false;
            SetDrawText(bDrawText);

            DrawOverviewBar(pdc, ovbarRect, range, scaleData, ref style);

            // Binary data replaces both the legend and the ruler with the 0/1 scale. The overview
            // bar above is drawn in both cases.
            if (!scaleData.GetBinary()) {
                DrawLegend(pdc, legendRect, range, scaleData, position, ref style);
                DrawScale(pdc, scaleRect, range, lMarginRect, rMarginRect, scaleData, position, ref style);
            }
            else {
                DrawBinScale(pdc, scaleRect, range, lMarginRect, rMarginRect, scaleData, position, ref style);
            }
        }

        /// <summary>
        /// The default leaves both strings unchanged. Overrides provide the texts for the two ends
        /// of a time-scale legend.
        /// </summary>
        protected internal virtual void GetLegendEdgesText(ref string pLeftString, ref string pRightString, CScaleRange range, CTrendStyle trendStyle, CScaleData scaleData) { }

        /// <summary>
        /// Called once per DrawScale pass, before the pixel interval and the ticks are calculated.
        /// </summary>
        protected internal abstract void InitRaster(CRectEx rcBound, CScaleRange range, CScaleData scaleData, CScalePosition position);
        /// <summary>
        /// Called only when auto grid is on. Otherwise the formats are taken from scaleData.
        /// </summary>
        protected internal abstract void SetTextFormat(CScaleRange range, CTrendStyle trendStyle);
        /// <summary>
        /// Formats tick labels with the text format and tooltip values with the tooltip format.
        /// </summary>
        protected internal abstract string GetFormattetText(double value, string formatString);
    }
}
