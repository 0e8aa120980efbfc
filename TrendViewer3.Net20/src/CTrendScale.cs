/*
 * Abstract base for one trend-chart axis. It owns the axis range, position, region, style, display
 * data and run-time flag bits, and turns each change of scale type into a matching formatter,
 * auxiliary-line object and format list. Derived classes supply the x- or y-specific parts through
 * CreateProjection, CreateAuxLine and GetScClass. Every conversion between pixels and values
 * builds a fresh projection from the curve rectangle and the current range, and Draw renders the
 * axis into a rotated memory surface before copying it to the target. Static tables and format
 * lists are shared by every scale and are filled by InitBasicTable and InitFormatList;
 * SetFormatList hands those lists to the style, so InitFormatList has to run first.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using LANTAVIA.Libraries;
using LANTAVIA.Libraries.TrendLib;
using LANTAVIA.Libraries.TrendLib.MfcLib;
using LANTAVIA.Libraries.CxSubjectObserver;
using LANTAVIA.Libraries.Core;
using LANTAVIA.Libraries.Core.Generic;
using TimeZoneInfo = LANTAVIA.Libraries.TrendLib.TimeZoneInfo;

namespace TrendViewer3.Net20
{
    #region class CTrendScale
    public abstract class CTrendScale : CTrendObiator
    {
        /// <summary>
        /// Smallest positive value used where a positive minimum is needed. SetTypeScale writes it
        /// as the range minimum when switching to logarithmic while the current minimum is zero or
        /// below, and Create uses it as the resolution of time scales.
        /// </summary>
        internal const double LOGMIN = 1e-6;
        /// <summary>
        /// Starts invalid; the first SetTypeScale call from this state neither clears the init flag
        /// nor raises ScaleTypeChanged.
        /// </summary>
        private enumScaleTypes m_Type = enumScaleTypes.tsInvalid;
        /// <summary>
        /// Replaced wholesale by SetRegion; GetRegion hands out clones, so callers cannot change
        /// this instance through the returned object.
        /// </summary>
        private CScaleRegion m_Region = new CScaleRegion();
        /// <summary>
        /// Rebuilt by CreateFormatter on each type change; Draw returns early and GetTickList
        /// returns null while it is null.
        /// </summary>
        private CScaleFormatter m_pFormatter;
        /// <summary>
        /// Created by the first SetTypeScale or InitAuxLines call; the public aux getters and
        /// setters check it for null, apart from GetAuxLineType.
        /// </summary>
        private CScaleAuxLine m_pAuxLine;
        private CTrendStyle m_Style = new CTrendStyle();
        private CScaleData m_Data = new CScaleData();
        private CScalePosition m_Position = new CScalePosition();
        /// <summary>
        /// Bit set indexed by eRtState values: out-of-range memory for follow mode, shared,
        /// drag-drop and XY-usable.
        /// </summary>
        private CBitmask m_RtState = new CBitmask();
        /// <summary>
        /// Number of active curves bound to this scale, kept at zero or above by SetCurveRef;
        /// together with the auto-visible flag it decides whether the scale is enabled.
        /// </summary>
        private int m_CurveCount;
        private short m_TextAngle;
        private bool m_bIsInit;
        /// <summary>
        /// Only stored and returned by GetMergeScale and SetMergeScale.
        /// </summary>
        private CTrendScale m_pMergeScale;


        /// <summary>
        /// Rows are looked up by the integer value of enumScaleTypes, as InitBasicTable does for
        /// tsTime, so the row order has to follow the enum order. InitBasicTable overwrites both
        /// ranges of the time row at run time.
        /// </summary>
        internal static s_BasicTableItem[] gXBasicTable = new s_BasicTableItem[]{
            new s_BasicTableItem( new CVariantValueRange(    0.0,       100.0       ), new CVariantValueRange(    -200.0,        200.0       ), 10, 2, 2 ),
            new s_BasicTableItem( new CVariantValueRange(    0.0,      3600.0       ), new CVariantValueRange(       0.0,       7200.0       ), 1,  2, 2 ),
            new s_BasicTableItem( new CVariantValueRange(     0.0001,   100.0       ), new CVariantValueRange(       0.0001,    1000.0       ), 10, 2, 2 ),
            new s_BasicTableItem( new CVariantValueRange(), new CVariantValueRange(), 3600, 2, 2 )
        };

        /// <summary>
        /// Same layout and values as the x table; InitBasicTable does not touch it, so its time row
        /// keeps the empty ranges given here.
        /// </summary>
        internal static s_BasicTableItem[] gYBasicTable = new s_BasicTableItem[]{
            new s_BasicTableItem( new CVariantValueRange(    0.0,       100.0       ), new CVariantValueRange(    -200.0,        200.0       ), 10, 2, 2 ),
            new s_BasicTableItem( new CVariantValueRange(    0.0,      3600.0       ), new CVariantValueRange(       0.0,       7200.0       ), 1,  2, 2 ),
            new s_BasicTableItem( new CVariantValueRange(     0.0001,   100.0       ), new CVariantValueRange(       0.0001,    1000.0       ), 10, 2, 2 ),
            new s_BasicTableItem( new CVariantValueRange(), new CVariantValueRange(), 3600, 2, 2 )
        };

        /// <summary>
        /// Indexed by the integer value of the scale type in SetTypeScale and InitAuxLines. Each
        /// row gives the gain and the default step handed to the auxiliary line for that type.
        /// </summary>
        internal static s_AuxLineTableItem[] AuxLineTable = new s_AuxLineTableItem[]{
                            // Gain, Step
            new s_AuxLineTableItem( 1,	                  10       ),
            new s_AuxLineTableItem( 3600,                 10       ),
            new s_AuxLineTableItem( 1,                    10       ),
            new s_AuxLineTableItem( 1.0 / 86400.0,	  3600       )
        };

        /// <summary>
        /// Visible to derived classes; every projection, tooltip and follow-mode calculation in
        /// this class reads its current range.
        /// </summary>
        internal protected CScaleRange m_Range = new CScaleRange();
        /// <summary>
        /// Tells x and y scales apart. SetXYUsable and SetXYScaleEnabled take effect only for y
        /// scales, and SetBinary ignores x scales.
        /// </summary>
        internal enum eClass : int
        {
            yScale = 0,
            xScale = 1,
        };

        /// <summary>
        /// Static lists shared by all scales. They stay null until InitFormatList runs, and
        /// SetFormatList passes them on as they are.
        /// </summary>
        private static CFormatList m_pDecimalFormat = null;
        private static CFormatList m_pATimeFormat = null;
        private static CFormatList m_pITimeFormat = null;
        private static CFormatList m_pAngleFormat = null;
        private static CFormatList m_pLogFormat = null;

        /// <summary>
        /// Bit positions inside m_RtState.
        /// </summary>
        private enum eRtState : int
        {
            rtOutOfCurRange = 0,
            rtIsShared = 1,
            rtDragDrop = 2,
            rtXYUsable = 3,
        };

        /// <summary>
        /// Implemented per axis class; InitAuxLines calls it whenever the line type changes.
        /// </summary>
        protected internal abstract CScaleAuxLine CreateAuxLine(enumAuxLineTyp type);
        /// <summary>
        /// Each call returns a new projection, which callers configure with CalcProjection before
        /// they use it.
        /// </summary>
        internal abstract CScaleProjection CreateProjection();
        internal abstract eClass GetScClass();

        /// <summary>
        /// Maps the scale type to a formatter object. Logarithmic scales share the decimal linear
        /// formatter, and Draw switches that formatter into log mode. Unknown types, tsInvalid
        /// included, also get the decimal formatter, so the result is never null. The formatter
        /// receives a back reference to this scale before it is returned.
        /// </summary>
        private CScaleFormatter CreateFormatter(enumScaleTypes type)
        {
            CScaleFormatter pFormatter = null;

            switch (type)
            {
                case enumScaleTypes.tsDecimal:
                    pFormatter = new CDecimalLinScale();
                    break;
                case enumScaleTypes.tsTime:
                    pFormatter = new CTimeScale();
                    break;
                case enumScaleTypes.tsAngle:
                    pFormatter = new CAngleScale();
                    break;
                case enumScaleTypes.tsLogarithmic:
                    pFormatter = new CDecimalLinScale();
                    break;
                default:
                    pFormatter = new CDecimalLinScale();
                    break;
            }

            pFormatter.SetTrendObiator(this);
            return pFormatter;
        }
        /// <summary>
        /// True when the current range minimum is above zero, which is the precondition for a log
        /// mapping; a minimum of 0 or -5 gives false.
        /// </summary>
        private bool CheckLogarithmic()
        {
            CVariantValue<double> curMin = m_Range.GetCurMin();
            double dCurMin = 0.0;
            curMin.GetValue(ref dCurMin);
            return dCurMin > 0.0;
        }
        /// <summary>
        /// The base accepts every type. An override can refuse one, and SetTypeScale then returns
        /// true without changing anything.
        /// </summary>
        protected internal virtual bool IsSupportedType(enumScaleTypes type)
        {
            return true;
        }


        /// <summary>
        /// Registers as object type otScale with the given instance id. The scale has no type,
        /// formatter or aux line until Create or SetTypeScale runs.
        /// </summary>
        internal CTrendScale(short instId) : base((int)enumObjectType.otScale, instId)
        {
            m_Type = enumScaleTypes.tsInvalid;
            m_pFormatter = null;
            m_pAuxLine = null;
            m_CurveCount = 0;
            m_TextAngle = 0;
            m_bIsInit = false;
            m_Data.SetBackColor(SystemColors.ButtonFace);
        }
        /// <summary>
        /// Drops only the formatter and aux line references; range, position and data objects stay
        /// in place.
        /// </summary>
        internal void Dispose()
        {
            m_pFormatter = null;
            m_pAuxLine = null;
        }
        internal bool Create(enumScaleTypes type, CScalePosition position)
        {
            return Create(type, position, string.Empty);
        }
        /// <summary>
        /// The type is set first so that formatter, aux line and format list exist before the
        /// position and flags are applied. Time scales get LOGMIN as their range resolution.
        /// m_TextAngle is still 0 here, so the style starts with escapement and orientation 0.
        /// Last, this scale registers with its position and range objects. The method always
        /// returns true.
        /// </summary>
        internal bool Create(enumScaleTypes type, CScalePosition position, string text)
        {
            SetTypeScale(type);
            m_Data.SetText(text);
            if (type == enumScaleTypes.tsTime)
            {
                CVariantValue<double> vMin = new CVariantValue<double>(LOGMIN);
                m_Range.SetRes(vMin);
            }
            SetPosition(position);
            SetXYScaleEnabled(true);
            m_Style.SetEscapement(m_TextAngle);
            m_Style.SetOrientation(m_TextAngle);

            m_Position.Register(this);
            m_Range.Register(this);


            return true;
        }
        internal void Update()
        {
        }

        internal bool IsTypeInvalid()
        {
            return m_Type == enumScaleTypes.tsInvalid;
        }
        internal bool IsTypeDecimal()
        {
            return m_Type == enumScaleTypes.tsDecimal;
        }
        internal bool IsTypeTime()
        {
            return m_Type == enumScaleTypes.tsTime;
        }
        internal bool IsTypeAngle()
        {
            return m_Type == enumScaleTypes.tsAngle;
        }
        internal bool IsTypeLogarithmic()
        {
            return m_Type == enumScaleTypes.tsLogarithmic;
        }

        /// <summary>
        /// Draws nothing without a formatter, when the scale is not both enabled and visible, or
        /// when the origin rectangle has no area. ValidateType runs first, so a logarithmic scale
        /// whose minimum is zero or below is drawn as decimal.
        /// </summary>
        internal void Draw(CTrendGraphics pdc)
        {
            if (m_pFormatter == null || !IsActive())
                return;

            ValidateType();

            CScalePosition position = GetPosition();

            CRectEx rect = m_Region.GetRectOrigin();
            if (rect.Width <= 0 || rect.Height <= 0)
                return;

            // Vertical scales are drawn as horizontal ones into a surface with swapped extents,
            // then turned by 270 degrees when copied out.
            int nAngle = 0;
            if (position.IsVertical())
            {
                rect.SwapBottomRight();
                nAngle = 270;
            }

            CRotateDC2 rotateDC = new CRotateDC2();

            rotateDC.Create(m_Region, rect, nAngle);

            SolidBrush sb = new SolidBrush(m_Data.GetBackColor());
            rotateDC.GetMemDC().FillRectangle(sb, rect.CloneAsRectangle());
            // The formatter of a logarithmic scale is the decimal one, so log mode has to be
            // switched on here before it draws.
            if (IsTypeLogarithmic())
                m_pFormatter.SetLogarithmic(true);

            m_pFormatter.Draw(this, rotateDC.GetMemDC(), m_Region, 
                                m_Range, m_Data, m_Position,
                                GetTimeZoneInfo() , ref m_Style);

            // Copies the formatter's tooltip format back into the data, so GetTooltip formats
            // values the same way as the drawn labels.
            m_Data.SetToolTipFormat(m_pFormatter.GetTooltipFormat());

            // Rotate transfers the drawn surface onto pdc; Dispose must come after it.
            rotateDC.Rotate(pdc);
            rotateDC.Dispose();

        }
        /// <summary>
        /// Changes the active-curve count by one and returns the new count; the old count is kept
        /// to detect the step from 0 to 1. Example: count 0 and active true give 1, and with
        /// auto-visible on IsAutoVisible is now true, so the scale is enabled and shown. Count 1
        /// and active false give 0, which disables the scale when auto-visible is set. A further
        /// deactivation at 0 is clamped back to 0.
        /// </summary>
        internal int SetCurveRef(bool active)
        {
            int retVal;

            retVal = m_CurveCount;
            m_CurveCount += (active == true) ? 1 : -1;
            if (m_CurveCount < 0)
                m_CurveCount = 0;

            if (m_CurveCount == 0 && m_Data.GetAutoVisible())
            {
                m_Data.SetEnabled(false);
            }
            else if (retVal == 0 && IsAutoVisible())
            {
                m_Data.SetEnabled(true);
                m_Data.SetVisible(true);
            }

            return m_CurveCount;
        }
        /// <summary>
        /// True only when auto-visible is on and at least one curve is active.
        /// </summary>
        internal bool IsAutoVisible()
        {
            if (!m_Data.GetAutoVisible())
                return false;

            return m_CurveCount > 0;

        }
        /// <summary>
        /// Uses the non-short-circuit &amp; of the enabled and visible flags.
        /// </summary>
        internal bool IsActive()
        {
            return (GetEnabled() & GetVisible());
        }
        internal CScaleRegion GetRegion()
        {
            return m_Region.GetClone();

        }
        /// <summary>
        /// Overwrites the time row of the static x table for all scales. The initial range becomes
        /// the hour before and after the current local time, and the full range the span between
        /// two fixed OLE automation dates. Calling it again re-centres the initial range on the new
        /// time.
        /// </summary>
        internal static void InitBasicTable()
        {
            DateTime now = System.DateTime.Now;
            DateTime min = now.AddMinutes(-60);
            DateTime max = now.AddMinutes(60);

            gXBasicTable[(int)enumScaleTypes.tsTime].initRange = new CVariantValueRange(min, max);

            DateTime s = DateTime.FromOADate(2);	// 01.01.1900 (Sybase)
            DateTime e = DateTime.FromOADate(73051);	// 01.01.2100 (Sybase)
            gXBasicTable[(int)enumScaleTypes.tsTime].range = new CVariantValueRange(s, e);


        }

        /// <summary>
        /// Fetches each format list singleton and configures it. This must run before any
        /// SetFormatList call, or the style receives null lists.
        /// </summary>
        internal static void InitFormatList()
        {
            m_pDecimalFormat = CDecimalFormatList.Exemplar();
            m_pDecimalFormat.Config();

            m_pATimeFormat = CTimeFormatList.Exemplar();
            m_pATimeFormat.Config();

            m_pITimeFormat = CITimeFormatList.Exemplar();
            m_pITimeFormat.Config();

            m_pAngleFormat = CAngleFormatList.Exemplar();
            m_pAngleFormat.Config();

            m_pLogFormat = CLogFormatList.Exemplar();
            m_pLogFormat.Config();
        }

        /// <summary>
        /// Falls back to decimal when the scale is logarithmic but its current minimum is zero or
        /// below. SetTypeScale then rebuilds the formatter, aux gain and step, and the format list.
        /// </summary>
        internal void ValidateType()
        {
            if (m_Type == enumScaleTypes.tsLogarithmic)
            {
                if (!CheckLogarithmic())
                    SetTypeScale(enumScaleTypes.tsDecimal);
            }
        }
        internal void SetColPosition(short value)
        {
            m_Position.SetPosInCol(value);

        }
        /// <summary>
        /// Returns the live position object, unlike GetPosition, which returns a clone.
        /// </summary>
        internal CScalePosition GetPositionPtr()
        {
            return m_Position;
        }
        internal enumStripChartsStyle GetStripCharts()
        {
            return m_Position.GetStripCharts();
        }
        internal void SetStripCharts(enumStripChartsStyle style)
        {
            m_Position.SetStripCharts(style);
        }
        /// <summary>
        /// Picks the static format list that matches the type. Time scales use the absolute or the
        /// interval list according to the absolute-time flag, logarithmic scales use the decimal
        /// list, and any other type leaves the style's list unchanged. m_Type must already hold the
        /// new type when this runs.
        /// </summary>
        internal void SetFormatList()
        {
            switch (GetTypeScale())
            {
                case enumScaleTypes.tsDecimal:
                    m_Style.SetFormatList(m_pDecimalFormat);
                    break;
                case enumScaleTypes.tsTime:
                    if (m_Data.GetAbsoluteTime())
                        m_Style.SetFormatList(m_pATimeFormat);
                    else
                        m_Style.SetFormatList(m_pITimeFormat);
                    break;
                case enumScaleTypes.tsAngle:
                    m_Style.SetFormatList(m_pAngleFormat);
                    break;
                case enumScaleTypes.tsLogarithmic:
                    m_Style.SetFormatList(m_pDecimalFormat);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// While follow mode is on, shifts the current range so its maximum meets the data maximum.
        /// Auto-follow switches follow mode on only on the step from inside to outside, which
        /// requires the previous out-of-range bit to be clear. Example: current max 100, data max
        /// 120, bit clear, auto-follow on; follow mode is set, the bit is set, and the range moves
        /// by 20. If the user then turns follow off, it stays off until the data max falls back
        /// inside the range and leaves it again.
        /// </summary>
        internal void HandleFollowMode()
        {
            Boolean bFollowMode = m_Data.GetFollowMode();
            Boolean bAutoFollowMode = m_Data.GetAutoFollowMode();

            if (!bFollowMode && !bAutoFollowMode)
                return;

            CVariantValueRange newRange = m_Range.GetCurRange();
            CVariantValueRange dataRange = m_Range.GetDataRange();
            CVariantValue<double> curMax = newRange.GetMax();
            CVariantValue<double> dataMax = dataRange.GetMax();

            Double dCurMax = 0.0;
            Double dDataMax = 0.0;

            curMax.GetConvertValue(ref dCurMax);
            dataMax.GetConvertValue(ref dDataMax);

            // With a default data range nothing moves and the out-of-range bit keeps its previous
            // value.
            if (m_Range.IsDataRangeDefault())
                return;

            bool bOutOfCurRange = (dCurMax < dDataMax);

            // Uses the non-short-circuit & on the two bools.
            if (!m_RtState.IsSet((int)eRtState.rtOutOfCurRange) & bAutoFollowMode)
            {
                if (bOutOfCurRange)
                    m_Data.SetFollowMode(true);
            }

            m_RtState.Set((int)eRtState.rtOutOfCurRange, bOutOfCurRange);

            if (m_Data.GetFollowMode())
            {
                curMax = new CVariantValue<double>(dCurMax);
                dataMax = new CVariantValue<double>(dDataMax);

                // Moves the range by the difference. When the data max lies below the current max,
                // the difference is negative and the range shifts back.
                m_Range.MoveCurRange(dataMax - curMax);
            }
        }
        /// <summary>
        /// Builds a projection for the given rectangle from the current range. The projection
        /// counts as rotated only when the region is both rotated and vertical.
        /// </summary>
        internal CScaleProjection CreateProjection(CRectEx rect)
        {
            CScaleRegion region = GetRegion();
            bool bRotated = (region.GetRotated() & region.GetVertical());


            CScaleProjection projection = CreateProjection();

            bool bMirrored = m_Data.GetMirrored();
            Boolean bIsLogarithmic = GetTypeScale() == enumScaleTypes.tsLogarithmic;

            projection.CalcProjection(rect, m_Range.GetCurRange(), bIsLogarithmic, bMirrored, bRotated);

            return projection;
        }
        internal CRectEx GetCurveRect()
        {
            return GetCurveRect(new CRectEx(0, 0, 0, 0));
        }
        /// <summary>
        /// Returns the area that values map into: the given rectangle if it is not empty, otherwise
        /// 0,0,100,100, with its extent along the scale axis taken from the region. Vertical scales
        /// use the top and bottom of the scale rectangle, or of the curve rectangle when the size
        /// is below 100 and strip charts are not drawn. Horizontal scales use the left and right of
        /// the scale rectangle.
        /// </summary>
        internal CRectEx GetCurveRect(CRectEx rect)
        {
            CScalePosition position = GetPosition();

            CRectEx retVal = new CRectEx(0, 0, 100, 100);
            if (!rect.IsEmpty)
            {
                retVal = rect;
            }

            if (position.IsVertical())
            {
                retVal.Top = m_Region.GetScaleRect().Top;
                retVal.Bottom = m_Region.GetScaleRect().Bottom;
                if (position.GetSize() < 100.0 && !position.IsDrawStripCharts())
                {
                    CRectEx curveRect = m_Region.GetCurveRect();
                    retVal.Top = curveRect.Top;
                    retVal.Bottom = curveRect.Bottom;
                }
            }
            else
            {
                retVal.Left = m_Region.GetScaleRect().Left;
                retVal.Right = m_Region.GetScaleRect().Right;
            }
            return retVal.Clone();
        }
        /// <summary>
        /// Converts a pixel to a value using a fresh projection over GetCurveRect and the current
        /// range. The value is written in every case; the return value only says whether the
        /// point's Y lies between the region's top and bottom.
        /// </summary>
        internal bool CalcScaleValue(Point point, ref CVariantValue<double> value)
        {
            bool bInside = true;
            CScaleRegion region = GetRegion();
            bool bRotated = (region.GetRotated() & region.GetVertical());
            CScaleProjection projection = CreateProjection();
            bool bMirrored = m_Data.GetMirrored();
            bool bLog = GetTypeScale() == enumScaleTypes.tsLogarithmic;

            projection.CalcProjection(GetCurveRect(), m_Range.GetCurRange(), bLog, bMirrored, bRotated);
            value = projection.PixelToValue(point);

            if (region.GetRotated())
            {
                if (point.Y < region.Top || point.Y > region.Bottom)
                    bInside = false;
            }
            else
            {
                if (point.Y < region.Top || point.Y > region.Bottom)
                    bInside = false;
            }

            projection = null;

            return bInside;
        }
        /// <summary>
        /// Maps a value to a pixel with the same projection setup as CalcScaleValue, and always
        /// returns true.
        /// </summary>
        internal bool CalcScalePoint(CVariantValue<double> value, ref Point point)
        {
            CScaleRegion region = GetRegion();
            bool bRotated = (region.GetRotated() & region.GetVertical());
            CScaleProjection projection = CreateProjection();
            bool bMirrored = m_Data.GetMirrored();
            bool bLog = GetTypeScale() == enumScaleTypes.tsLogarithmic;

            projection.CalcProjection(GetCurveRect(), m_Range.GetCurRange(), bLog, bMirrored, bRotated);
            point = projection.ValueToPixel(value);

            projection = null;

            return true;
        }
        /// <summary>
        /// Maps a value range to a rectangle with the same projection setup, and always returns
        /// true.
        /// </summary>
        internal bool CalcScaleRect(CVariantValueRange range, ref CRectEx rect)
        {
            CScaleRegion region = GetRegion();
            bool bRotated = (region.GetRotated() & region.GetVertical());
            CScaleProjection projection = CreateProjection();
            bool bMirrored = m_Data.GetMirrored();
            
            bool bLog = GetTypeScale()==enumScaleTypes.tsLogarithmic;

            projection.CalcProjection(GetCurveRect(), m_Range.GetCurRange(), bLog, bMirrored, bRotated);
            projection.RangeToRect(range, ref rect);

            projection = null;

            return true;
        }
        /// <summary>
        /// Converts a pixel length into a value distance. It projects the curve centre and a point
        /// offset by size in both X and Y, then subtracts the smaller value from the larger.
        /// Example: if the centre maps to 50 and the offset point to 45, the result is 5.
        /// </summary>
        internal CVariantValue<double> CalcRangeFromSize(int size)
        {
            CRectEx rect  =GetCurveRect();
            int midX = (rect.Left + rect.Right) / 2;
            int midY = (rect.Top + rect.Bottom) / 2;

            CVariantValue<double> p1 = new CVariantValue<double>((object)TypeCode.Empty);
            CVariantValue<double> p2 = new CVariantValue<double>((object)TypeCode.Empty);
            CalcScaleValue(new Point(midX + size, midY + size), ref p1);
            CalcScaleValue(new Point(midX, midY), ref p2);
            double dP1 = 0.0;
            double dP2 = 0.0;

            p1.GetValue(ref dP1);
            p2.GetValue(ref dP2);

            CVariantValue<double> size1 = new CVariantValue<double>(Math.Abs(dP1 - dP2));
            CVariantValue<double> size2 = new CVariantValue<double>((object)TypeCode.Empty);

            if (p1 > p2)
            {
                size2.SetConvertValue(p1 - p2);
            }
            else
            {
                size2.SetConvertValue(p2 - p1);
            }
            return size2;
        }
        internal bool GetIsInit()
        {
            return m_bIsInit;
        }
        internal void SetIsInit(bool value)
        {
            m_bIsInit = value;
        }
        /// <summary>
        /// Returns at once when the flag already has the requested value, so ScaleShareChanged
        /// fires only on a real change and only when setChange is true.
        /// </summary>
        internal void SetShared(bool shared, bool setChange)
        {
            if (m_RtState.IsSet((int)eRtState.rtIsShared) == shared)
                return;

            m_RtState.Set((int)eRtState.rtIsShared, shared);

            if (setChange)
                ScaleShareChanged();
        }
        internal bool GetDragDrop()
        {
            return m_RtState.IsSet((int)eRtState.rtDragDrop);
        }
        internal void SetDragDrop(bool enable)
        {
            m_RtState.Set((int)eRtState.rtDragDrop, enable);
        }
        internal bool GetXYUsable()
        {
            return m_RtState.IsSet((int)eRtState.rtXYUsable);
        }
        /// <summary>
        /// Only y scales can be marked usable; for x scales the bit is cleared whatever enable
        /// holds.
        /// </summary>
        internal void SetXYUsable(bool enable)
        {
            m_RtState.Set((int)eRtState.rtXYUsable, enable & GetScClass() == eClass.yScale);
        }
        internal bool GetBinary()
        {
            return m_Data.GetBinary();
        }
        /// <summary>
        /// X scales ignore this call. Turning binary on pins the full, current and data ranges to
        /// 0..1; turning it off keeps whatever ranges are set.
        /// </summary>
        internal void SetBinary(bool value)
        {
            if (GetScClass() == eClass.xScale)
                return;

            CVariantValueRange vRange = new CVariantValueRange();

            if (value)
            {
                vRange.SetMinMax(new CVariantValue<double>((double)0.0), new CVariantValue<double>((double)1.0));
                m_Range.SetRange(vRange);
                m_Range.SetCurRange(vRange);
                m_Range.SetDataRange(vRange);
            }

            m_Data.SetBinary(value);
        }
        internal CVariantValueRange GetCurRange()
        {
            return m_Range.GetCurRange();
        }
        /// <summary>
        /// A manual change of the current range ends follow mode, and SetFollowMode(false) also
        /// calls Refresh.
        /// </summary>
        internal void SetCurRange(CVariantValueRange range)
        {
            m_Range.SetCurRange(range);

            SetFollowMode(false);
        }
        internal CVariantValueRange GetDataRange()
        {
            return m_Range.GetDataRange();
        }
        internal void SetDataRange(CVariantValueRange range)
        {
            m_Range.SetDataRange(range);
        }
        /// <summary>
        /// Does nothing when the line already has the requested type. Otherwise a new line is
        /// created. If an old line existed, its style, count, start and step are copied over, and
        /// the gain is reset from AuxLineTable for the current scale type.
        /// </summary>
        internal void InitAuxLines(enumAuxLineTyp type)
        {
            if (m_pAuxLine != null && m_pAuxLine.GetTypeAuxLine() == type)
                return;

            CScaleAuxLine pAuxLineBuf = null;
            if (m_pAuxLine != null)
            {
                pAuxLineBuf = m_pAuxLine;
            }
            m_pAuxLine = CreateAuxLine(type);

            if (pAuxLineBuf != null)
            {
                CLineStyle ls = pAuxLineBuf.GetLineStyle();
                m_pAuxLine.SetLine(ls.GetStyle(), ls.GetWidth(), ls.GetColor());
                m_pAuxLine.SetCount(pAuxLineBuf.GetCount());
                m_pAuxLine.SetStart(pAuxLineBuf.GetStart());
                m_pAuxLine.SetStep(new CVariantValue<double>(pAuxLineBuf.GetStep()));

                m_pAuxLine.SetGain(new CVariantValue<double>(AuxLineTable[(int)m_Type].gain));

                pAuxLineBuf = null;
            }
        }
        /// <summary>
        /// Returns null while no formatter exists.
        /// </summary>
        internal List<CTicksArray> GetTickList()
        {
            if (m_pFormatter != null)
            {
                return m_pFormatter.GetTickList();
            }
            else
            {
                return null;
            }
        }
        internal void SetMousePoint(System.Drawing.Point newValue)
        {
            m_Data.SetMousePoint(newValue);
        }
        internal void SetToolTipWindow(CTooltip toolTip, CScaleData.eToolTipType type)
        {
            m_Data.SetToolTipWindow(toolTip, type);
        }
        internal int GetFontSize()
        {
            return m_Style.GetFontSize();
        }
        internal void SetFontSize(int fontSize)
        {
            m_Style.SetFontSize(fontSize);
        }
        internal void SetBackColor(Color newValue)
        {

            m_Data.SetBackColor(newValue);
        }
        internal void SetOvBarBackColor(Color newValue)
        {
            m_Data.SetOvBarBackColor(newValue);
        }
        internal void SetOvBarRangeColor(Color newValue)
        {
            m_Data.SetOvBarRangeColor(newValue);
        }
        internal void SetHorizontalText(bool enable)
        {
            m_Data.SetHorizontalText(enable);
        }
        internal void SetHorizontalTextAlign(int value)
        {
            m_Data.SetHorizontalTextAlign(value);
        }
        internal bool GetAutoVisible()
        {
            return m_Data.GetAutoVisible();
        }
        /// <summary>
        /// Turning auto-visible on recomputes the enabled and visible state from the curve count
        /// and raises ScVisibilityChanged. Turning it off only stores the flag and leaves the
        /// current state as it is.
        /// </summary>
        internal void SetAutoVisible(bool enable)
        {
            m_Data.SetAutoVisible(enable);

            if (!enable)
                return;

            if (m_CurveCount == 0)
            {
                m_Data.SetEnabled(false);
            }
            else
            {
                m_Data.SetEnabled(true);
                m_Data.SetVisible(true);
            }

            ScVisibilityChanged();
        }
        internal void SetAutoGrid(bool enable)
        {
            m_Data.SetAutoGrid(enable);
        }
        internal void SetOverviewBar(bool newValue)
        {
            m_Data.SetOvBarEnabled(newValue);
        }
        internal bool GetScaleLegend()
        {
            return m_Data.GetScaleLegendEnabled();
        }
        internal void SetScaleLegend(bool newValue)
        {
            m_Data.SetScaleLegendEnabled(newValue);
            Refresh();
        }
        internal bool GetDockingScale()
        {
            return m_Data.GetDockingScale();
        }
        internal void SetDockingScale(bool newValue)
        {
            m_Data.SetDockingScale(newValue);
        }
        /// <summary>
        /// Any style whose numeric value is above zero switches the curve button on.
        /// </summary>
        internal void SetCurveButton(enumCurveButtons style)
        {
            m_Data.SetCurveButton((int)style > 0);
        }
        /// <summary>
        /// Returns a new object that carries only the top and bottom factors.
        /// </summary>
        internal CRectSingle GetMarginFactor()
        {
            CRectSingle m = m_Data.GetMarginFactor();
            return new CRectSingle(m.GetTop(), m.GetBottom());
        }
        internal void SetMarginFactor(CRectSingle factor)
        {
            m_Data.SetMarginFactor(factor);
            Refresh();
        }
        internal CScalePosition.eScaleGroup GetGroup()
        {
            return m_Position.GetGroup();
        }
        internal void SetGroup(CScalePosition.eScaleGroup newValue)
        {
            m_Position.SetGroup(newValue);
        }
        internal short GetColumn()
        {
            return m_Position.GetCol();
        }
        internal void SetColumn(short newValue)
        {
            m_Position.SetCol(newValue);
        }
        internal short GetRow()
        {
            return m_Position.GetRow();
        }
        internal void SetRow(short newValue)
        {
            m_Position.SetRow(newValue);
        }
        internal double GetSize()
        {
            return m_Position.GetSize();
        }
        internal void SetSize(double newValue)
        {
            m_Position.SetSize(newValue);
        }
        /// <summary>
        /// Replaces the instance, unlike SetPosition, which copies values into the existing object.
        /// </summary>
        internal void SetRegion(CScaleRegion region)
        {
            m_Region = region;
        }
        internal void SetTrendRect(CRectEx trendRect)
        {
            m_Region.SetTrendRect(trendRect);
        }
        internal void SetCurveRect(CRectEx curveRect)
        {
            m_Region.SetCurveRect(curveRect);
        }
        internal void ShiftLeft()
        {
            m_Position.ShiftLeft();
        }
        internal void ShiftRight()
        {
            m_Position.ShiftRight();
        }
        internal void ShiftTop()
        {
            m_Position.ShiftTop();
        }
        internal void ShiftBottom()
        {
            m_Position.ShiftBottom();
        }
        internal double AddSize(double size)
        {
            return m_Position.AddSize(size);
        }
        internal double Inflate(double size)
        {
            return m_Position.Inflate(size);
        }
        internal double Deflate(double size)
        {
            return m_Position.Deflate(size);
        }
        /// <summary>
        /// A disabled scale is made invisible in the view instead of receiving the offset and size.
        /// </summary>
        internal void SetViewParameter(double offset, double percSize, short colShift)
        {
            if (GetEnabled())
                m_Position.SetViewParameter(offset, percSize, colShift);
            else
                m_Position.SetViewInvisible();
        }
        internal void SetViewSize(double size)
        {
            m_Position.SetViewSize(size);
        }
        /// <summary>
        /// Draws aux lines only for an active scale that has an aux line; a classic line with count
        /// 0 or a grid with step -1 draws nothing. The formatter's current ticks are passed on
        /// first, so the lines follow the last drawn tick layout. The rectangle is narrowed through
        /// GetCurveRect only when the scale's group bit is set in groupMask.
        /// </summary>
        internal void DrawAuxLine(CTrendGraphics pdc, CRectEx rect, CBitmask groupMask)
        {

            if (!(IsActive() & (m_pAuxLine != null)))
                return;

            if (((m_pAuxLine.GetTypeAuxLine() == enumAuxLineTyp.tlClassic) &&
                 (m_pAuxLine.GetCount() == 0))
                ||
                ((m_pAuxLine.GetTypeAuxLine() == enumAuxLineTyp.tlGrid) &&
                 (m_pAuxLine.GetStep() == -1.0))
               )
                return;

            if (m_pFormatter != null)
            {
                List<CTicksArray> List = m_pFormatter.GetTickList();
                m_pAuxLine.SetTicksArray(ref List);
            }

            CRectEx curveRect = rect;
            if (groupMask.IsSet((int)m_Position.GetGroup()))
                curveRect = GetCurveRect(rect);

            CScaleProjection projection;
            projection = CreateProjection(curveRect);
            m_pAuxLine.Draw(pdc, curveRect, m_Range, projection);
            projection = null;
        }
        internal Font GetLogFont()
        {
            return m_Style.GetLogFont();
        }
        internal void SetLogFont(Font newValue)
        {
            m_Style.SetLogFont(newValue);
        }
        internal CTrendScale GetMergeScale()
        {
            return m_pMergeScale;
        }
        internal void SetMergeScale(CTrendScale pScale)
        {
            m_pMergeScale = pScale;
        }
        internal int DataExchange(ref CSubject pSubject, CEventData eventId)
        {
            int code = eventId.EventId;

            return 0;
        }

        /// <summary>
        /// Builds tooltip text for the mouse point according to the tooltip type. Legend tips show
        /// the scale text, scale-data tips show the value under the point, and overview tips show a
        /// four-line summary; any other type gives an empty string.
        /// </summary>
        internal override string GetTooltip(Point pPoint)
        {

            // Horizontal scales lose one pixel of width. The last pixel column, at distance
            // Width-1 from the left, then maps to the maximum.
            CRectEx rect = m_Region.GetScaleRect();
            if (!m_Position.IsVertical())
                rect.Width -= 1;

            double retVal = 0.0;
            string buffer = string.Empty;

            switch (m_Data.GetToolTipType())
            {
                case CScaleData.eToolTipType.ttLegend:
                    buffer = m_Data.GetText();
                    break;

                case CScaleData.eToolTipType.ttScaleData:
                    if (m_Data.GetBinary())
                    {
                        buffer = m_Data.GetText();
                    }
                    else
                    {
                        CMathLib mathLib = new CMathLib();

                        int nDistanceCaptureLine;
                        double dist = 0.0;

                        // The distance is counted from the value minimum. Horizontally it runs
                        // from the left edge, or from the right edge when mirrored; vertically it
                        // runs from the bottom, or from the top when mirrored. Example: Top 0,
                        // Height 100, Bottom 100 and Y 30 give 70 unmirrored and 30 mirrored.
                        CRectEx tOrigRect = rect;

                        if (!m_Position.IsVertical())
                        {
                            if (GetMirrored())
                            {
                                nDistanceCaptureLine = mathLib.roundup(tOrigRect.Right - pPoint.X);
                            }
                            else
                            {
                                nDistanceCaptureLine = mathLib.roundup(pPoint.X - tOrigRect.Left);
                            }

                            dist = (double)tOrigRect.Width;
                        }
                        else
                        {
                            if (GetMirrored())
                            {
                                nDistanceCaptureLine = tOrigRect.Height + pPoint.Y - tOrigRect.Bottom;
                            }
                            else
                            {
                                nDistanceCaptureLine = tOrigRect.Top - pPoint.Y + tOrigRect.Height;
                            }

                            dist = (double)tOrigRect.Height;
                        }

                        // Linear example: min 0, max 100, width 200 and distance 50 give 0 +
                        // 50/200*100 = 25.
                        double dActualMin = 0.0;
                        m_Range.GetActualMin().GetConvertValue(ref dActualMin);

                        double dActualMax = 0.0;
                        m_Range.GetActualMax().GetConvertValue(ref dActualMax);

                        // The branch is chosen by CheckLogarithmic, which tests the current
                        // minimum rather than the scale type. The log branch interpolates between
                        // the safelog values of the bounds and maps the result back with Math.Exp.
                        if (CheckLogarithmic())
                        {
                            double dl1 = mathLib.safelog(dActualMin);
                            double dl2 = mathLib.safelog(dActualMax);
                            retVal = dl1 + ((double)nDistanceCaptureLine / dist) * (dl2 - dl1);
                            retVal = Math.Exp(retVal);

                        }
                        else
                        {
                            retVal = dActualMin + (double)nDistanceCaptureLine / dist * (dActualMax -
                                                                                            dActualMin);
                        }

                        if (IsTypeTime())
                        {
                            buffer = CFormatString.FormatTimeString(retVal, 
                                                                    m_Data.GetToolTipFormat(), 
                                                                    m_Range.GetDataRangeMin(), 
                                                                    m_Data.GetAbsoluteTime(), 
                                                                    true);
                        }
                        else if (IsTypeAngle())
                        {
                            buffer = CFormatString.GetAngleScaleText(retVal, 
                                                                    m_Data.GetToolTipFormat(), 
                                                                    m_Data.GetModulo360Degrees());
                                                                    
                        }
                        else
                        {
                            buffer = CFormatString.GetDecLinScaleText(retVal, 
                                                                    m_Data.GetToolTipFormat(), 
                                                                    IsTypeLogarithmic(), 
                                                                    m_Data.GetAutoGrid());
                        }

                    }
                    break;

                case CScaleData.eToolTipType.ttOverview:

                    if (m_Data.GetBinary())
                    {
                        buffer = "";
                    }
                    else
                    {
                        double dMin = 0;
                        double dMax = 0;
                        double dCurMin = 0;
                        double dCurMax = 0;

                        CVariantValue<double> min,max;
                        min = m_Range.GetDataMin();
                        max = m_Range.GetDataMax();

                        min.GetConvertValue(ref dMin);
                        max.GetConvertValue(ref dMax);

                        // The range lines use m_Range's min and max; the data lines use its data
                        // min and max.
                        min = m_Range.GetMin();
                        max = m_Range.GetMax();

                        min.GetConvertValue(ref dCurMin);
                        max.GetConvertValue(ref dCurMax);


                        // For time scales, all four values are converted from local time to UTC
                        // with the current zone before formatting.
                        if (IsTypeTime())
                        {
                            CTimeZoneValue zone = null;
                            zone = new CTimeZoneValue(TimeZoneInfo.CurrentTimeZone); ;
                            dMin = zone.ConvertLocalToUTC(dMin);
                            dMax = zone.ConvertLocalToUTC(dMax);
                            dCurMin = zone.ConvertLocalToUTC(dCurMin);
                            dCurMax = zone.ConvertLocalToUTC(dCurMax);
                            zone = null;

                        }

                        if (IsTypeTime())
                        {
                            // Each line carries a tab-separated label, and lines after the first
                            // start with a newline.
                            buffer = "Data min\t :" + CFormatString.FormatTimeString(dMin, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        m_Range.GetDataRangeMin(), 
                                                                                        m_Data.GetAbsoluteTime(), 
                                                                                        true);
                            buffer += "\nData max\t :" + CFormatString.FormatTimeString(dMax, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        m_Range.GetDataRangeMin(), 
                                                                                        m_Data.GetAbsoluteTime(), 
                                                                                        true);
                            buffer += "\nRange min\t :" + CFormatString.FormatTimeString(dCurMin, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        m_Range.GetDataRangeMin(), 
                                                                                        m_Data.GetAbsoluteTime(), 
                                                                                        true);
                            buffer += "\nRange max\t :" + CFormatString.FormatTimeString(dCurMax, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        m_Range.GetDataRangeMin(), 
                                                                                        m_Data.GetAbsoluteTime(), 
                                                                                        true);
                        }
                        else if (IsTypeAngle())
                        {
                            buffer = "Data min\t :" + CFormatString.GetAngleScaleText(dMin, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        m_Data.GetModulo360Degrees());
                            buffer += "\nData max\t :" + CFormatString.GetAngleScaleText(dMax, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        m_Data.GetModulo360Degrees());
                            buffer += "\nRange min\t :" + CFormatString.GetAngleScaleText(dCurMin, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        m_Data.GetModulo360Degrees());
                            buffer += "\nRange max\t :" + CFormatString.GetAngleScaleText(dCurMax, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        m_Data.GetModulo360Degrees());
                        }
                        else
                        {
                            buffer = "Data min\t :" + CFormatString.GetDecLinScaleText(dMin, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        IsTypeLogarithmic(), 
                                                                                        m_Data.GetAutoGrid());
                            buffer += "\nData max\t :" + CFormatString.GetDecLinScaleText(dMax, 
                                                                                        m_Data.GetToolTipFormat(),
                                                                                        IsTypeLogarithmic(), 
                                                                                        m_Data.GetAutoGrid());
                            buffer += "\nRange min\t :" + CFormatString.GetDecLinScaleText(dCurMin, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        IsTypeLogarithmic(), 
                                                                                        m_Data.GetAutoGrid());
                            buffer += "\nRange max\t :" + CFormatString.GetDecLinScaleText(dCurMax, 
                                                                                        m_Data.GetToolTipFormat(), 
                                                                                        IsTypeLogarithmic(), 
                                                                                        m_Data.GetAutoGrid());
                        }
                        
                    }
                    break;
                default:
                    break;
            }

            return buffer;
        
        }


        internal virtual void ResetState()
        {
            return;
        }
        /// <summary>
        /// Base rule: a scale of the same class docks; the matrix is not consulted here.
        /// </summary>
        internal virtual bool IsDockingScale(CTrendScale scale, CTrendScaleGroups matrix)
        {
            return (GetScClass() == scale.GetScClass());
        }
        internal virtual bool IsInnerScale(CTrendScaleGroups groups)
        {
            return groups.IsInner(GetPosition());
        }
        internal virtual bool IsValidPosition(CScalePosition position, CTrendScaleGroups groups)
        {
            return true;
        }
        /// <summary>
        /// The base has no time zone: it returns null and empty names, and SetTimeZoneName reports
        /// false.
        /// </summary>
        internal virtual TimeZoneInfo GetTimeZoneInfo()
        {
            return null;
        }
        internal virtual void SetTimeZoneInfo(TimeZoneInfo newValue)
        {
            return;
        }
        internal virtual string GetTimeZoneName()
        {
            return string.Empty;
        }
        internal virtual bool SetTimeZoneName(string timeZoneValue)
        {
            return false;
        }

        public enumScaleTypes GetTypeScale()
        {
            return m_Type;
        }
        /// <summary>
        /// Returns true in every path, including when the type is unchanged or refused. A
        /// logarithmic target whose minimum is zero or below first gets LOGMIN as minimum. Then the
        /// formatter is rebuilt, m_Type is set, and an aux line is created if missing and given the
        /// gain and step of the new type. ResetState runs while not initialized, the format list
        /// follows the new type, and ScaleTypeChanged fires only when a valid type existed before.
        /// </summary>
        public bool SetTypeScale(enumScaleTypes type)
        {
            // The non-short-circuit | calls IsSupportedType even when the type is unchanged.
            if (m_Type == type | !IsSupportedType(type))
                return true;

            bool bOldType = (m_Type != enumScaleTypes.tsInvalid);

            if (bOldType)
                SetIsInit(false);

            if (type == enumScaleTypes.tsLogarithmic && !CheckLogarithmic())
            {
                CVariantValue<double> vMin = new CVariantValue<double>(LOGMIN);
                m_Range.SetMin(vMin);
            }
            m_pFormatter = null;
            m_pFormatter = CreateFormatter(type);
            m_Type = type;

            if (m_pAuxLine == null)
                InitAuxLines(enumAuxLineTyp.tlClassic);

            // Gain and step are reset from the table on each type change, replacing any step the
            // user set earlier.
            m_pAuxLine.SetGain(new CVariantValue<double>(AuxLineTable[(int)type].gain));
            m_pAuxLine.SetStep(new CVariantValue<double>(AuxLineTable[(int)type].step));

            if (!GetIsInit())
                ResetState();

            SetFormatList();

            if (bOldType)
                ScaleTypeChanged();

            Refresh();

            return true;
        }
        /// <summary>
        /// Returns a clone, so edits by the caller do not move the scale; SetPosition applies them.
        /// </summary>
        public CScalePosition GetPosition()
        {
            return m_Position.GetClone();
        }
        /// <summary>
        /// Copies the fields one by one into the existing object, so the instance registered in
        /// Create stays in place.
        /// </summary>
        public void SetPosition(CScalePosition position)
        {
            m_Position.SetGroup(position.GetGroup());
            m_Position.SetCol(position.GetCol());
            m_Position.SetRow(position.GetRow());
            m_Position.SetPosInCol(position.GetPosInCol());
            m_Position.SetSize(position.GetSize());
        }
        public bool GetShared()
        {
            return m_RtState.IsSet((int)eRtState.rtIsShared);
        }
        public void SetShared(bool shared)
        {
            SetShared(shared, true);
        }
        public int GetPriority()
        {
            return m_Data.GetPriority();
        }
        /// <summary>
        /// Raises PriorityScaleChanged only when the value actually changes.
        /// </summary>
        public void SetPriority(int priority)
        {
            if (m_Data.GetPriority() == priority)
                return;

            m_Data.SetPriority(priority);
            PriorityScaleChanged();
        }
        public bool GetAutoCapture()
        {
            return m_Data.GetAutoCapture();
        }
        public void SetAutoCapture(bool capture)
        {
            if (m_Data.GetAutoCapture() == capture)
                return;

            m_Data.SetAutoCapture(capture);
        }
        public CScaleRange GetRange()
        {
            return m_Range;
        }
        public void SetRange(CScaleRange scaleRange)
        {
        }
        public double GetRes()
        {
            CVariantValue<double> retVal = this.m_Range.GetRes();
            
            double res=0;
            retVal.GetValue(ref res);
            return res;
        }

        public void SetRes(double res)
        {
            m_Range.SetRes(new CVariantValue<double>(res));
        }

        /// <summary>
        /// Does nothing unless auto-capture is on. The change is reported with the current range
        /// before m_Range.Capture runs, and Refresh follows.
        /// </summary>
        public void Capture()
        {
            if (m_Data.GetAutoCapture() == true)
            {
                ScCurRangeChanged(m_Range.GetCurRange());
                m_Range.Capture();
                Refresh();
            }
        }
        public enumAuxLineTyp GetAuxLineType()
        {
            return m_pAuxLine.GetTypeAuxLine();
        }
        /// <summary>
        /// The aux line keeps its style, count, start and step across the type change, as
        /// InitAuxLines copies them.
        /// </summary>
        public void SetAuxLineType(enumAuxLineTyp type)
        {
            InitAuxLines(type);
            Refresh();
        }
        public CLineStyle GetAuxLineStyle ()
        {
            if (m_pAuxLine == null)
                return null;

            return m_pAuxLine.GetLineStyle();
        }
        public void SetAuxLineStyle(CLineStyle lineStyle)
        {
        }
        /// <summary>
        /// Returns 0.0 while no aux line exists.
        /// </summary>
        public double GetAuxStart()
        {
            if (this.m_pAuxLine == null)
                return 0.0;

            CVariantValue<double> retVal = m_pAuxLine.GetStart();

            double res=0;
            retVal.GetValue(ref res);
            
            return res;
        }
        public void SetAuxStart(double newValue)
        {
            if (m_pAuxLine != null)
                m_pAuxLine.SetStart(new CVariantValue<double>(newValue));
            Refresh();
        }
        /// <summary>
        /// Returns 1.0 while no aux line exists; GetAuxCount returns 0 in the same case.
        /// </summary>
        public double GetAuxStep()
        {
            if (m_pAuxLine == null)
                return 1.0;

            return m_pAuxLine.GetStep();
        }
        public void SetAuxStep(double newValue)
        {
            if (m_pAuxLine != null)
                m_pAuxLine.SetStep(new CVariantValue<double>(newValue));
            Refresh();
        }
        public int GetAuxCount()
        {
            if (m_pAuxLine == null)
                return 0;

            return (int)m_pAuxLine.GetCount();
        }
        public void SetAuxCount(int newValue)
        {
            if (m_pAuxLine != null)
                m_pAuxLine.SetCount((int)newValue);
            Refresh();
        }
        public bool GetEnabled()
        {
            return m_Data.GetEnabled();
        }
        /// <summary>
        /// Ignored while auto-visible is on, because the curve count then controls the state;
        /// SetVisible follows the same rule.
        /// </summary>
        public void SetEnabled(bool enable)
        {
            if (m_Data.GetAutoVisible())
                return;

            m_Data.SetEnabled(enable);
            ScVisibilityChanged();
        }
        public bool GetVisible()
        {
            return m_Data.GetVisible();
        }
        public void SetVisible(bool visible)
        {
            if (m_Data.GetAutoVisible())
                return;

            m_Data.SetVisible(visible);
            ScVisibilityChanged();
        }
        public bool GetMirrored()
        {
            return m_Data.GetMirrored();
        }
        public void SetMirrored(bool newValue)
        {
            m_Data.SetMirrored(newValue);
            Refresh();
        }
        public bool GetInteractive()
        {
            return m_Data.GetInteractive();
        }
        public void SetInteractive(bool newValue)
        {
            m_Data.SetInteractive(newValue);
        }
        public bool GetRangeMoveOnly()
        {
            return m_Data.GetRangeMoveOnly();
        }
        public void SetRangeMoveOnly(bool newValue)
        {
            m_Data.SetRangeMoveOnly(newValue);
        }
        public bool GetAbsoluteTime()
        {
            return m_Data.GetAbsoluteTime();
        }
        /// <summary>
        /// The format list is picked again, because time scales choose between the absolute and
        /// interval lists by this flag.
        /// </summary>
        public void SetAbsoluteTime(bool newValue)
        {
            m_Data.SetAbsoluteTime(newValue);
            SetFormatList();
            Refresh();
        }
        public bool GetModulo360Degrees()
        {
            return m_Data.GetModulo360Degrees();
        }
        public void SetModulo360Degrees(bool newValue)
        {
            m_Data.SetModulo360Degrees(newValue);
            Refresh();
        }

        public bool GetFollowMode()
        {
            return m_Data.GetFollowMode();
        }
        /// <summary>
        /// Turning follow mode on applies it at once through HandleFollowMode; turning it off
        /// leaves the range where it is.
        /// </summary>
        public void SetFollowMode(bool newValue)
        {
            m_Data.SetFollowMode(newValue);

            if (newValue)
                HandleFollowMode();

            Refresh();

        }
        public bool GetAutoFollowMode()
        {
            return m_Data.GetAutoFollowMode();
        }
        public void SetAutoFollowMode(bool newValue)
        {
            m_Data.SetAutoFollowMode(newValue);
        }
        public bool GetFollowModeButton()
        {
            return m_Data.GetFollowModeButton();
        }
        public void SetFollowModeButton(bool visible)
        {
            m_Data.SetFollowModeButton(visible);
            Refresh();
        }
        public bool GetDataRangeEnabled()
        {
            return m_Data.GetDataRangeEnabled();
        }
        public void SetDataRangeEnabled(bool newValue)
        {
            m_Data.SetDataRangeEnabled(newValue);
        }
        public bool GetXYScaleEnabled()
        {
            return m_Data.GetXYScaleEnabled();
        }
        /// <summary>
        /// Only y scales store this flag; for x scales the call has no effect.
        /// </summary>
        public void SetXYScaleEnabled(bool newValue)
        {
            if (GetScClass() == eClass.yScale)
                m_Data.SetXYScaleEnabled(newValue);
        }
        public double GetMainGrid()
        {
            return m_Data.GetMainGrid();
        }
        public void SetMainGrid(double grid)
        {
            m_Data.SetMainGrid(grid);
            Refresh();
        }
        public int GetSecGrid()
        {
            return m_Data.GetSecGrid();
        }
        public void SetSecGrid(int grid)
        {
            m_Data.SetSecGrid(grid);
            Refresh();
        }
        public int GetDivGrid()
        {
            return m_Data.GetDivGrid();
        }
        public void SetDivGrid(int grid)
        {
            m_Data.SetDivGrid(grid);
            Refresh();
        }
        public string GetGridTextFormat()
        {
            return m_Data.GetGridTextFormat();
        }
        public void SetGridTextFormat(string format)
        {
            m_Data.SetGridTextFormat(format);
            Refresh();
        }
        public string GetToolTipFormat()
        {
            return m_Data.GetToolTipFormat();
        }
        public void SetToolTipFormat(string format)
        {
            m_Data.SetToolTipFormat(format);
            Refresh();
        }
        public string GetEdgeTextFormat()
        {
            return m_Data.GetEdgeTextFormat();
        }
        public void SetEdgeTextFormat(string format)
        {
            m_Data.SetEdgeTextFormat(format);
            Refresh();
        }
        public string GetText()
        {
            return m_Data.GetText();
        }
        public void SetText(string newValue)
        {
            m_Data.SetText(newValue);
            Refresh();
        }
        public Color GetForeColor()
        {
            return m_Data.GetForeColor();
        }
        public void SetForeColor(Color newValue)
        {
            m_Data.SetForeColor(newValue);
            Refresh();
        }
        public double GetMarginFactor(int index)
        {
            return m_Data.GetMarginFactor(index);
        }
        public void SetMarginFactor(enumMargins index, double factor)
        {
            m_Data.SetMarginFactor(index, factor);
            Refresh();
        }
        /// <summary>
        /// Wraps the pixel coordinates into variant values. The result comes from CalcScalePoint,
        /// which always returns true.
        /// </summary>
        public bool CalculatePoint(double value, ref CVariantValue<int> pX, ref CVariantValue<int> pY)
        {
            Point tpPt;
            tpPt = new Point();

            CVariantValue<double> vd = new CVariantValue<double>(value);
            bool retVal = CalcScalePoint(vd, ref tpPt);

            pX = new CVariantValue<int>(tpPt.X);
            pY = new CVariantValue<int>(tpPt.Y);

            return retVal;
        }
        /// <summary>
        /// Returns whether the point's Y lies within the region; pValue is set either way.
        /// </summary>
        public bool CalculateValue(int x, int y, ref CVariantValue<double> pValue)
        {

            Point pt = new Point(x, y);
            CVariantValue<double> value = new CVariantValue<double>((object)TypeCode.Empty);

            bool retVal = CalcScaleValue(pt, ref value);

            
            pValue = value;

            return retVal;
        }

        public string FormatDataString(double vValue)
        {
            return string.Empty;
        }
        public enumTextAlign GetTextAlign()
        {
            return m_Data.GetTextAlign();
        }
        public void SetTextAlign(enumTextAlign newValue)
        {
            m_Data.SetTextAlign(newValue);
        }
        public bool GetLegendDateVisible()
        {
            return m_Data.GetLegendDateVisible();
        }
        public void SetLegendDateVisible(bool newValue)
        {
            m_Data.SetLegendDateVisible(newValue);
        }
        /// <summary>
        /// The index is the instance id given to the constructor.
        /// </summary>
        public short GetIndex()
        {
            return this.GetInstId();
        }
        public void SetIndex(short index)
        {
        }

    }
    #endregion
}
