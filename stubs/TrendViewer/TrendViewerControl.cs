// Stand-in for the native TrendViewer ActiveX control behind the TRENDVIEWERLib interop: a plain
// WinForms control that keeps curves, scales and data and draws each enabled curve's points.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TRENDVIEWERLib;

namespace TrendViewer
{
    public class TrendViewerControl : Control, TRENDVIEWERLib.TrendViewer
    {
        private readonly Dictionary<short, TrendCurve> curves = new Dictionary<short, TrendCurve>();
        private readonly Dictionary<short, TrendXScale> xScales = new Dictionary<short, TrendXScale>();
        private readonly Dictionary<short, TrendYScale> yScales = new Dictionary<short, TrendYScale>();

        public TrendViewerControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.White;
        }

        /// <summary>true: the grid step is a fifth of the shown range; false: each scale's MainGrid</summary>
        public bool AutoScaleGrid { get; set; } = true;

        /// <summary>The drawing area inside the scale labels.</summary>
        internal Rectangle Plot => Rectangle.FromLTRB(50, 20, Width - 10, Height - 40);

        private static T Get<T>(Dictionary<short, T> d, short index, Func<T> make)
        {
            if (!d.TryGetValue(index, out T v)) d[index] = v = make();
            return v;
        }

        // Curves and scales exist from their first use; curve n is drawn on x scale n and y scale n.
        public object get_Curve(short index) => Get(curves, index, () => new TrendCurve(this));
        public object get_XScale(short index) => Get(xScales, index, () => new TrendXScale(this));
        public object get_YScale(short index) => Get(yScales, index, () => new TrendYScale(this));
        public void set_XScale(short index, object p1) { xScales[index] = (TrendXScale)p1; Invalidate(); }
        public void set_YScale(short index, object p1) { yScales[index] = (TrendYScale)p1; Invalidate(); }

        public void GetTrendWindow(ref object left, ref object top, ref object width, ref object height)
        {
            Rectangle p = Plot;
            left = p.Left; top = p.Top; width = p.Width; height = p.Height;
        }

        public void CreateTestData(int count) => throw new NotSupportedException();
        public double get_MarginFactor(short margin) => throw new NotSupportedException();
        public void set_MarginFactor(short margin, double p1) => throw new NotSupportedException();
        public void PrintTrend(int hDC, int left, int top, int width, int height, int Rotated, short LegendStyle) => throw new NotSupportedException();
        public int SetTrendCursor(short CursorIndex, int hNewCursor) => throw new NotSupportedException();
        public bool SetTrendWindow(short left, short top, short width, short height) => throw new NotSupportedException();
        public void AboutBox() => throw new NotSupportedException();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle p = Plot;
            if (p.Width <= 0 || p.Height <= 0) return;
            var shown = new List<TrendCurve>();
            foreach (KeyValuePair<short, TrendCurve> c in curves)
            {
                if (c.Value.Enabled == 0) continue;
                c.Value.XScale = (TrendScale)get_XScale(c.Key);
                c.Value.YScale = (TrendScale)get_YScale(c.Key);
                shown.Add(c.Value);
            }
            foreach (TrendXScale s in xScales.Values) if (s.Visible != 0) s.Draw(g, Font);
            foreach (TrendYScale s in yScales.Values) if (s.Visible != 0) s.Draw(g, Font);
            g.DrawRectangle(Pens.Black, p);
            g.SetClip(p);
            foreach (TrendCurve c in shown) c.Draw(g);
        }

        // The control's events; the stock mouse, key and click events come from the window's own.
        public event _DTrendViewerEvents_DblClickEventHandler DblClick;
        public event _DTrendViewerEvents_CurveAuxChangedEventHandler CurveAuxChanged;
        public event _DTrendViewerEvents_CurveRulerPosChangedEventHandler CurveRulerPosChanged;
        public event _DTrendViewerEvents_CurveChangedEventHandler CurveChanged;
        public event _DTrendViewerEvents_RulerPosChangedEventHandler RulerPosChanged;
        public event _DTrendViewerEvents_XScActualRangeChangedEventHandler XScActualRangeChanged;
        public event _DTrendViewerEvents_XScaleChangedEventHandler XScaleChanged;
        public event _DTrendViewerEvents_XScalePosChangedEventHandler XScalePosChanged;
        public event _DTrendViewerEvents_YScActualRangeChangedEventHandler YScActualRangeChanged;
        public event _DTrendViewerEvents_YScaleChangedEventHandler YScaleChanged;
        public event _DTrendViewerEvents_YScalePosChangedEventHandler YScalePosChanged;
        public event _DTrendViewerEvents_PreDrawCurvesEventHandler PreDrawCurves;
        public event _DTrendViewerEvents_PostDrawCurvesEventHandler PostDrawCurves;
        public event _DTrendViewerEvents_CurveMovedEventHandler CurveMoved;
        public event _DTrendViewerEvents_YScActualRangeChangingEventHandler YScActualRangeChanging;
        public event _DTrendViewerEvents_XScActualRangeChangingEventHandler XScActualRangeChanging;
        // These seven share their names with Control's events.
        private _DTrendViewerEvents_ClickEventHandler click;
        private _DTrendViewerEvents_KeyDownEventHandler keyDown;
        private _DTrendViewerEvents_KeyPressEventHandler keyPress;
        private _DTrendViewerEvents_KeyUpEventHandler keyUp;
        private _DTrendViewerEvents_MouseDownEventHandler mouseDown;
        private _DTrendViewerEvents_MouseMoveEventHandler mouseMove;
        private _DTrendViewerEvents_MouseUpEventHandler mouseUp;
        event _DTrendViewerEvents_ClickEventHandler _DTrendViewerEvents_Event.Click { add { click += value; } remove { click -= value; } }
        event _DTrendViewerEvents_KeyDownEventHandler _DTrendViewerEvents_Event.KeyDown { add { keyDown += value; } remove { keyDown -= value; } }
        event _DTrendViewerEvents_KeyPressEventHandler _DTrendViewerEvents_Event.KeyPress { add { keyPress += value; } remove { keyPress -= value; } }
        event _DTrendViewerEvents_KeyUpEventHandler _DTrendViewerEvents_Event.KeyUp { add { keyUp += value; } remove { keyUp -= value; } }
        event _DTrendViewerEvents_MouseDownEventHandler _DTrendViewerEvents_Event.MouseDown { add { mouseDown += value; } remove { mouseDown -= value; } }
        event _DTrendViewerEvents_MouseMoveEventHandler _DTrendViewerEvents_Event.MouseMove { add { mouseMove += value; } remove { mouseMove -= value; } }
        event _DTrendViewerEvents_MouseUpEventHandler _DTrendViewerEvents_Event.MouseUp { add { mouseUp += value; } remove { mouseUp -= value; } }

        // OLE stock event codes: buttons 1 left, 2 right, 4 middle; shift 1 Shift, 2 Ctrl, 4 Alt.
        private static short Buttons(MouseButtons b) =>
            (short)(((b & MouseButtons.Left) != 0 ? 1 : 0) | ((b & MouseButtons.Right) != 0 ? 2 : 0) | ((b & MouseButtons.Middle) != 0 ? 4 : 0));
        private static short Shift() =>
            (short)(((ModifierKeys & Keys.Shift) != 0 ? 1 : 0) | ((ModifierKeys & Keys.Control) != 0 ? 2 : 0) | ((ModifierKeys & Keys.Alt) != 0 ? 4 : 0));

        protected override void OnClick(EventArgs e) { base.OnClick(e); click?.Invoke(); }
        protected override void OnDoubleClick(EventArgs e) { base.OnDoubleClick(e); DblClick?.Invoke(); }
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); mouseDown?.Invoke(Buttons(e.Button), Shift(), e.X, e.Y); }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); mouseMove?.Invoke(Buttons(e.Button), Shift(), e.X, e.Y); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); mouseUp?.Invoke(Buttons(e.Button), Shift(), e.X, e.Y); }
        protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); short k = (short)e.KeyValue; keyDown?.Invoke(ref k, Shift()); }
        protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); short k = (short)e.KeyValue; keyUp?.Invoke(ref k, Shift()); }
        protected override void OnKeyPress(KeyPressEventArgs e) { base.OnKeyPress(e); short k = (short)e.KeyChar; keyPress?.Invoke(ref k); e.KeyChar = (char)k; }
    }
}
