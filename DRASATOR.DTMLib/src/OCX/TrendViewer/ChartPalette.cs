/*
 * A fixed colour palette, built once in the static constructor from hex strings and looked up by
 * index with wraparound. It can return the stored colour, an opaque copy of it, or a GDI+ bitmap
 * filled with the opaque colour, which TrendControlOptions uses for its curve column icons.
 */
using System.Collections.ObjectModel;
using windowsDrawing = System.Drawing;
using wpfMedia = System.Windows.Media;

namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    internal static class ChartPalette
    {
        private static readonly ReadOnlyCollection<wpfMedia.Color> mColors;
        private static readonly int mCount;

        static ChartPalette()
        {
            var colors = new[]
                         {
                             HexToColor("#881BA1E2"),
                             HexToColor("#88A05000"),
                             HexToColor("#88339933"),
                             HexToColor("#88A2C139"),
                             HexToColor("#88D80073"),
                             HexToColor("#88F09609"),
                             HexToColor("#88E671B8"),
                             HexToColor("#88A200FF"),
                             HexToColor("#88E51400"),
                             HexToColor("#8800ABA9"),
                             HexToColor("#887F825B"),
                             HexToColor("#88FFE463")
                         };
            mCount = colors.Length;
            mColors = new ReadOnlyCollection<wpfMedia.Color>(colors);
        }

        /// <summary>
        /// Wraps around the 12 entries, so index 13 gives entry 1; a negative index gives a
        /// negative remainder and the indexer throws.
        /// </summary>
        public static wpfMedia.Color GetColorByIndex(int index)
        {
            return mColors[index % mCount];
        }

        public static wpfMedia.Color GetOpaqueColorByIndex(int index)
        {
            var color = GetColorByIndex(index);
            // Color is a struct, so this changes only the returned copy and not the palette entry.
            color.A = 255;
            return color;
        }

        /// <summary>
        /// The bitmap is returned without being disposed; the caller owns it, as the image list in
        /// TrendControlOptions does.
        /// </summary>
        public static windowsDrawing.Bitmap CreateSolidColorBitmapByIndex(int width, int height, int index)
        {
            var color = ConvertColor(GetOpaqueColorByIndex(index));
            var image = new windowsDrawing.Bitmap(width, height);
            using (var graphics = windowsDrawing.Graphics.FromImage(image))
            {
                graphics.Clear(color);
            }
            return image;
        }

        private static windowsDrawing.Color ConvertColor(wpfMedia.Color color)
        {
            return windowsDrawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        private static wpfMedia.Color HexToColor(string hex)
        {
            // WPF's ColorConverter parses the string and returns object, so the result is cast to
            // Color.
            return (wpfMedia.Color)wpfMedia.ColorConverter.ConvertFromString(hex);
        }
    }
}
