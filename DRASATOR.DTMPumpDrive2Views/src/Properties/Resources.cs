/*
 * Gives typed access to the assembly's embedded resources: each property looks its name up in one
 * shared ResourceManager, bitmaps through GetObject and column titles through GetString.
 */
using System.Drawing;
using System.Resources;

namespace DRASATOR.DTMPumpDrive2Views.Properties
{
    /// <summary>The IO views' state icons and list column titles (Resources.resx).</summary>
    internal class Resources
    {
        /// <summary>
        /// Created by ResourceManager on first use and reused afterwards.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("DRASATOR.DTMPumpDrive2Views.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// GetObject returns null for a name that is not in the resources, so the cast then yields
        /// a null Bitmap rather than throwing.
        /// </summary>
        internal static Bitmap Button_Blank_Blue_icon => (Bitmap)ResourceManager.GetObject("Button_Blank_Blue_icon");
        internal static Bitmap Button_Blank_Gray_Disabled_icon => (Bitmap)ResourceManager.GetObject("Button_Blank_Gray_Disabled_icon");
        internal static Bitmap Button_Blank_Gray_icon => (Bitmap)ResourceManager.GetObject("Button_Blank_Gray_icon");
        internal static Bitmap Button_Blank_Green_icon => (Bitmap)ResourceManager.GetObject("Button_Blank_Green_icon");
        /// <summary>
        /// GetString picks the text for the current UI culture and falls back to the neutral
        /// resources.
        /// </summary>
        internal static string Column_Menu => ResourceManager.GetString("Column_Menu");
        internal static string Column_Name => ResourceManager.GetString("Column_Name");
        internal static string Column_Value => ResourceManager.GetString("Column_Value");
        internal static string Column_Unit => ResourceManager.GetString("Column_Unit");
    }
}
