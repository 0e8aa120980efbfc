// Stands in for the PerpetuumSoft widgets library (PerpetuumSoft.Widgets): a slider (bar, or an image
// moved along the bar) that the user can drag and that raises ValueChanged, and a tank showing a
// liquid level with warning/danger marks. StringRegKey is kept and not checked.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PerpetuumSoft.Widgets
{
    public enum BevelStyle { None, Raised, Lowered, Flat }
    public enum SliderElementsPosition { None, ToporLeft, BottomRight, Both, Inside }
    public enum ScaleColorMode { Solid, Gradient, SystemControl }
    public enum SliderStyle { Bar, Image, Triangle }
    public enum Orientation { Horizontal, Vertical }

    public class Bevel
    {
        public BevelStyle Style { get; set; } = BevelStyle.Raised;
        public bool InnerBorder { get; set; }
        public bool OutterBorder { get; set; }
    }

    /// <summary>What the slider and the tank share: value range, scale, labels and ticks.</summary>
    public abstract class LinearWidget : Control
    {
        private int mValue, mMaximum = 100;
        private Orientation mOrientation = Orientation.Horizontal;

        protected LinearWidget()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public int Value
        {
            get => mValue;
            set
            {
                value = Math.Max(0, Math.Min(mMaximum, value));
                if (value == mValue) return;
                mValue = value;
                Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int Maximum { get => mMaximum; set { mMaximum = Math.Max(0, value); if (mValue > mMaximum) Value = mMaximum; Invalidate(); } }
        public Orientation Orientation { get => mOrientation; set { mOrientation = value; Invalidate(); } }
        /// <summary>
        /// Bevel, Labels, LabelsCount, LabelsPosition, TicksSubDivisionsCount and IndicatorWidth
        /// are only stored in this stub and never drawn, while the widgets library paints them.
        /// </summary>
        public Bevel Bevel { get; } = new Bevel();
        public int BarIndent { get; set; }
        public int BarWidth { get; set; } = 10;
        public int IndicatorWidth { get; set; }
        public string[] Labels { get; set; } = new string[0];
        public int LabelsCount { get; set; }
        public SliderElementsPosition LabelsPosition { get; set; }
        public SliderElementsPosition TicksPosition { get; set; }
        public int TicksCount { get; set; }
        public int TicksSubDivisionsCount { get; set; }
        public Color ScaleColor { get; set; } = Color.Black;
        public string StringRegKey { get; set; }

        public event EventHandler ValueChanged;

        /// <summary>The value's share of the range, 0..1.</summary>
        protected float Fraction => mMaximum == 0 ? 0 : (float)mValue / mMaximum;

        protected void DrawTicks(Graphics g, Rectangle bar)
        {
            if (TicksPosition == SliderElementsPosition.None || TicksCount <= 0 || ScaleColor.A == 0) return;
            using (var pen = new Pen(ScaleColor))
                for (int i = 0; i <= TicksCount; i++)
                {
                    if (mOrientation == Orientation.Vertical)
                    {
                        int y = bar.Bottom - bar.Height * i / TicksCount;
                        g.DrawLine(pen, bar.Right + 2, y, bar.Right + 8, y);
                    }
                    else
                    {
                        int x = bar.Left + bar.Width * i / TicksCount;
                        g.DrawLine(pen, x, bar.Bottom + 2, x, bar.Bottom + 8);
                    }
                }
        }
    }

    public class AdvancedSlider : LinearWidget
    {
        private Image mSliderImage;
        private bool mDragging;

        public Color ActiveBarColor { get; set; } = SystemColors.Highlight;
        public Color InactiveBarColor { get; set; } = SystemColors.Control;
        public Color InactiveLedColor { get; set; } = Color.Silver;
        public Color DangerColor { get; set; } = Color.Red;
        public ScaleColorMode ScaleColorMode { get; set; }
        public Size SliderSize { get; set; } = new Size(20, 20);
        public SliderStyle SliderStyle { get; set; }
        public Image SliderImage { get => mSliderImage; set { mSliderImage = value; Invalidate(); } }

        private bool Vertical => Orientation == Orientation.Vertical;

        private Rectangle Bar
        {
            get
            {
                int w = Math.Max(1, BarWidth);
                return Vertical
                    ? new Rectangle((Width - w) / 2, BarIndent + SliderSize.Height / 2, w, Math.Max(1, Height - 2 * BarIndent - SliderSize.Height))
                    : new Rectangle(BarIndent + SliderSize.Width / 2, (Height - w) / 2, Math.Max(1, Width - 2 * BarIndent - SliderSize.Width), w);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var bar = Bar;
            using (var inactive = new SolidBrush(InactiveBarColor)) g.FillRectangle(inactive, bar);
            var active = Vertical
                ? Rectangle.FromLTRB(bar.Left, bar.Bottom - (int)(bar.Height * Fraction), bar.Right, bar.Bottom)
                : new Rectangle(bar.Left, bar.Top, (int)(bar.Width * Fraction), bar.Height);
            using (var b = new SolidBrush(ActiveBarColor)) g.FillRectangle(b, active);
            DrawTicks(g, bar);
            var center = Vertical ? new Point(bar.Left + bar.Width / 2, active.Top) : new Point(active.Right, bar.Top + bar.Height / 2);
            var thumb = new Rectangle(center.X - SliderSize.Width / 2, center.Y - SliderSize.Height / 2, SliderSize.Width, SliderSize.Height);
            if (SliderStyle == SliderStyle.Image && mSliderImage != null) g.DrawImage(mSliderImage, thumb);
            else if (SliderStyle != SliderStyle.Image) { g.FillRectangle(SystemBrushes.Control, thumb); g.DrawRectangle(SystemPens.ControlDark, thumb); }
        }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); mDragging = e.Button == MouseButtons.Left; MoveTo(e.Location); }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); if (mDragging) MoveTo(e.Location); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); mDragging = false; }

        private void MoveTo(Point p)
        {
            if (!mDragging) return;
            var bar = Bar;
            float f = Vertical ? (float)(bar.Bottom - p.Y) / bar.Height : (float)(p.X - bar.Left) / bar.Width;
            Value = (int)Math.Round(Math.Max(0, Math.Min(1, f)) * Maximum);
        }
    }

    public class AdvancedTank : LinearWidget
    {
        public Color LiquidColor { get; set; } = Color.DodgerBlue;
        public Color TankColor { get; set; } = Color.White;
        public int TankWidth { get; set; } = 1;
        public int Depth { get; set; }
        public int TicksLenght { get; set; } = 5;
        public int DangerValue { get; set; }
        public int WarningValue { get; set; }
        public Color WarningColor { get; set; } = Color.Yellow;

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            int w = Math.Min(Math.Max(10, BarWidth), Width - 2);
            var tank = new Rectangle(Math.Max(0, Math.Min(BarIndent, Width - w - 1)), Depth + 1, w, Math.Max(1, Height - 2 * Depth - 2));
            using (var b = new SolidBrush(TankColor)) g.FillRectangle(b, tank);
            int level = (int)(tank.Height * Fraction);
            using (var b = new SolidBrush(LiquidColor)) g.FillRectangle(b, tank.Left, tank.Bottom - level, tank.Width, level);
            using (var pen = new Pen(Color.Gray, Math.Max(1, TankWidth))) g.DrawRectangle(pen, tank);
            DrawMark(g, tank, WarningValue, WarningColor);
            DrawMark(g, tank, DangerValue, ScaleColor);
            DrawTicks(g, tank);
        }

        private void DrawMark(Graphics g, Rectangle tank, int value, Color color)
        {
            if (Maximum == 0 || value <= 0 || value > Maximum) return;
            int y = tank.Bottom - tank.Height * value / Maximum;
            using (var pen = new Pen(color) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash }) g.DrawLine(pen, tank.Left, y, tank.Right, y);
        }
    }
}
