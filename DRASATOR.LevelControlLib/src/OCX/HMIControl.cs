/*
 * Specializes the shared HMI control: the constructor loads a background image from this type's
 * resources, and ConfigureDisplay returns the layout, fonts, brushes and pens for the display.
 */
using System.Drawing;
using DRASATOR.DTMLib.OCX.HMI;
using System.Resources;

namespace DRASATOR.LevelControlLib.OCX
{
    public class HMIControl : DRASATOR.DTMLib.OCX.HMI.HMIControl
    {
        public HMIControl()
            : base()
        {
            InitializeComponent();
        }

        protected override DisplayConfiguration ConfigureDisplay()
        {
            DisplayConfiguration mDisplay = new DisplayConfiguration();

            mDisplay.mTrack = 100;
            mDisplay.mTopPortion = true;
            mDisplay.mBottomUnit = true;
            mDisplay.mCenterValue = true;
            // C# has no octal literals, so 07 means seven rows.
            mDisplay.mRows = 07;
            mDisplay.mColumns = 20;
            mDisplay.mLimitDigits = 19;

            // Used only for its Courier New family; the fonts below reuse it at pixel sizes, so
            // they ignore screen DPI.
            Font font = new Font("Courier New", 16f, FontStyle.Bold, GraphicsUnit.Pixel);
            mDisplay.mFont = new Font(font.FontFamily, 16f, font.Style, GraphicsUnit.Pixel);
            mDisplay.mBigFont = new Font(font.FontFamily, 50f, FontStyle.Regular, GraphicsUnit.Pixel);
            mDisplay.mSmallFont = new Font(font.FontFamily, 16f, FontStyle.Regular, GraphicsUnit.Pixel);
            mDisplay.mFrameBrush = Brushes.DarkSlateBlue;
            mDisplay.mNormalBrush = Brushes.LightBlue;
            mDisplay.mInvertBrush = Brushes.DarkBlue;
            mDisplay.mNormalPen = Pens.DarkBlue;
            mDisplay.mInvertPen = Pens.LightBlue;

            return mDisplay;
        }

        /// <summary>
        /// Reads the background image from the resources tied to this HMIControl type.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(HMIControl));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Name = "HMIControl";
        }
    }
}
