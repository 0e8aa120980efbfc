// Stands in for the DTM toolkit's common library (Ixmetia.Common): combo box helpers.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ixmetia.Common.ExtensionMethods
{
    public static class ComboBoxExtension
    {
        /// <summary>Replaces the combo box's items with the given texts.</summary>
        public static void SetItems(this ComboBox comboBox, IEnumerable<string> items)
        {
            comboBox.BeginUpdate();
            comboBox.Items.Clear();
            comboBox.Items.AddRange(items.Cast<object>().ToArray());
            comboBox.EndUpdate();
        }

        /// <summary>Widens the drop-down list to its widest item's text; it never narrows it.</summary>
        public static void UpdateDropDownWidth(this ComboBox comboBox)
        {
            int width = 0;
            foreach (var item in comboBox.Items)
                width = System.Math.Max(width, TextRenderer.MeasureText(item.ToString(), comboBox.Font).Width);
            if (width > comboBox.DropDownWidth) comboBox.DropDownWidth = width;
        }
    }
}
