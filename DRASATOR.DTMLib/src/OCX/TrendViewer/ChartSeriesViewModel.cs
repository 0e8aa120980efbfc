/*
 * Holds one trend chart curve: a parameter's display settings (title, color, decimals, visibility,
 * unit), its own Y axis and the time-stamped values plotted on it. The constructor builds the Y
 * axis from the given range and title and starts with an empty value list, which Dispose clears
 * and drops. CurveTitle is derived from the axis title and the active unit, so the setters that
 * affect it pass its name along with their own.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using DRASATOR.DeviceDescription;
using Ixmetia.Common;

namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    public class ChartSeriesViewModel : PropertyChangedBase, IDisposable
    {
        /// <summary>
        /// Minimum, maximum, axis title and axis side are not stored here but handed to the series'
        /// own ChartAxisViewModel.
        /// </summary>
        public ChartSeriesViewModel(
            int index, 
            string parameterId, 
            double minimum,
            double maximum,
            int decimals,
            Color color, 
            string axisTitle,
            string legendTitle, 
            bool isVisible = true,
            bool isDisposingAllowed = true,
            bool yAxisOpposedPosition = false)
        {
            Index = index;
            ParameterId = parameterId;
            Decimals = decimals;
            Color = color;
            LegendTitle = legendTitle;
            IsVisible = isVisible;
            IsDisposingAllowed = isDisposingAllowed;

            YAxis = new ChartAxisViewModel(axisTitle, yAxisOpposedPosition, minimum, maximum);
            ProcessValueData = new ObservableCollection<TimeValueDataModel>();
        }

        public int Index { get; }

        public string ParameterId
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public string LegendTitle
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value, "LegendTitle", "CurveTitle"); }
        }

        public Color Color
        {
            get { return GetPropertyValue<Color>(); }
            set { SetPropertyValue(value); }
        }

        public int Decimals
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsVisible
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public UnitDescriptor ActiveUnit
        {
            get { return GetPropertyValue<UnitDescriptor>(); }
            set { SetPropertyValue(value, "ActiveUnit", "CurveTitle"); }
        }

        public string CurveTitle
        {
            // Without a unit the axis title stands alone; otherwise the unit name is appended in
            // brackets, so axis "Pressure" with unit "bar" gives "Pressure [bar]".
            get
            {
                if (ActiveUnit == null) return YAxis.Title;

                return YAxis.Title + " [" + ActiveUnit.Name + "]";
            }
        }

        public ObservableCollection<TimeValueDataModel> ProcessValueData { get; private set; }
        public ChartAxisViewModel YAxis { get; }
        public bool IsDisposingAllowed { get; }

        /// <summary>
        /// Afterwards ProcessValueData is null, so a later read of its members, or a second
        /// Dispose, would dereference null.
        /// </summary>
        public void Dispose()
        {
            ProcessValueData.Clear();
            ProcessValueData = null;
        }
    }
}
