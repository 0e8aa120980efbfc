// Stand-in for the curve, data, scale, range, line-style and symbol objects of the native
// TrendViewer ActiveX control (TRENDVIEWERLib interop interfaces).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TRENDVIEWERLib;

namespace TrendViewer
{
    public class TrendCurve : TVCurve
    {
        internal TrendScale XScale, YScale;

        internal TrendCurve(Control owner) { Data = new TrendData(owner); }

        public object Data { get; }
        public object LineStyle { get; } = new TrendLineStyle();
        public object Symbol { get; } = new TrendSymbol();
        /// <summary>A symbol is drawn on every SymbolStep-th point (0 or 1: every point).</summary>
        public int SymbolStep { get; set; }
        public int Moveable { get; set; }
        public int Enabled { get; set; } = 1;

        internal void Draw(Graphics g)
        {
            var data = (TrendData)Data;
            int n = Math.Min(data.X.Count, data.Y.Count);
            if (n == 0) return;
            var pts = new PointF[n];
            for (int i = 0; i < n; i++) pts[i] = new PointF(XScale.ToPixel(data.X[i]), YScale.ToPixel(data.Y[i]));
            var style = (TrendLineStyle)LineStyle;
            using (var pen = new Pen(ColorTranslator.FromOle((int)style.Color), Math.Max((short)1, style.width)))
            {
                if (n > 1) g.DrawLines(pen, pts);
                if (((TrendSymbol)Symbol).value != 0)
                    for (int i = 0; i < n; i += Math.Max(1, SymbolStep)) g.DrawRectangle(pen, pts[i].X - 2, pts[i].Y - 2, 4, 4);
            }
        }

        /// <summary>
        /// These members throw NotSupportedException in this stub, whereas the native control
        /// carries them out.
        /// </summary>
        public void Capture() => throw new NotSupportedException();
        public int get_AuxVisible(short index) => throw new NotSupportedException();
        public void set_AuxVisible(short index, int p1) => throw new NotSupportedException();
        public object get_StateStyle(int idx) => throw new NotSupportedException();
        public void set_StateStyle(int idx, object p1) => throw new NotSupportedException();
    }

    /// <summary>The x and y values of a curve; status values are not kept (nothing reads them back).</summary>
    public class TrendData : TVData
    {
        private readonly Control owner;
        internal readonly List<double> X = new List<double>(), Y = new List<double>();

        internal TrendData(Control owner) { this.owner = owner; }

        public int AddXData(ref object xValues, int dataCount) => Put(X, X.Count, xValues, dataCount);
        public int AddYData(ref object yValues, ref object status, int bAddStatus, int dataCount) => Put(Y, Y.Count, yValues, dataCount);
        public int ReplaceXData(int start, ref object xValues, int dataCount) => Put(X, start, xValues, dataCount);
        public int ReplaceYData(int start, ref object yValues, ref object status, int bAddStatus, int dataCount) => Put(Y, start, yValues, dataCount);
        public void DeleteData() { X.Clear(); Y.Clear(); owner.Invalidate(); }
        public int GetXDataCount() => X.Count;
        public int GetYDataCount() => Y.Count;

        /// <summary>Writes the first dataCount values of the array from position start on, appending past the end.</summary>
        private int Put(List<double> list, int start, object values, int dataCount)
        {
            var a = (Array)values;
            for (int i = 0; i < dataCount; i++)
            {
                double v = Convert.ToDouble(a.GetValue(i));
                if (start + i < list.Count) list[start + i] = v; else list.Add(v);
            }
            owner.Invalidate();
            return dataCount;
        }

        /// <summary>
        /// Searching, reading back, range queries and file load/save throw NotSupportedException
        /// here, unlike the native control.
        /// </summary>
        public int FindFirstXValue(double xValue, double tolerance) => throw new NotSupportedException();
        public int FindFirstYValue(double yValue, double tolerance) => throw new NotSupportedException();
        public int FindNextXValue(int start, double xValue, double tolerance) => throw new NotSupportedException();
        public int FindNextYValue(int start, double yValue, double tolerance) => throw new NotSupportedException();
        public int GetDataRange(ref object pXMin, ref object pXMax, ref object pYMin, ref object pYMax) => throw new NotSupportedException();
        public int GetXData(int start, ref object pXValues, int dataCount) => throw new NotSupportedException();
        public int GetYData(int start, ref object pYValues, ref object pStatus, int bGetStatus, int dataCount) => throw new NotSupportedException();
        public int LoadXData(int fileHandle) => throw new NotSupportedException();
        public int LoadYData(int fileHandle) => throw new NotSupportedException();
        public int SaveXData(int fileHandle) => throw new NotSupportedException();
        public int SaveYData(int fileHandle) => throw new NotSupportedException();
    }

    public class TrendRange : TVRange
    {
        private readonly Control owner;
        private double min, max = 100, actualMin, actualMax = 100;

        internal TrendRange(Control owner) { this.owner = owner; }

        public double Min { get => min; set { min = value; owner.Invalidate(); } }
        public double Max { get => max; set { max = value; owner.Invalidate(); } }
        /// <summary>The part of the range that is shown.</summary>
        public double ActualMin { get => actualMin; set { actualMin = value; owner.Invalidate(); } }
        public double ActualMax { get => actualMax; set { actualMax = value; owner.Invalidate(); } }
    }

    public class TrendLineStyle : TVLineStyle
    {
        public uint Color { get; set; }
        public short width { get; set; } = 1;
    }

    public class TrendSymbol : TVSymbol
    {
        /// <summary>0: no symbol</summary>
        public int value { get; set; }
    }

    /// <summary>What the x and y scales share: range, grid and the value/pixel mapping.</summary>
    public abstract class TrendScale
    {
        protected readonly TrendViewerControl owner;
        private readonly bool vertical;

        protected TrendScale(TrendViewerControl owner, bool vertical)
        {
            this.owner = owner;
            this.vertical = vertical;
            Range = new TrendRange(owner);
        }

        public object Range { get; set; }
        public string Text { get; set; } = "";
        public double MainGrid { get; set; }
        /// <summary>printf style ("%.1f") or, for times, "%H:%M".</summary>
        public string GridTextFormat { get; set; }
        public int Visible { get; set; } = 1;
        public int Interactive { get; set; } = 1;
        public double Res { get; set; }
        protected virtual Color TextColor => Color.Black;

        internal float ToPixel(double value)
        {
            var r = (TVRange)Range;
            Rectangle p = owner.Plot;
            double span = r.ActualMax - r.ActualMin;
            double f = (value - r.ActualMin) / (span == 0 ? 1 : span);
            return (float)(vertical ? p.Bottom - f * p.Height : p.Left + f * p.Width);
        }

        public int CalculatePoint(double value, ref object pX, ref object pY)
        {
            int px = (int)ToPixel(value);
            pX = vertical ? owner.Plot.Left : px;
            pY = vertical ? px : owner.Plot.Bottom;
            return 1;
        }

        public int CalculateValue(int x, int y, ref object pValue)
        {
            var r = (TVRange)Range;
            Rectangle p = owner.Plot;
            double f = vertical ? (double)(p.Bottom - y) / p.Height : (double)(x - p.Left) / p.Width;
            pValue = r.ActualMin + f * (r.ActualMax - r.ActualMin);
            return 1;
        }

        public string FormatDataString(double value)
        {
            string f = GridTextFormat ?? "";
            if (f.Contains("%H") || f.Contains("%M"))
                return DateTime.FromOADate(value).ToString(f.Replace("%H", "HH").Replace("%M", "mm").Replace("%S", "ss"));
            int i = f.IndexOf("%."), j = f.IndexOf('f', i + 1);
            if (i >= 0 && j > i) return value.ToString("F" + (j == i + 2 ? "0" : f.Substring(i + 2, j - i - 2)));
            return value.ToString("G6");
        }

        public void Capture() => throw new NotSupportedException();

        /// <summary>Grid lines and their labels, and the scale's text.</summary>
        internal void Draw(Graphics g, Font font)
        {
            var r = (TVRange)Range;
            Rectangle p = owner.Plot;
            double span = r.ActualMax - r.ActualMin;
            double step = owner.AutoScaleGrid || MainGrid <= 0 || span / MainGrid > 100 ? span / 5 : MainGrid;
            using (var brush = new SolidBrush(TextColor))
            {
                if (step > 0)
                    for (double v = Math.Ceiling(r.ActualMin / step) * step; v <= r.ActualMax + step / 1000; v += step)
                    {
                        float px = ToPixel(v);
                        if (vertical) { g.DrawLine(Pens.LightGray, p.Left, px, p.Right, px); g.DrawString(FormatDataString(v), font, brush, 2, px - 7); }
                        else { g.DrawLine(Pens.LightGray, px, p.Top, px, p.Bottom); g.DrawString(FormatDataString(v), font, brush, px - 15, p.Bottom + 2); }
                    }
                if (vertical) g.DrawString(Text, font, brush, 2, 2);
                else g.DrawString(Text, font, brush, p.Left, p.Bottom + 20);
            }
        }
    }

    public class TrendXScale : TrendScale, TVXScale
    {
        internal TrendXScale(TrendViewerControl owner) : base(owner, false) { }

        public int Shared { get; set; }
        // Auxiliary grid: AuxCount lines from AuxStart on, AuxStep seconds apart (kept, not drawn).
        public double AuxStart { get; set; }
        public double AuxStep { get; set; }
        public int AuxCount { get; set; }
    }

    public class TrendYScale : TrendScale, TVYScale
    {
        internal TrendYScale(TrendViewerControl owner) : base(owner, true) { }

        /// <summary>OLE colour of the labels</summary>
        public uint ForeColor { get; set; }
        protected override Color TextColor => ColorTranslator.FromOle((int)ForeColor);
    }
}
