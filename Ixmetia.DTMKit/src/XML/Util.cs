namespace Ixmetia.DTMKit.XML
{
    #region Dependencies

    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    using Ixmetia.DTMKit.ErrorHandling;
    using Ixmetia.DTMKit.FDT;
    using Ixmetia.DTMKit.Trace;

    #endregion


    /// <summary>
    /// Utility class.
    /// </summary>
    public class Util
    {
        #region Methods

        /// <summary>
        /// Convert a boolean value to xml.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>The xml value.</returns>
        public static string ToXML(bool val)
        {
            if (val)
            {
                // Booleans are written as "1" or "0", matching what AttrToBool accepts on reading.
                return "1";
            }
            return "0";
        }

        /// <summary>
        /// Get attribute value as boolean.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <param name="attrname">
        /// The attrname.
        /// </param>
        /// <returns>
        /// true, if "true" or "1".
        /// </returns>
        public static bool AttrToBool(XmlNode node, string attrname)
        {
            string _str = Attr(node, attrname);
            // Throws when the node is null, because Attr then returns null. A missing attribute
            // gives false.
            return _str.ToLower().Equals("true") || _str.Equals("1");
        }

        /// <summary>
        /// Get attribute value as long.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <param name="attrname">
        /// The attrname.
        /// </param>
        /// <returns>
        /// The attribute value.
        /// </returns>
        public static long AttrToInt64(XmlNode node, string attrname)
        {
            return long.Parse(Attr(node, attrname));
        }

        /// <summary>
        /// Get attribute value as int.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <param name="attrname">
        /// The attrname.
        /// </param>
        /// <returns>
        /// The attribute value.
        /// </returns>
        public static int AttrToInt(XmlNode node, string attrname)
        {
            return int.Parse(Attr(node, attrname));
        }

        /// <summary>
        /// Get attribute value as int.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <param name="attrname">
        /// The attrname.
        /// </param>
        /// <returns>
        /// The attribute value.
        /// </returns>
        public static int AttrToIntHex(XmlNode node, string attrname)
        {
            // Parses base 16 without a "0x" prefix requirement, so "1A" gives 26. An empty or
            // missing attribute throws.
            return Convert.ToInt32(Attr(node, attrname), 16);
        }

        /// <summary>
        /// Get the string value of a xml attribute.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <param name="attrname">
        /// The attrname.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string Attr(XmlNode node, string attrname)
        {
            if (node == null)
            {
                // A null node gives null, while a missing attribute gives an empty string. Callers
                // that parse the result treat both as errors.
                return null;
            }

            // Throws when the node has no attribute collection, for example a text node.
            XmlNode att = node.Attributes.GetNamedItem(attrname);
            if (att == null)
            {
                return "";
            }

            return att.Value;
        }

        /// <summary>
        /// Get the node value of an xml element node.
        /// </summary>
        /// <param name="subDeviceNode">
        /// The node.
        /// </param>
        /// <param name="elementName">
        /// The elementName.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public static int? ElementToInt32(XmlNode subDeviceNode, string elementName)
        {
            int? result = null;
            XmlNode innernode = subDeviceNode.SelectSingleNode(elementName);
            if (innernode != null)
            {
                if (!string.IsNullOrEmpty(innernode.InnerText))
                {
                    // An empty or missing element gives null, but non-numeric text throws.
                    result = int.Parse(innernode.InnerText);
                }
            }

            return result;
        }

        /// <summary>
        /// Adds a string to the string builder.
        /// </summary>
        /// <param name="_sb">
        /// The _sb.
        /// </param>
        /// <param name="_string">
        /// The _string.
        /// </param>
        public static void AddString(StringBuilder _sb, string _string)
        {
            // Characters 0x1F are blanked and double quotes are dropped, because the result is
            // placed inside a quoted attribute. WriteString escapes &, < and >.
            _string = _string.Replace((char)0x1F, ' ');
            _string = _string.Replace("\"", "");

            // The writer is never flushed. Writes reach the builder only through the writer's
            // internal handling.
            StringWriter sw = new StringWriter(_sb);
            XmlTextWriter xw = new XmlTextWriter(sw);
            xw.WriteString(_string);
        }

        /// <summary>
        /// The write xml string.
        /// </summary>
        /// <param name="_sb">
        /// The sb.
        /// </param>
        /// <param name="_string">
        /// The string.
        /// </param>
        public static void WriteXMLString(StringBuilder _sb, string _string)
        {
            StringWriter sw = new StringWriter(_sb);
            XmlTextWriter xw = new XmlTextWriter(sw);
            xw.WriteString(_string);
        }

        /// <summary>
        /// The read xml string.
        /// </summary>
        /// <param name="xmlString">
        /// The string.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ReadXMLString(string xmlString)
        {
            // "&amp;" is decoded after the others, so "&amp;lt;" turns into "&lt;" and not "<".
            xmlString = xmlString.Replace("&lt;", "<");
            xmlString = xmlString.Replace("&gt;", ">");
            xmlString = xmlString.Replace("&quot;", "\"");
            xmlString = xmlString.Replace("&amp;", "&");
            xmlString = xmlString.Replace("&apos;", "'");
            return xmlString;
        }

        /// <summary>
        /// The read xml.
        /// </summary>
        /// <param name="filename">
        /// The file.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ReadXML(string filename)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(filename);
                string xml = sr.ReadToEnd();
                // Closed on both paths, so the file is not held open when ReadToEnd fails.
                sr.Close();
                return xml;
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(ex.Message, ex);

                if (sr != null)
                {
                    sr.Close();
                }

                throw;
            }
        }

        /// <summary>
        /// The get xml attribut.
        /// </summary>
        /// <param name="filename">
        /// The filename.
        /// </param>
        /// <param name="xPath">
        /// The x path.
        /// </param>
        /// <param name="attributeName">
        /// The attribute name.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetXMLAttribut(string filename, string xPath, string attributeName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filename);
            XmlNode node = doc.SelectSingleNode(xPath);

            if (node != null)
            {
                XmlAttribute attr = node.Attributes[attributeName];
                if (attr != null)
                {
                    return attr.Value;
                }
            }

            return "";
        }

        /// <summary>
        /// The to xml.
        /// </summary>
        /// <param name="_dev">
        /// The _dev.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ToXML(DTMDeviceType _dev)
        {
            Handler.Assert(_dev != null, "Devicetype not set");
            Handler.Assert(_dev.VersionInformation != null, "Devicetype.VersionInformation not set");

            // Values are concatenated without escaping, so names must not contain quotes or
            // markup.
            string xml = "<fdt:DtmDeviceType deviceTypeInformation=\"" + _dev.Info + "\">" + ToXML(_dev.VersionInformation);

            xml += "<fdt:SupportedLanguages>";

            // LanguageIDs must be non-null, unlike BusCategories, which is checked.
            for (int i = 0; i < _dev.LanguageIDs.Length; i++)
            {
                xml = xml + "<fdt:LanguageId languageId=\"" + _dev.LanguageIDs[i] + "\"/>";
            }

            xml += "</fdt:SupportedLanguages><fdt:BusCategories>";
            if (_dev.BusCategories != null)
            {
                for (int i = 0; i < _dev.BusCategories.Length; i++)
                {
                    xml += ToXML(_dev.BusCategories[i]);
                }
            }

            xml += "</fdt:BusCategories>";

            // The icon element is written only when the file exists at generation time.
            if (File.Exists(_dev.DeviceIconPath))
            {
                xml += "<fdt:DeviceIcon path=\"" + _dev.DeviceIconPath + "\"/>";
            }

            xml += "</fdt:DtmDeviceType>";
            return xml;
        }

        /// <summary>
        /// Converts a BusCategory object to xml.
        /// </summary>
        /// <param name="_cat">
        /// The _cat.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ToXML(BusCategory _cat)
        {
            // The GUID is uppercased. The name attribute is written only when the name is
            // non-empty, and a null name throws.
            string type = _cat.required ? "required" : "supported";

            StringBuilder xml = new StringBuilder();

            xml.Append("<fdt:BusCategory busCategory=\"");
            xml.Append(_cat.guid.ToString().ToUpper());
            xml.Append("\"");

            if (_cat.name.Length > 0)
            {
                xml.Append(" busCategoryName=\"");
                xml.Append(_cat.name);
                xml.Append("\"");
            }

            xml.Append(">");
            xml.Append("<fdt:CommunicationTypeEntry communicationType=\"");
            xml.Append(type);
            xml.Append("\"/></fdt:BusCategory>");
            return xml.ToString();
        }

        /// <summary>
        /// Converts a VersionInformation object to xml.
        /// </summary>
        /// <param name="_versinfo">
        /// The _versinfo.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ToXML(VersionInformation _versinfo)
        {
            return "<fdt:VersionInformation descriptor=\"Default Documentation\" name=\"" + _versinfo.name + "\" vendor=\""
                   + _versinfo.vendor + "\" version=\"" + _versinfo.version + "\" date=\""
                   + _versinfo.Date.ToString("yyyy-MM-dd") + "\"/>";
        }

        /// <summary>
        /// Converts the content of a BusCategory array to xml.
        /// </summary>
        /// <param name="_busCategories">
        /// The _bus categories.
        /// </param>
        /// <param name="_schemaPath">
        /// The _schema path.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ToXML(BusCategory[] _busCategories, string _schemaPath)
        {
            StringBuilder sb = new StringBuilder();
            // A null array gives an empty string. Each category gets one entry that points to the
            // same schema path.
            if (_busCategories != null)
            {
                for (int i = 0; i < _busCategories.Length; i++)
                {
                    sb.Append(
                        string.Format(
                            "<DtmSchemaPath fdt:busCategory=\"{0}\" fdt:path=\"{1}\"/>",
                            _busCategories[i].guid.ToString().ToUpper(),
                            _schemaPath));
                }

                return sb.ToString();
            }

            return "";
        }

        /// <summary>
        /// Writes an xml attribute.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="valuestr">
        /// The valuestr.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string XMLAttribute(string name, string valuestr)
        {
            // An empty value leaves the attribute out entirely. A null value is not equal to ""
            // and would emit the attribute with an empty value.
            if (valuestr != "")
            {
                return " " + name + "=\"" + valuestr + "\"";
            }

            return "";
        }

        /// <summary>
        /// Converts a StorageState enum to xml.
        /// </summary>
        /// <param name="_state">
        /// The _state.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ToXML(StorageState _state)
        {
            // Enum values that are not listed give an empty name, so no attribute is written.
            string statename = "";
            switch (_state)
            {
                case StorageState.Persistent:
                    statename = "persistent";
                    break;

                case StorageState.Transient:
                    statename = "transient";
                    break;
            }

            return XMLAttribute("fdt:storageState", statename);
        }

        /// <summary>
        /// Parse the UserLevel enum into xml.
        /// </summary>
        /// <param name="_node">
        /// The _node.
        /// </param>
        /// <returns>
        /// The <see cref="UserLevel"/>.
        /// </returns>
        public static UserLevel UserLevelFromXML(XmlNode _node)
        {
            // Defaults to Observer when the attribute is missing. An unknown value is logged and
            // also falls back to Observer, with names matched case-insensitively.
            UserLevel level = UserLevel.Observer;
            XmlNode attr = _node.Attributes["userLevel"];
            if (attr != null)
            {
                string sLevel = attr.Value;
                try
                {
                    level = (UserLevel)Enum.Parse(level.GetType(), sLevel, true);
                }
                catch (Exception ex)
                {
                    KitLogger.GetErrorLogger().Error(string.Empty, ex);
                }
            }

            return level;
        }

        /// <summary>
        /// Convert a single OperationPhase to xml.
        /// </summary>
        /// <param name="_node">
        /// The _node.
        /// </param>
        /// <returns>
        /// The <see cref="OperationPhase"/>.
        /// </returns>
        public static OperationPhase OperationPhaseFromXML(XmlNode _node)
        {
            return OperationPhase.Commissioning;
        }

        /// <summary>
        /// Converts a DataSetState enum to xml.
        /// </summary>
        /// <param name="_state">
        /// The _state.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ToXML(DataSetState _state)
        {
            string statename = "";

            switch (_state)
            {
                case DataSetState.AllDataLoaded:
                    statename = "allDataLoaded";
                    break;

                case DataSetState.Default:
                    statename = "default";
                    break;

                case DataSetState.InvalidModified:
                    statename = "invalidModified";
                    break;

                case DataSetState.ValidModified:
                    statename = "validModified";
                    break;
            }

            return XMLAttribute("fdt:dataSetState", statename);
        }

        /// <summary>
        /// Converts a byte array to a string.
        /// </summary>
        /// <param name="_frame">
        /// The _frame.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ToString(byte[] _frame)
        {
            StringBuilder str = new StringBuilder();
            if (_frame != null)
            {
                foreach (byte by in _frame)
                {
                    // Two uppercase hex digits per byte, so {0x0A, 0xFF} gives "0AFF".
                    str.Append(by.ToString("X2"));
                }
            }

            return str.ToString();
        }

        /// <summary>
        /// Converts a string to a byte array.
        /// </summary>
        /// <param name="_hexframe">
        /// The _hexframe.
        /// </param>
        /// <returns>
        /// The <see cref="byte[]"/>.
        /// </returns>
        public static byte[] FromString(string _hexframe)
        {
            // An odd trailing digit is ignored, so "ABC" gives one byte, 0xAB. A null string
            // throws.
            int size = _hexframe.Length / 2;
            byte[] frame = new byte[size];
            for (int i = 0; i < size; i++)
            {
                frame[i] = byte.Parse(_hexframe.Substring(i * 2, 2), NumberStyles.HexNumber);
            }

            return frame;
        }

        /// <summary>
        /// The is attribute null or empty.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <param name="attribute">
        /// The attribute.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsAttributeNullOrEmpty(XmlNode node, string attribute)
        {
            // Read the attribute text value from the XML node
            string strValue = Attr(node, attribute);
            // Covers both a null node and a missing or empty attribute.
            if (strValue == null || strValue == string.Empty)
            {
                // If the attribute value does not exists
                return true;
            }

            // If the attribute value exists.
            return false;
        }

        /// <summary>
        /// Format XML String by adding indent and new lines.
        /// </summary>
        /// <param name="sUnformattedXml">
        /// The unformatted xml.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string FormatXMLString(string sUnformattedXml)
        {
            XmlDocument xd = new XmlDocument();
            // Throws XmlException on malformed input before any writer is created.
            xd.LoadXml(sUnformattedXml);

            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            XmlTextWriter xtw = null;

            try
            {
                // Set the formatting property of the XmlTextWriter to Indented
                // which writes contents of the XML with indenting
                xtw = new XmlTextWriter(sw);
                xtw.Formatting = Formatting.Indented;
                xd.WriteTo(xtw);
            }
            finally
            {
                // Clean up and close the XmlTextWriter
                if (xtw != null)
                {
                    xtw.Close();
                }
            }

            return sb.ToString();
        }

        #endregion
    }
}
