namespace Ixmetia.DTMKit.XML
{
    using System;
	using System.IO;
	using System.Text;
	using System.Xml;
	using System.Xml.Schema;
	using System.Collections;

    using Jigfdt.Fdt100;

    using Ixmetia.DTMKit.Engine;
	using Ixmetia.DTMKit.ErrorHandling;
	using Ixmetia.DTMKit.FDT;
	using Ixmetia.Common.Remoting;

    /// <summary>
    /// Parsing XML with XmlTextReader,...
    /// </summary>
    public abstract class DocumentHandler : RemotingObject
    {
        private XmlReader mReader;
        private bool mSchemasLoaded = false;

        #region Fields and properties
        /// <summary>
        /// Get/set Schemas used to validate the XML-Documents.
        /// </summary>
        protected abstract String[] Schemas
            {
                get;
            }

        public abstract String XML
            {
                get;
            }

        public Manager XMLManager { get; }

        /// <summary>
        /// Used for writing out DocumentHandler.XML.
        /// </summary>
        protected StringBuilder StringBuilder { get; } = new StringBuilder();
        #endregion

        /// <summary>
        /// Initializes the Datamodel for xml-serialization.
        /// </summary>
        public DocumentHandler( Manager manager )
        {
            XMLManager = manager;
            Document = new XmlDocument();
            // The fdt prefix is pre-seeded, so queries can use it even when the document does not
            // declare it.
            mNSTable.Add( "fdt", "x-schema:FDTDataTypesSchema.xml" );
        }
        
        /// <summary>
        /// Parses xml.
        /// If the xml is not well-formed xml the error is forwarded to the XML manager and false is returned.
        /// </summary>
        /// <param name="xml">Xml document string.</param>
        public bool Load( String xml )
        {
            // Parsing uses mNsmgr as the namespace context. Before NSMgr is first read it is null,
            // so undeclared prefixes in the input are errors.
            XmlParserContext context = new XmlParserContext(null, mNsmgr, null, XmlSpace.None);
            mReader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings() {ConformanceLevel = ConformanceLevel.Fragment}, context);
            // Schemas are registered once per handler, on the first Load call.
            if (!mSchemasLoaded)
            {
                String[] schemas = Schemas;
                if (schemas != null)
                {
                    foreach (String schema in schemas)
                    {

                        XMLManager.AddSchema(schema);
                    }
                }
                mSchemasLoaded = true;
            }
            try
            {
                // Loading into the same Document replaces its previous content. Any parse or
                // OnLoaded failure is reported and returns false.
                Document.Load(mReader);
                OnLoaded();
            }
            catch (System.Exception e)
            {
                XMLManager.OnError(xml, e);
                return false;
            }
            return true;
        }

        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// XML Document.
        /// </summary>
        public XmlDocument Document { get; }

        private XmlNamespaceManager mNsmgr;
        private XmlElement mNsRoot;
        protected Hashtable mNSTable = new Hashtable();

        /// <summary>
        /// Get the namespace of the xml document. Is used in SelectSingleNode.
        /// </summary>
        public XmlNamespaceManager NSMgr
        {
            get
            {
                // The manager is built on first use from the document loaded at that time, and
                // rebuilt when a later load replaces the document element.
                if (mNsmgr == null || mNsRoot != Document.DocumentElement)
                {
                    XmlNamespaceManager previous = mNsmgr;
                    mNsmgr = new XmlNamespaceManager(Document.NameTable);
                    try
                    {
                        AddNamespaces();
                    }
                    catch
                    {
                        mNsmgr = previous;
                        throw;
                    }
                    mNsRoot = Document.DocumentElement;
                }
                return mNsmgr;
            }
        }

        private void AddNamespaces()
        {
            if (mNsmgr != null && Document != null)
            {
                IDictionaryEnumerator enumerator = mNSTable.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    String prefix = (String) enumerator.Key;
                    String urn = (String) enumerator.Value;
                    mNsmgr.AddNamespace(prefix, urn);
                }

                // Throws when no document is loaded yet, because DocumentElement is then null.
                foreach (XmlAttribute att in Document.DocumentElement.Attributes)
                {
                    String xmlns = "xmlns";
                    if (att.Name.StartsWith(xmlns, StringComparison.Ordinal))
                    {
                        if (att.Name == xmlns)
                        {
                            // The default namespace is mapped to the prefix x, since XPath cannot
                            // address an unprefixed default namespace.
                            mNsmgr.AddNamespace("x", att.Value);
                        }
                        else
                        {
                            String prefix = att.Name.Replace(xmlns + ":", "");
                            mNsmgr.AddNamespace(prefix, att.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the value of an xml attribute.
        /// </summary>
        /// <param name="xpath">Absolute path to an xml document node,</param>
        /// <param name="attr">Name of an xml attribute located in one of the xml document nodes.</param>
        /// <returns>Value of an xml attribute.</returns>
        public String Attr( String xpath, String attr )
        {
            XmlNodeList nodes = Document.SelectNodes( xpath, NSMgr );
            // Only the first match is used. No match or no such attribute gives null.
            if( nodes.Count > 0 )
            {
                XmlNode node = nodes[0].Attributes.GetNamedItem(attr);
                if( node != null )
                    return node.Value;
            }
            return null;
        }
    }
}
