/*
 * Holds one shared palette and font set for the user interface. Each static property is built
 * once, when the class is first used, so every caller gets the same Color and Font instances.
 */
using System.Drawing;

namespace DRASATOR.GUILib
{
    public class KSBUIStyles
    {
        public KSBUIStyles()
        {
        }

        public static Color DRASATORBlue { get; } = Color.FromArgb(0, 100, 173);
        public static Color DRASATORGray { get; } = Color.FromArgb(172, 173, 176);
        public static Color DRASATORWhite { get; } = Color.White;
        public static Color DRASATORLightBlue { get; } = Color.FromArgb(98, 188, 254);
        public static Color OnlineColor { get; } = Color.Lime;
        public static Color OfflineColor { get; } = Color.Red;

        /// <summary>
        /// Sizes are in pixels rather than points, so 15F means 15 pixels. BaseFont differs from
        /// this font only by being bold.
        /// </summary>
        public static Font BodyFont { get; } =
            new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Pixel, 0);

        public static Font BaseFont { get; } =
            new Font("Segoe UI", 15F, FontStyle.Bold, GraphicsUnit.Pixel, 0);

        public static Font SubtitleFont { get; } =
            new Font("Segoe UI", 20F, FontStyle.Bold, GraphicsUnit.Pixel, 0);
    }
}
