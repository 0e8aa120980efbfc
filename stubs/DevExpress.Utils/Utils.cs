// Stands in for the DevExpress utility library (DevExpress.Utils, DevExpress.LookAndFeel,
// DevExpress.XtraEditors.Controls): an image list, a tooltip controller over the WinForms ToolTip,
// the skin setting and the shared enums.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    /// <summary>Images referred to by index from bar items and grid views.</summary>
    public class ImageCollection
    {
        public List<Image> Images { get; } = new List<Image>();
        public void AddImage(Image image) => Images.Add(image);
        public Image this[int index] => index >= 0 && index < Images.Count ? Images[index] : null;
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
    }

    /// <summary>Shows tooltips on controls through one shared WinForms ToolTip.</summary>
    public class ToolTipController
    {
        private readonly ToolTip mToolTip = new ToolTip();
        public static ToolTipController DefaultController { get; } = new ToolTipController();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>Rounded corners and a beak both mean the balloon look here.</summary>
        public bool Rounded { get => mToolTip.IsBalloon; set => mToolTip.IsBalloon = value; }
        public bool ShowBeak { get => mToolTip.IsBalloon; set => mToolTip.IsBalloon = value; }

        public void SetToolTip(Control control, string text)
        {
            if (!Appearance.BackColor.IsEmpty)
            {
                mToolTip.OwnerDraw = true;
                mToolTip.BackColor = Appearance.BackColor;
                mToolTip.Draw -= OnDraw;
                mToolTip.Draw += OnDraw;
            }
            mToolTip.SetToolTip(control, text);
        }

        private static void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText();
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>The application-wide skin name; the WinForms controls keep their own look.</summary>
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
        public string SkinName { get; private set; } = "";
        public void SetSkinStyle(string skinName) => SkinName = skinName;
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
}
