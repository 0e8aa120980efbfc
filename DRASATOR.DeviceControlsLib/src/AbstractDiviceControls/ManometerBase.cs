namespace DRASATOR.DeviceControlsLib.AbstractDiviceControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PerpetuumSoft.Widgets;

    /// <summary>
    /// Round pressure gauge of the suction view: a scale arc of TotalAngle degrees from 0 to
    /// Maximum, numbered every NumberFrequency, with the range above DangerValue in red and a needle
    /// at Value.
    /// </summary>
    public class ManometerBase : LinearWidget
    {
        private string mUnit = string.Empty;

        public int DangerValue { get; set; }
        public int NumberFrequency { get; set; } = 50;
        public int SmallTickFrequency { get; set; } = 25;
        public int TotalAngle { get; set; } = 170;
        public bool ShowGradient { get; set; }

        /// <summary>
        /// Rescales the gauge to the measuring range (at least 1) and shows the unit. Numbers are
        /// put every fifth of the range and the danger zone starts at 80 percent of it.
        /// </summary>
        public void AdjustManometerScale(int measuringRange, string unit)
        {
            Maximum = Math.Max(1, measuringRange);
            NumberFrequency = Math.Max(1, Maximum / 5);
            SmallTickFrequency = Math.Max(1, NumberFrequency / 2);
            DangerValue = Maximum * 4 / 5;
            mUnit = unit ?? string.Empty;
            Invalidate();
        }

        private float AngleOf(int value)
        {
            return 180 + (180 - TotalAngle) / 2f + TotalAngle * (Maximum == 0 ? 0 : (float)value / Maximum);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            int radius = Math.Max(1, Math.Min(Width / 2, Height) - 8);
            var center = new PointF(Width / 2f, radius + 4);
            var arc = new RectangleF(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
            using (var pen = new Pen(ForeColor, 2))
                g.DrawArc(pen, arc, AngleOf(0), TotalAngle);
            if (DangerValue > 0 && DangerValue < Maximum)
                using (var pen = new Pen(Color.Red, 3))
                    g.DrawArc(pen, arc, AngleOf(DangerValue), AngleOf(Maximum) - AngleOf(DangerValue));
            for (int v = 0; SmallTickFrequency > 0 && v <= Maximum; v += SmallTickFrequency)
            {
                double a = AngleOf(v) * Math.PI / 180;
                bool number = NumberFrequency > 0 && v % NumberFrequency == 0;
                float inner = radius - (number ? 8 : 4);
                g.DrawLine(Pens.Black, center.X + (float)Math.Cos(a) * inner, center.Y + (float)Math.Sin(a) * inner,
                    center.X + (float)Math.Cos(a) * radius, center.Y + (float)Math.Sin(a) * radius);
                if (number)
                    g.DrawString(v.ToString(), Font, Brushes.Black, center.X + (float)Math.Cos(a) * (radius - 22) - 8, center.Y + (float)Math.Sin(a) * (radius - 22) - 6);
            }
            double n = AngleOf(Value) * Math.PI / 180;
            using (var pen = new Pen(Color.Black, 2))
                g.DrawLine(pen, center, new PointF(center.X + (float)Math.Cos(n) * (radius - 4), center.Y + (float)Math.Sin(n) * (radius - 4)));
            g.DrawString(mUnit, Font, Brushes.Black, center.X - g.MeasureString(mUnit, Font).Width / 2, center.Y - radius / 2f);
        }
    }
}
