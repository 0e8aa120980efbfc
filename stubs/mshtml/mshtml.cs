// Stands in for the MSHTML document interfaces (mshtml): the document the web-browser stand-in
// (AxSHDocVw) hands out, with the written HTML and its body.
namespace mshtml
{
    public interface IHTMLElement
    {
        string innerHTML { get; set; }
    }

    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
        void write(params object[] psarray);
    }
}
