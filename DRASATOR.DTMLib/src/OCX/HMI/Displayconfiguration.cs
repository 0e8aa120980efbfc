using System.Drawing;

namespace DRASATOR.DTMLib.OCX.HMI
{
    /// <summary>
    /// A struct, so assignment copies the fields. The Font, Brush and Pen fields are reference
    /// types shared by every copy, so disposing them through one copy affects all copies. The
    /// struct does not implement IDisposable.
    /// </summary>
    public struct DisplayConfiguration
    {
        /// <summary>
        /// Anzahl der zusätzlichen Zeilen 0 - 2
        /// </summary>
        public int mRows;

        /// <summary>
        /// Anzahl der Hauptwertezeilen 0 - 4
        /// </summary>
        public int mColumns;

        /// <summary>
        /// trackwidth in pages
        /// </summary>
        public int mTrack;

        /// <summary>
        /// limit digits for the main value
        /// </summary>
        public int mLimitDigits;

        /// <summary>
        /// 1 -> dispay the portion value 
        /// </summary>
        public bool mTopPortion;

        /// <summary>
        /// 1 -> dispay the unit below the main value
        /// </summary>
        public bool mBottomUnit;

        /// <summary>
        /// 1 -> center the string within the available space
        /// </summary>
        public bool mCenterValue;

        /// <summary>
        /// Font used
        /// </summary>
        public Font mFont;

        /// <summary>
        /// bigger font for main value
        /// </summary>
        public Font mBigFont;

        /// <summary>
        /// smaller for units
        /// </summary>
        public Font mSmallFont;

        /// <summary>
        /// brush for the surrounding frame
        /// </summary>
        public Brush mFrameBrush;

        /// <summary>
        /// brush for writing into the display
        /// </summary>
        public Brush mNormalBrush;

        /// <summary>
        /// brush for writing(inverted) into the display 
        /// </summary>
        public Brush mInvertBrush;

        /// <summary>
        /// surrounding frame
        /// </summary>
        public Pen mNormalPen;

        /// <summary>
        /// for selecting char in input
        /// </summary>
        public Pen mInvertPen;

    };
}
