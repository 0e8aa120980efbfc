using System.Collections;
using System.Drawing;
using TRENDVIEWERLib;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    /// <summary>
    /// Holds the data and styling for one chart curve; it keeps array and list references as given
    /// and does not copy or check them.
    /// </summary>
    public class Curve
    {
        #region Members

        /// <summary>index number to identify the curve.</summary>
        private short mIndex = -1;

        /// <summary>Color of the curve.</summary>
        private Color mColor = Color.Black;

        /// <summary>List of parameters.</summary>
        private ArrayList mParamList;

        /// <summary>Support points.</summary>
        private string[] mSupportPoints;

        /// <summary>Points on the X axis.</summary>
        private double[] mValuesX;

        /// <summary>Points on the y axis.</summary>
        private double[] mValuesY;

        /// <summary>Symbol of curve.</summary>
        private CurveSymbol mSymbol = CurveSymbol.Circle;

        /// <summary>Text of curve.</summary>
        private string mText = string.Empty;

        /// <summary>Width of the curve.</summary>
        private short mLineWidth = 3;

        /// <summary>Flag for showing y axis.</summary>
        private bool mYScaleVisible = true;

        /// <summary>Anzeigerange y-axis.</summary>
        private double mYScaleMaxRange;

        /// <summary>
        /// Earlier X points, kept apart from the current ones so both sets can be held at once;
        /// null until set.
        /// </summary>
        private double[] mPreviousValuesX;

        /// <summary>
        /// Earlier Y points, paired with the earlier X points; nothing here keeps the two arrays
        /// the same length.
        /// </summary>
        private double[] mPreviousValuesY;

        /// <summary>
        /// Starts as true; the property comment ties it to movement of a higher-lower curve.
        /// </summary>
        private bool mMovementUpDown = true;

        /// <summary>
        /// Holds a TVData object from the trend viewer library; this class only stores it.
        /// </summary>
        private TVData mDataBackup;

        /// <summary>
        /// X-axis labels are off unless a caller turns them on.
        /// </summary>
        private bool mDrawXAxisLabels = false;

        #endregion

        #region Construction

        /// <summary>
        /// Curve constructor;
        /// </summary>
        public Curve(ArrayList paramList, double[] valuesX, double[] valuesY, string[] supportedPoints)
        {
            // The constructor checks nothing, so null arrays or X and Y arrays of different
            // lengths are kept as they are.
            ParameterList = paramList;
            ValuesX = valuesX;
            ValuesY = valuesY;
            SupportPoints = supportedPoints;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the list of parameters.
        /// </summary>
        public ArrayList ParameterList
        {
            get { return mParamList; }
            set { mParamList = value; }
        }

        /// <summary>
        /// Gets or sets the list of support points.
        /// </summary>
        public string[] SupportPoints
        {
            get { return mSupportPoints; }
            set { mSupportPoints = value; }
        }

        /// <summary>
        /// Gets or sets the values of the x axis.
        /// </summary>
        public double[] ValuesX
        {
            get { return mValuesX; }
            set { mValuesX = value; }
        }

        /// <summary>
        /// Gets or sets the values of the y axis.
        /// </summary>
        public double[] ValuesY
        {
            get { return mValuesY; }
            set { mValuesY = value; }
        }

        public double[] PreviousValuesX
        {
            get { return mPreviousValuesX; }
            set { mPreviousValuesX = value; }
        }

        public double[] PreviousValuesY
        {
            get { return mPreviousValuesY; }
            set { mPreviousValuesY = value; }
        }

        /// <summary>
        /// Same plain get and set as the other properties, written in expression-bodied form.
        /// </summary>
        public TVData DataBackup { get => mDataBackup; set => mDataBackup = value; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public short Index
        {
            // The index starts at -1 until a caller assigns one.
            get { return mIndex; }
            set { mIndex = value; }
        }

        /// <summary>
        /// Gets or sets the width of the curve.
        /// </summary>
        public short LineWidth
        {
            get { return mLineWidth; }
            set { mLineWidth = value; }
        }

        /// <summary>
        /// Gets and sets the flag for showing the y axis.
        /// </summary>
        public bool YScaleVisible
        {
            get { return mYScaleVisible; }
            set { mYScaleVisible = value; }
        }

        /// <summary>
        /// Gets and sets the Anzeigerange y-axis.
        /// </summary>
        public double YScaleMaxRange
        {
            // Not set by the constructor, so it stays at 0 until a caller assigns a range.
            get { return mYScaleMaxRange; }
            set { mYScaleMaxRange = value; }
        }

        /// <summary>
        /// Flag for checking movement of higher-lower curve.
        /// </summary>
        public bool MovementUpDown
        {
            get { return mMovementUpDown; }
            set { mMovementUpDown = value; }
        }

        /// <summary>
        /// Flag for drawing the labels of the x axis.
        /// </summary>
        public bool DrawXAxisLabels
        {
            get { return mDrawXAxisLabels; }
            set { mDrawXAxisLabels = value; }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get { return mText; }
            set { mText = value; }
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        public Color Color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        /// <summary>
        /// Gets or sets the symbol.
        /// </summary>
        public CurveSymbol Symbol
        {
            get { return mSymbol; }
            set { mSymbol = value; }
        }

        #endregion

        #region Enumerator

        /// <summary>
        /// Enumerator for Symbols of curve.
        /// </summary>
        public enum CurveSymbol
        {
            /// <summary>
            /// The constructor and Symbol default use Circle, not the first member, so reordering
            /// members does not change that default.
            /// </summary>
            Triangle,
            Cuboid,
            Rhombus,
            Circle,
            Cross,
            XSign
        }

        #endregion
    }
}
