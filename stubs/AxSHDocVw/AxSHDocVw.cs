// Stands in for the web-browser ActiveX wrapper (AxSHDocVw, SHDocVw): instead of rendering HTML it
// shows the document's text in a read-only text box, keeps the document written through mshtml,
// starts an empty document and raises NavigateComplete2 on Navigate2 (nothing is loaded from files
// or the web), and prints the text after a print dialog for ExecWB(PRINT).
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using mshtml;

namespace SHDocVw
{
    public enum OLECMDID { OLECMDID_PRINT = 6 }
    public enum OLECMDEXECOPT { OLECMDEXECOPT_DODEFAULT = 0 }
}

namespace AxSHDocVw
{
    using SHDocVw;

    public class DWebBrowserEvents2_NavigateComplete2Event
    {
    }

    public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);

    /// <summary>The loaded page: its HTML, with the body being what lies between the body tags.</summary>
    internal class HtmlDocument : IHTMLDocument2, IHTMLElement
    {
        private readonly Action mChanged;
        internal readonly StringBuilder Html = new StringBuilder();
        internal HtmlDocument(Action changed) { mChanged = changed; }

        public IHTMLElement body => this;

        public void write(params object[] psarray)
        {
            foreach (var o in psarray) Html.Append(o);
            mChanged();
        }

        public string innerHTML
        {
            get
            {
                var m = Regex.Match(Html.ToString(), "<body[^>]*>(.*?)(</body>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return m.Success ? m.Groups[1].Value : Html.ToString();
            }
            set { Html.Clear(); Html.Append(value); mChanged(); }
        }
    }

    public class AxWebBrowser : UserControl // a UserControl lays out its docked document view under Mono (a plain Control does not)
    {
        private readonly TextBox mView = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = true };
        private HtmlDocument mDocument;

        public AxWebBrowser()
        {
            Controls.Add(mView);
            mDocument = new HtmlDocument(ShowDocument);
        }

        public object Document => mDocument;

        public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;

        /// <summary>Starts an empty page (the only one asked for is about:blank), then raises NavigateComplete2.</summary>
        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            mDocument = new HtmlDocument(ShowDocument);
            ShowDocument();
            NavigateComplete2?.Invoke(this, new DWebBrowserEvents2_NavigateComplete2Event());
        }

        private string PlainText()
        {
            string text = Regex.Replace(mDocument.Html.ToString(), @"<(br|/p|/tr|/h\d|/div|/li)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(td|th)[^>]*>", "\t", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            return WebUtility.HtmlDecode(text);
        }

        private void ShowDocument() => mView.Text = PlainText();

        /// <summary>PRINT prints the page text.</summary>
        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt)
        {
            var lines = PlainText().Replace("\r\n", "\n").Split('\n');
            int next = 0;
            using (var doc = new PrintDocument())
            {
                doc.PrintPage += (s, e) =>
                {
                    float y = e.MarginBounds.Top, h = Font.GetHeight(e.Graphics);
                    while (next < lines.Length && y + h <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], Font, Brushes.Black, e.MarginBounds.Left, y);
                        y += h;
                    }
                    e.HasMorePages = next < lines.Length;
                };
                using (var dialog = new PrintDialog { Document = doc })
                    if (dialog.ShowDialog() == DialogResult.OK) doc.Print();
            }
        }
    }
}
