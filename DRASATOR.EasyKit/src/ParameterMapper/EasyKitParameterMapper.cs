/*
 * Builds a lookup of EasyKit service variables, keyed by name, from a report.xml document. Parse
 * gathers the rep:serviceVar elements, but only when a rep:serviceInterface element exists, and
 * turns each one into an EasyKitParameterMappingEntry holding its identifier text, type and
 * default value. Add keeps the first entry for each name. EasyKitCommunicationManager resolves
 * variable names through GetEasykitParameterMappingEntry before every read and write.
 */
using System;
using System.Collections;
using System.Xml;
using DRASATOR.EasyKit.Configuration;

namespace DRASATOR.EasyKit.ParameterMapper
{
    public class EasyKitParameterMapper
    {
        /// <summary>
        /// Keys are the rep:name values; values are EasyKitParameterMappingEntry objects.
        /// </summary>
        private Hashtable mParameterMappingTable;

        public EasyKitParameterMapper(XmlDocument reportXmlDoc)
        {
            mParameterMappingTable = new Hashtable();
            Parse(reportXmlDoc);
        }

        private void Parse(XmlDocument xmlDoc)
        {
            try
            {
                string varName = string.Empty;
                string varId = string.Empty;

                XmlNamespaceManager xnsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                xnsmgr.AddNamespace("rep", @"http://easykit.informatik.tu-muenchen.de/schema/report");

                // Only checks that the element exists; the variables below are searched across the
                // whole document, not only inside this element.
                XmlNode xmlNodeReport = xmlDoc.DocumentElement.SelectSingleNode("//rep:serviceInterface", xnsmgr);

                if (xmlNodeReport != null)
                {
                    XmlNodeList xmlVarList = xmlDoc.DocumentElement.SelectNodes("//rep:serviceVar", xnsmgr);

                    if (xmlVarList != null)
                    {
                        // One try block wraps the whole loop, so the first entry whose type cannot
                        // be converted ends parsing: entries added before it stay, later ones are
                        // lost, and a single error is logged.
                        foreach (XmlNode varItem in xmlVarList)
                        {
                            EasyKitParameterMappingEntry easyKitParameterMappingEntry = new EasyKitParameterMappingEntry();

                            varName = Ixmetia.DTMKit.XML.Util.Attr(varItem, "rep:name");
                            varId = Ixmetia.DTMKit.XML.Util.Attr(varItem, "rep:identifier");

                            easyKitParameterMappingEntry.Identifier = varId;
                            easyKitParameterMappingEntry.ParameterName = varName;
                            // Either returns a valid type or throws, so the UInt32 default on the
                            // entry field is never kept.
                            easyKitParameterMappingEntry.ParameterType = GetParameterType(varItem);
                            easyKitParameterMappingEntry.DefaultValue = GetDefaultValue(varItem);

                            Add(varName, easyKitParameterMappingEntry);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                var error = String.Format("Error while parsing '{0}'. {1}", EasyKitConfig.EASYKIT_REPORT_XML_FILE, e.Message);
                Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger().Error(error);
            }
        }

        /// <summary>
        /// Returns 0 when the attribute is missing, empty or unparsable. Parsing uses the invariant
        /// culture, so the value is read the same way on every machine.
        /// </summary>
        private double GetDefaultValue(XmlNode serviceVarNode)
        {
            // Examples: "1.5" gives 1.5, while a missing attribute or "abc" gives 0.
            double defaultValue = 0;

            try
            {
                string strDefaultValue = Ixmetia.DTMKit.XML.Util.Attr(serviceVarNode, "rep:defaultValue");
                if (strDefaultValue != null && strDefaultValue.Length > 0)
                {
                    defaultValue = Double.Parse(strDefaultValue, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                // ignore it, used default value will be 0
            }

            return defaultValue;
        }

        /// <summary>
        /// Throws an exception if report.xml has a datatype,
        /// which can't be converted to a easykit type
        /// </summary>
        /// <param name="serviceVarNode"></param>
        /// <returns></returns>
        private EasyKitParameterType GetParameterType(XmlNode serviceVarNode)
        {
            try
            {
                string type = Ixmetia.DTMKit.XML.Util.Attr(serviceVarNode, "rep:type");
                if (type != null && type.Length > 0)
                {
                    // Matching ignores case on the prefixed name: type "uint16" becomes
                    // "EasyTypeuint16" and parses to EasyTypeUInt16.
                    return (EasyKitParameterType)Enum.Parse(typeof(EasyKitParameterType), "EasyType" + type, true);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Also reached when the type is missing or empty, not only when it is unknown, because
            // the parse exception is swallowed above.
            throw new Exception("Couldn't convert easykit type!");
        }

        private void Add(string paramName, EasyKitParameterMappingEntry easyKitParameterMappingEntry)
        {
            // An entry with an empty name is dropped without a log entry.
            if (paramName != null && paramName.Length > 0 && easyKitParameterMappingEntry != null)
            {
                if (!mParameterMappingTable.ContainsKey(paramName))
                {
                    mParameterMappingTable.Add(paramName, easyKitParameterMappingEntry);
                }
                else
                {
                    // For a duplicate name the first entry stays and a warning is logged.
                    var warn = string.Format("Mapped ID for parameter '{0}' already exists. Please check '{1}' file.", paramName, EasyKitConfig.EASYKIT_REPORT_XML_FILE);
                    Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger().Warn(warn);
                }
            }
        }

        public EasyKitParameterMappingEntry GetEasykitParameterMappingEntry(string parameterId)
        {
            // Hashtable rejects a null key, so a null name throws ArgumentNullException; an
            // unknown name returns null.
            if (mParameterMappingTable.ContainsKey(parameterId))
                return (EasyKitParameterMappingEntry) mParameterMappingTable[parameterId];
            return null;
        }
    }

    public class EasyKitParameterMappingEntry
    {
        /// <summary>
        /// Kept as text; the communication manager converts it with Convert.ToUInt16 on every read
        /// and write.
        /// </summary>
        public string Identifier = "";
        public string ParameterName = "";
        public EasyKitParameterType ParameterType = EasyKitParameterType.EasyTypeUInt32;
        /// <summary>
        /// Parsed with the invariant culture in GetDefaultValue; 0 when the attribute is absent.
        /// </summary>
        public double DefaultValue = 0;
    }
}
