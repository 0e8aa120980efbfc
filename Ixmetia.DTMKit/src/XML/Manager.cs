namespace Ixmetia.DTMKit.XML
{
    #region Dependencies

    using System;
    using System.Xml.Schema;
    using Ixmetia.Common.Localization;
    using Ixmetia.Common.Remoting;

    #endregion

    /// <summary>
    /// Class encapsulates XML I/O.
    /// The XML Manager contains a cache for schema files.
    /// </summary>
    public class Manager : RemotingObject
    {
        /// <summary>
        /// Delegate for error events.
        /// </summary>
        /// <param name="errorMessage">xml error message.</param>
        public delegate void ErrorReceivedDelegate(string errorMessage);

        /// <summary>
        /// Localization used for error texts.
        /// </summary>
        private ILocalizationManager mLocalization;

        /// <summary>
        /// Cached FDT Schemas.
        /// </summary>
        public XmlSchemaCollection SchemaCache { get; } = new XmlSchemaCollection();

        #region Constructors
        /// <summary>
        /// Constructs the XML Manager for serialization and deserialization.
        /// </summary>
        public Manager(ILocalizationManager localization)
        {
            // A localization manager is required, because OnError formats its parse messages
            // through it.
            mLocalization = localization ?? throw new ArgumentNullException("localization");
            
            // FDTSchemaPath is still unset at this point, so the lookup path begins with a
            // backslash. The schema is only cached when that file exists.
            AddSchema("FDTDataTypesSchema");
        }
        #endregion

        /// <summary>
        /// Adds a schema into the xml schema cache.
        /// </summary>
        /// <param name="schemafile">Path to schemafile.</param>
        /// <returns>True, if path is valid. Otherwise false.</returns>
        public bool AddSchema(string schemafile)
        {
            // The schema name is the cache key. A name that is already present is accepted without
            // touching the file system.
            if (SchemaCache.Contains(schemafile))
            {
                return true;
            }
            // Contains -> lookup failed, lookup based on absolute filename
            string fdtSchemaFileWithPath = FDTSchemaPath + @"\" + schemafile + @".xml";
            if (System.IO.File.Exists(fdtSchemaFileWithPath))
            {
                SchemaCache.Add(schemafile, fdtSchemaFileWithPath);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Path to the FDT Schema File.
        /// </summary>
        public string FDTSchemaPath { get; set; }

        /// <summary>
        /// Path to the Templates for Documentation.
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// This event gets triggered when an xml error occurs.
        /// </summary>
        public event ErrorReceivedDelegate OnErrorReceivedEvent;

        /// <summary>
        /// This method forwards an error to the event handler.
        /// </summary>
        /// <param name="document">path to xml file.</param>
        /// <param name="ex">generated exception.</param>
        public void OnError(string document, Exception ex)
        {
            if (ex is System.Xml.XmlException xmlError)
            {
                // XML parse errors report the message, the document text and the line number. All
                // other exceptions report only the message.
                FireOnErrorEvent(mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_XML_PARSE",
                    xmlError.Message, document, xmlError.LineNumber));
            }
            else
            {
                FireOnErrorEvent("Exception: " + ex.Message);
            }
        }

        private void FireOnErrorEvent(string errorText)
        {
            // With no subscribers, errors are dropped without notice.
            OnErrorReceivedEvent?.Invoke(errorText);
        }

    }
}
