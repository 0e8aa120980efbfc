/*
 * Wraps a library Y scale so that a curve's vertical axis can be set through the common TrendAxis
 * properties. Every property reads or writes the CTVYScale or its range directly, so the wrapper
 * keeps no state of its own. The constructor sets the title, fetches the range and then applies
 * the defaults.
 */
namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    using System.Drawing;
    using TrendViewer3.Net20;

    /// <summary>
    /// Defines the properties of the Y-axis belonging to a curve
    /// </summary>
    public class TrendDataAxis : TrendAxis
    {
        private readonly CTVYScale mYScale;
        private readonly CTVRange mRange;

        public TrendDataAxis(CTVYScale yScale, string title)
        {
            mYScale = yScale;
            this.Title = title;
            // The range must be fetched before SetToDefault runs, because MinimumValue and
            // MaximumValue write through mRange.
            mRange = mYScale.Range;
            this.SetToDefault();
        }

        public double MinimumValue
        {
            get => mRange.ActualMin;
            set
            {
                // The outer range limit is kept one unit below the shown minimum. Setting 0 gives
                // Min -1 and ActualMin 0, and the getter returns only ActualMin.
                mRange.Min = value - 1;
                mRange.ActualMin = value;
            }
        }

        public double MaximumValue
        {
            get => mRange.ActualMax;
            set
            {
                mRange.Max = value + 1;
                mRange.ActualMax = value;
            }
        }

        public override string Title
        {
            get => mYScale.Text;
            set => mYScale.Text = value;
        }

        public override double Resolution
        {
            get => mYScale.Res;
            set => mYScale.Res = value;
        }

        public override bool Visible
        {
            get => mYScale.Visible;
            set => mYScale.Visible = value;
        }

        public override bool Enabled
        {
            get => mYScale.Enabled;
            set => mYScale.Enabled = value;
        }

        public override bool Interactive
        {
            get => mYScale.Interactive;
            set => mYScale.Interactive = value;
        }

        public Color Color
        {
            get => mYScale.ForeColor;
            set => mYScale.ForeColor = value;
        }

        /// <summary>
        /// Reset values to default
        /// </summary>
        private void SetToDefault()
        {
            //Set default values
            this.Enabled = true;
            this.Visible = true;
            this.Interactive = true;
            // The default window shows 0 to 1, with outer limits of -1 and 2.
            this.MinimumValue = 0;
            this.MaximumValue = 1;
            //Set min window value
            this.MinimumValue = 0.0;
        }
    }
}
