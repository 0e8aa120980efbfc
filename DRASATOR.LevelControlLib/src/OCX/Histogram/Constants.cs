/*
 * Holds the fixed values shared by the pump-meter histograms: the count and starting index of the
 * operating classes, a parameter id, the display colours, and the text keys that name the
 * histogram data and its attributes.
 */
using System.Drawing;

namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    public class Constants
    {
        /// <summary>
        /// Number of operations pump classes.
        /// </summary>
        public const int NumberOfOperatingPumpClassesPumpMeter = 20;
        public const uint ParameterIdHistogramSelectionPumpMeter = 0x310u;

        /// <summary>
        /// HistogramData reads column 0 of its table as the standstill class, so operating classes
        /// start at 1. With 20 operating classes, columns 1 to 20 hold the operating classes and
        /// the error class sits in column 21.
        /// </summary>
        public const int StartClassIndexPumpMeter = 1;

        public static Color ColorGreen = Color.FromArgb(0, 245, 0);
        public static Color ColorLightGreen = Color.FromArgb(100, 255, 100);
        public static Color ColorYellow = Color.FromArgb(255, 255, 0);
        public static Color ColorLightYellow = Color.FromArgb(255, 255, 75);
        public static Color ColorRed = Color.FromArgb(255, 0, 0);
        public static Color ColorLightRed = Color.FromArgb(255, 100, 100);
        public static Color ColorYellowOrange = Color.FromArgb(248, 236, 20);
        public static Color ColorOrangeRed = Color.FromArgb(254, 62, 14);
        /// <summary>
        /// The Histogram2DControl constructor applies this to its chart, replacing the
        /// SystemColors.Control set during component setup.
        /// </summary>
        public static Color BackColorInHistogramControls = Color.FromArgb(210, 227, 255);

        public const string HistogramData = "HistogramData";
        // Attributes:
        public const string FirstDimensionMaxAttribute = "firstDimensionMax";
        public const string SecondOrRestDimensionMaxAttribute = "secondOrRestDimensionMax";
        public const string NumberOfOperatingClassesAttribute = "numberOfOperatingClasses";
        public const string FirstOperatingPumpClassIndexAttribute = "firstOperatingPumpClassIndex";
        public const string DataTable = "DataTable";
        public const string Class = "Class";
        public const string IndexAttribute = "index";
        public const string Value = "Value";
        public const string ValueAttribute = "value";
        public const string HistogramType = "histogramType";
    }
   
   
}
