// Stands in for the web-browser ActiveX wrapper (AxSHDocVw, SHDocVw): instead of rendering HTML it
// shows the document's text in a read-only text box, keeps the document written through mshtml,
// raises NavigateComplete2 after Navigate2 and prints the text for ExecWB(PRINT).
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using mshtml;

namespace SHDocVw
{
    public enum OLECMDID { OLECMDID_OPEN = 1, OLECMDID_SAVEAS = 4, OLECMDID_PRINT = 6, OLECMDID_PRINTPREVIEW = 7, OLECMDID_PAGESETUP = 8 }
    public enum OLECMDEXECOPT { OLECMDEXECOPT_DODEFAULT = 0, OLECMDEXECOPT_PROMPTUSER = 1, OLECMDEXECOPT_DONTPROMPTUSER = 2, OLECMDEXECOPT_SHOWHELP = 3 }
}

namespace AxSHDocVw
{
    using SHDocVw;

    public class DWebBrowserEvents2_NavigateComplete2Event
    {
        public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL) { this.pDisp = pDisp; this.uRL = uRL; }
        public object pDisp;
        public object uRL;
    }

    public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);

    /// <summary>The loaded page: its HTML, with the body being what lies between the body tags.</summary>
    internal class HtmlDocument : IHTMLDocument2, IHTMLElement
    {
        private readonly Action mChanged;
        internal readonly StringBuilder Html = new StringBuilder();
        internal HtmlDocument(string html, Action changed) { Html.Append(html); mChanged = changed; }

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

    public class AxWebBrowser : Control
    {
        private readonly TextBox mView = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = true };
        private HtmlDocument mDocument;

        public AxWebBrowser()
        {
            Controls.Add(mView);
            mDocument = new HtmlDocument("", ShowDocument);
        }

        public object Document => mDocument;
        public string LocationURL { get; private set; } = "";

        public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;

        /// <summary>Loads about:blank, a file or an http page as text, then raises NavigateComplete2.</summary>
        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            string url = Convert.ToString(URL);
            string html = "";
            if (!string.Equals(url, "about:blank", StringComparison.OrdinalIgnoreCase))
            {
                if (File.Exists(url)) html = File.ReadAllText(url);
                else if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile && File.Exists(uri.LocalPath)) html = File.ReadAllText(uri.LocalPath);
                else using (var client = new WebClient()) html = client.DownloadString(url);
            }
            LocationURL = url;
            mDocument = new HtmlDocument(html, ShowDocument);
            ShowDocument();
            NavigateComplete2?.Invoke(this, new DWebBrowserEvents2_NavigateComplete2Event(this, url));
        }

        public void Navigate(string url)
        {
            object u = url, none = null;
            Navigate2(ref u, ref none, ref none, ref none, ref none);
        }

        private string PlainText()
        {
            string text = Regex.Replace(mDocument.Html.ToString(), @"<(br|/p|/tr|/h\d|/div|/li)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(td|th)[^>]*>", "\t", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            return WebUtility.HtmlDecode(text);
        }

        private void ShowDocument() => mView.Text = PlainText();

        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt)
        {
            object none = null;
            ExecWB(cmdID, cmdexecopt, ref none, ref none);
        }

        /// <summary>PRINT prints the page text; the other commands are not offered here.</summary>
        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
        {
            if (cmdID != OLECMDID.OLECMDID_PRINT) throw new NotSupportedException(cmdID + " is not supported by this browser stand-in.");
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
                if (cmdexecopt == OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER) { doc.Print(); return; }
                using (var dialog = new PrintDialog { Document = doc })
                    if (dialog.ShowDialog() == DialogResult.OK) doc.Print();
            }
        }
    }
}
