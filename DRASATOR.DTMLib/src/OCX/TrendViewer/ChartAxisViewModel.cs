/*
 * Holds one curve's value axis: its title, whether it sits on the opposite side, and its shown
 * range. Each property keeps its value in the base class's store, read with GetPropertyValue and
 * written with SetPropertyValue.
 */
using Ixmetia.Common;

namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    /// <summary>
    /// Value axis of a chart series: title, side of the chart and shown range.
    /// </summary>
    public class ChartAxisViewModel : PropertyChangedBase
    {
        public ChartAxisViewModel(string title, bool isOpposedPosition, double minimum, double maximum)
        {
            Title = title;
            IsOpposedPosition = isOpposedPosition;
            Minimum = minimum;
            Maximum = maximum;
        }

        public string Title
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsOpposedPosition
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// ParameterUITrend only ever widens Minimum and Maximum as readings arrive, so the range
        /// never narrows.
        /// </summary>
        public double Minimum
        {
            get { return GetPropertyValue<double>(); }
            set { SetPropertyValue(value); }
        }

        public double Maximum
        {
            get { return GetPropertyValue<double>(); }
            set { SetPropertyValue(value); }
        }
    }
}
