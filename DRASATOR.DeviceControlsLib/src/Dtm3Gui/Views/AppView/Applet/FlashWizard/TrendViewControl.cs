using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    /// <summary>
    /// Base of the wizard's curve pages: finds the curve parameters by menu id (in the associated
    /// device container's first sub device, else anywhere), reads their values from the edit data
    /// set and draws the CurveList, each curve scaled to its own YScaleMaxRange over the X range of
    /// all curves.
    /// </summary>
    public class TrendViewControl : UserControl
    {
        protected readonly ParameterDataSet DataSet;
        protected readonly DTMBObase Bo;
        protected readonly DeviceContainer AssociatedDeviceContainer;
        private readonly Manager mManager;

        public ArrayList CurveList { get; set; } = new ArrayList();

        /// <summary>The X range the pages lay their points on: percent of the rated flow.</summary>
        protected double mXScaleMax = 100;

        /// <summary>Labels written under the points of the curve that has DrawXAxisLabels.</summary>
        public ArrayList XAxisScaleText { get; set; } = new ArrayList();

        public TrendViewControl(ParameterDataSet ds, DTMBObase bo, DeviceContainer associatedDeviceContainer)
        {
            DataSet = ds;
            Bo = bo;
            AssociatedDeviceContainer = associatedDeviceContainer;
            mManager = ((Parameters)bo.Kernel.Configuration.Parameters).Manager;
            BackColor = Color.White;
            DoubleBuffered = true;
        }

        protected Parameter GetParameterObject(string menuId)
        {
            var subDevice = AssociatedDeviceContainer?.ContainedSubDevices.FirstOrDefault();
            Parameter parameter = subDevice != null ? mManager.GetParameter((uint)subDevice.NSubDev, menuId) : null;
            return parameter ?? mManager.GetParameter(menuId);
        }

        /// <summary>Values of the parameters, in list order; a missing parameter or value gives 0.</summary>
        protected double[] GetParameterValue(ArrayList parameters, bool displayValue)
        {
            var values = new double[parameters.Count];
            for (int i = 0; i < values.Length; i++)
            {
                var parameter = parameters[i] as Parameter;
                ParameterValue value = parameter != null ? DataSet.Read(parameter) : null;
                if (value == null) continue;
                double.TryParse(Convert.ToString(displayValue ? value.DisplayValue : value.Value), out values[i]);
            }
            return values;
        }

        protected string[] GetParameterName(ArrayList parameters)
        {
            return parameters.Cast<object>().Select(p => (p as Parameter)?.Label?.Text?.Value ?? string.Empty).ToArray();
        }

        /// <summary>The parameter's maximum in the edit data set, 0 when it has none.</summary>
        protected double GetParameterMaxValue(string menuId)
        {
            var parameter = GetParameterObject(menuId) as ParameterNumber;
            return parameter != null && parameter.HasMaximum ? parameter.GetMaximum(DataSet) : 0;
        }

        public void DrawCurves()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var curves = CurveList.OfType<Curve>().ToList();
            var area = new Rectangle(40, 10, Math.Max(1, Width - 60), Math.Max(1, Height - 40));
            e.Graphics.DrawRectangle(Pens.Gray, area);
            double maxX = curves.SelectMany(c => c.ValuesX ?? new double[0]).DefaultIfEmpty(0).Max();
            if (maxX <= 0) return;
            foreach (var curve in curves.Where(c => c.YScaleVisible && c.ValuesX != null && c.ValuesY != null))
            {
                double maxY = curve.YScaleMaxRange > 0 ? curve.YScaleMaxRange : curve.ValuesY.DefaultIfEmpty(0).Max();
                if (maxY <= 0) continue;
                var points = curve.ValuesX.Zip(curve.ValuesY, (x, y) => new PointF(
                    area.Left + (float)(x / maxX * area.Width), area.Bottom - (float)(Math.Min(y, maxY) / maxY * area.Height))).ToArray();
                using (var pen = new Pen(curve.Color, curve.LineWidth))
                {
                    if (points.Length > 1) e.Graphics.DrawLines(pen, points);
                    foreach (var p in points) e.Graphics.DrawEllipse(pen, p.X - 2, p.Y - 2, 4, 4);
                }
                using (var brush = new SolidBrush(curve.Color))
                    e.Graphics.DrawString(curve.Text, Font, brush, area.Left + 4, area.Top + 4 + 14 * curve.Index);
                if (curve.DrawXAxisLabels)
                    for (int i = 0; i < points.Length && i < XAxisScaleText.Count; i++)
                        e.Graphics.DrawString(Convert.ToString(XAxisScaleText[i]), Font, Brushes.Black, points[i].X - 10, area.Bottom + 4);
            }
        }

        public void PrepareToRelease()
        {
            CurveList.Clear();
        }
    }
}
