using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Ixmetia.DTMKit.Controls.BasicControls
{
    /// <summary>
    /// A text box that checks its text against RegEx: a matching text raises ValueChangedEvent, a
    /// text that does not match raises NoMatchEvent (and is shown red when ShowErrors is set).
    /// </summary>
    public class TextChecked : TextBox
    {
        public delegate void NoMatchHandler(TextChecked control, Match match);
        public delegate void ValueChangedHandler(TextChecked control, string valstr);

        public event NoMatchHandler NoMatchEvent;
        public event ValueChangedHandler ValueChangedEvent;

        /// <summary>Pattern the whole text must match; null or empty accepts any text.</summary>
        public string RegEx { get; set; }

        public bool ShowErrors { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Match match = string.IsNullOrEmpty(RegEx) ? null : Regex.Match(Text, RegEx);
            bool ok = match == null || (match.Success && match.Value == Text);
            if (ShowErrors)
                ForeColor = ok ? SystemColors.WindowText : Color.Red;
            if (ok)
                ValueChangedEvent?.Invoke(this, Text);
            else
                NoMatchEvent?.Invoke(this, match);
        }
    }
}
