/*
 * Wraps the library X scale as the time axis of the trend view. It exposes the visible window both
 * as DateTime bounds and as raw doubles, along with the follow mode settings. Properties pass
 * straight through to the CTVXScale or its range. The constructor sets the title, fetches the
 * range and then applies the defaults, which leave the range untouched.
 */
namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    using System;
    using TrendViewer3.Net20;

    /// <summary>
    /// Defines the properties of the X-axis of the TrendViewer
    /// </summary>
    public class TrendTimeAxis : TrendAxis
    {
        private readonly CTVXScale mXScale;
        private readonly CTVRange mRange;

        public TrendTimeAxis(CTVXScale xScale, string title)
        {
            mXScale = xScale;
            this.Title = title;
            mRange = mXScale.Range;
            this.SetToDefault();
        }

        public DateTime TimeMin
        {
            get => mRange.ActualMinDateTime;
            set => mRange.ActualMinDateTime = value;
        }

        public DateTime TimeMax
        {
            get => mRange.ActualMaxDateTime;
            set => mRange.ActualMaxDateTime = value;
        }

        public double TimeMinRange
        {
            get => mRange.ActualMin;
            set
            {
                // As on the Y axis, the outer limit sits one unit outside the shown bound. By
                // contrast, TimeMin and TimeMax set only the shown DateTime bounds and leave the
                // outer limits as they are.
                mRange.Min = value - 1;
                mRange.ActualMin = value;
            }
        }

        public double TimeMaxRange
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
            get => mXScale.Text;
            set => mXScale.Text = value;
        }

        public override double Resolution
        {
            get => mXScale.Res;
            set => mXScale.Res = value;
        }

        public override bool Visible
        {
            get => mXScale.Visible;
            set => mXScale.Visible = value;
        }

        public override bool Enabled
        {
            get => mXScale.Enabled;
            set => mXScale.Enabled = value;
        }

        public override bool Interactive
        {
            get => mXScale.Interactive;
            set => mXScale.Interactive = value;
        }

        public bool FollowMode
        {
            get => mXScale.FollowMode;
            set
            {
                // Both flags get the same value, so switching follow mode off also switches off
                // automatic follow mode. The getter reads only FollowMode.
                mXScale.FollowMode = value;
                mXScale.AutoFollowMode = value;
            }
        }

        public bool DisplayFollowModeButton
        {
            // The getter passes the library's button value through Convert.ToBoolean, while the
            // setter hands the bool over directly.
            get => Convert.ToBoolean(mXScale.FollowModeButton);
            set => mXScale.FollowModeButton = value;
        }

        private bool Shared
        {
            get => mXScale.Shared;
            set => mXScale.Shared = value;
        }

        /// <summary>
        /// set values to default values
        /// </summary>
        private void SetToDefault()
        {
            // Defaults are a resolution of 0.01, an unshared axis and follow mode off. The range
            // keeps whatever the library supplied.
            this.Resolution = 1.0 / 100;
            this.Enabled = true;
            this.Visible = true;
            this.Shared = false;
            this.Interactive = true;
            this.FollowMode = false;
        }
    }
}
