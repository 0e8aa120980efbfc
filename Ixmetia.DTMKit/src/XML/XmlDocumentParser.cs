namespace Ixmetia.DTMKit.Xml
{
    #region Dependencies

    using System;
    using System.Xml;

    #endregion


    /// <summary>
    /// The class <c>XmlDocumentParser</c> provides load methods to read xml node values.
    /// </summary>
    public class XmlDocumentParser
    {
        #region Constructors

        /// <summary>
        /// Only static members are offered, so instances are not allowed.
        /// </summary>
        private XmlDocumentParser()
        {
        }

        #endregion

        #region Methods and Destructors

        /// <summary>
        /// Read a xml node value as uint.
        /// </summary>
        /// <param name="xmlDocument">
        /// The xml document.
        /// </param>
        /// <param name="xPath">
        /// The xml path of the node.
        /// </param>
        /// <param name="fromBase">
        /// The base the value is saved in.
        /// </param>
        /// <returns>
        /// The xml node value.
        /// </returns>
        public static uint LoadXmlUIntValue(XmlDocument xmlDocument, string xPath, int fromBase = 10)
        {
            // A missing node yields an empty string, and Convert.ToUInt32 throws on it. The
            // fromBase argument must be 2, 8, 10 or 16, so "FF" with base 16 gives 255.
            string strValue = LoadXmlStringValue(xmlDocument, xPath, true);
            return Convert.ToUInt32(strValue, fromBase);
        }

        /// <summary>
        /// Read a xml node value as int.
        /// </summary>
        /// <param name="xmlDocument">
        /// The xml document.
        /// </param>
        /// <param name="xPath">
        /// The xml path of the node.
        /// </param>
        /// <returns>
        /// The xml node value.
        /// </returns>
        public static int LoadXmlIntValue(XmlDocument xmlDocument, string xPath)
        {
            string strValue = LoadXmlStringValue(xmlDocument, xPath, true);
            // Throws FormatException when the node is missing, because the value is then an empty
            // string.
            return int.Parse(strValue);
        }

        /// <summary>
        /// Read a xml node value as long.
        /// </summary>
        /// <param name="xmlDocument">
        /// The xml document.
        /// </param>
        /// <param name="xPath">
        /// The xml path of the node.
        /// </param>
        /// <param name="fromBase">
        /// The base the value is saved in.
        /// </param>
        /// <returns>
        /// The xml node value.
        /// </returns>
        public static long LoadXmlLongValue(XmlDocument xmlDocument, string xPath, int fromBase = 10)
        {
            string strValue = LoadXmlStringValue(xmlDocument, xPath, true);
            return Convert.ToInt64(strValue, fromBase);
        }

        /// <summary>
        /// Read a xml node value as bool.
        /// </summary>
        /// <param name="xmlDocument">
        /// The xml document.
        /// </param>
        /// <param name="xPath">
        /// The xml path of the node.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <returns>
        /// The xml node value.
        /// </returns>
        public static bool LoadXmlBoolValue(XmlDocument xmlDocument, string xPath, bool defaultValue = false)
        {
            string strValue = LoadXmlStringValue(xmlDocument, xPath, true);
            // A missing node or a node without a value returns the default. Any other text must be
            // "True" or "False" in any case, or bool.Parse throws.
            if (strValue.Length == 0)
            {
                return defaultValue;
            }

            return bool.Parse(strValue);
        }

        /// <summary>
        /// Read a xml node value as string.
        /// </summary>
        /// <param name="xmlDocument">
        /// The xml document.
        /// </param>
        /// <param name="xPath">
        /// The xml path of the node.
        /// </param>
        /// <param name="assertOnFail">
        /// Not evaluated.
        /// </param>
        /// <returns>
        /// The xml node value.
        /// </returns>
        public static string LoadXmlStringValue(XmlDocument xmlDocument, string xPath, bool assertOnFail = true)
        {
            // SelectSingleNode is called without a namespace manager, so prefixed paths cannot be
            // resolved here. A path to an element, whose Value is null, yields an empty string.
            XmlNode newNode = xmlDocument.SelectSingleNode(xPath);
            string strValue = "";

            if (newNode != null)
            {
                if (newNode.Value != null)
                {
                    strValue = newNode.Value;
                }
            }

            return strValue;
        }

        #endregion
    }
}
