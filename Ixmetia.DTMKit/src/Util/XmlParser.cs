/*
 * Loads an XML file once and answers XPath queries against it: whether a node exists, and the text
 * value of the first match.
 */
using System.Xml;
using System.Xml.XPath;

namespace Ixmetia.DTMKit.Util
{
    /// <summary>
    /// Summary description for XmlParser.
    /// </summary>
    public class XmlParser
    {
        private XmlDocument Xml { get; set; }


        public XmlParser(string xmlFilename)
        {
            Xml = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            Xml.XmlResolver = null;
            Xml.Load(xmlFilename);
        }


        public bool ContainsElement(string xPath)
        {
            return (Xml.SelectSingleNode(xPath) != null);
        }


        public string GetStringValue(string xPath)
        {
            XmlNode node = Xml.SelectSingleNode(xPath);
            if (node == null)
                return "";

            // XmlNode.Value is null for element nodes, so XPaths should select an attribute or
            // text node, e.g. "//Root/@name".
            return node.Value;
        }
    }
}
