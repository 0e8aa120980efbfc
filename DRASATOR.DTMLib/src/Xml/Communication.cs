/*
 * Base types for FDT communication documents. Communication registers its namespace prefix with an
 * x-schema location, lists the schemas to use and caches the communicationReference attribute read
 * from a subclass-named element. It also keeps a communication error string. HighLevelTransaction
 * writes a DataExchangeRequest or DataExchangeResponse element with the payload in a CDATA block.
 * When a document is loaded, it reads that payload and the error back.
 */
using System.Text;
using System.Xml;
using Ixmetia.DTMKit.Helper;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DTMLib.Xml
{
    /// <summary>
    /// Subclasses name, through CommunicationReferencePath, the element whose
    /// communicationReference attribute is read.
    /// </summary>
    public abstract class Communication : DocumentHandler
    {
        private string mSchemaFile;
        private string mNms;

        public Communication(Manager manager, string nms, string schemafile) : base(manager)
        {
            mSchemaFile = schemafile;
            mNms = nms;
            // For example, prefix "highLevel" with schema "FDTHighLevelCommunicationSchema" maps
            // to "x-schema:FDTHighLevelCommunicationSchema.xml".
            mNSTable.Add(Nms, "x-schema:" + SchemaFile + ".xml");
        }

        public string SchemaFile
        {
            get { return mSchemaFile; }
        }

        public string Nms
        {
            get { return mNms; }
        }

        protected abstract string CommunicationReferencePath { get; }

        protected override string[] Schemas
        {
            get
            {
                // The document's own schema plus the shared FDT data types schema.
                return new string[] {SchemaFile, "FDTDataTypesSchema"};
            }
        }

        public string CommunicationReference
        {
            get
            {
                // global variable is not null, returning it prevents unnecessary xml parsing
                if (mCommunicationReference != null)
                {
                    return mCommunicationReference;
                }

                // The first element with the path's tag name supplies the value, which is cached.
                // With no match, null is returned and nothing is cached, so the search repeats on
                // the next read.
                var xmlnl = Document.GetElementsByTagName(CommunicationReferencePath);
                if (xmlnl.Count > 0)
                {
                    var node = xmlnl[0];
                    return mCommunicationReference = node.Attributes.GetNamedItem("communicationReference").Value;
                }

                return null;
            }
            set
            {
                // A value set here stays until OnLoaded clears it, even if the XML says otherwise.
                mCommunicationReference = value;
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so it serializes as communicationError=""
        /// when never set.
        /// </summary>
        protected string mCommunicationError = "";
        private string mCommunicationReference;

        public string CommunicationError
        {
            get { return mCommunicationError; }
            set { mCommunicationError = value; }
        }

        protected override void OnLoaded()
        {
            // Loading a new document drops the cached reference, so the next read comes from the
            // new XML.
            mCommunicationReference = null;
        }
    }

    /// <summary>
    /// Request and response differ only in the element name used for reading and writing.
    /// </summary>
    public class HighLevelTransactionRequest : HighLevelTransaction
    {
        public HighLevelTransactionRequest(Manager manager) : base(manager, "DataExchangeRequest")
        {
        }
    }

    public class HighLevelTransactionResponse : HighLevelTransaction
    {
        public HighLevelTransactionResponse(Manager manager) : base(manager, "DataExchangeResponse")
        {
        }
    }

    public class HighLevelXmlMetaData
    {
        public static string CommunicationSchema
        {
            get { return "FDTHighLevelCommunicationSchema"; }
        }

        /// <summary>
        /// XmlNamespace
        /// </summary>
        public static string XmlNamespace
        {
            get { return "highLevel"; }
        }
    }

    public abstract class HighLevelTransaction : Communication
    {
        /// <summary>
        /// Element name used both when writing the XML and when reading the reference, payload and
        /// error.
        /// </summary>
        private readonly string mNodeDataExchange;

        protected HighLevelTransaction(Manager manager, string nodeDataExchange) : base(manager,
            HighLevelXmlMetaData.XmlNamespace, HighLevelXmlMetaData.CommunicationSchema)
        {
            mNodeDataExchange = nodeDataExchange;
        }

        public string SerializedData { get; set; }

        protected override string CommunicationReferencePath
        {
            get { return mNodeDataExchange; }
        }

        #region Overide Base
        public override string XML
        {
            get
            {
                // The inherited builder is cleared first so the result holds only this document.
                // For example, reference "R1", no error and data "abc" give
                // communicationReference="R1" communicationError="" with CDATA "abc".
                StringBuilder.Length = 0;
                StringBuilder.AppendFormat("<FDT xmlns:{0}=\"x-schema:{1}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">", Nms, SchemaFile);
                StringBuilder.AppendFormat("    <{0} communicationReference=\"{1}\" communicationError=\"{2}\">", mNodeDataExchange, CommunicationReference, CommunicationError);
                StringBuilder.AppendFormat("        <CommunicationData>", new object[] { });
                StringBuilder.AppendFormat("            <![CDATA[{0}]]>", SerializedData);
                StringBuilder.AppendFormat("        </CommunicationData>", new object[] { });
                StringBuilder.AppendFormat("    </{0}>", mNodeDataExchange);
                StringBuilder.AppendFormat("</FDT>", new object[] { });

                return StringBuilder.ToString();
            }
        }

        protected override void OnLoaded()
        {
            // The base call runs first so the cached reference is cleared before anything else is
            // read.
            base.OnLoaded();
            var xpath = "/FDT/" + mNodeDataExchange + "/CommunicationData";
            var node = Document.SelectSingleNode(xpath);
            if (node != null)
            {
                // InnerText returns the CDATA contents as plain text, without the CDATA markers.
                SerializedData = node.InnerText;
            }

            // The error is only replaced when the attribute is present; otherwise the previous
            // value stays.
            var error = Attr("/FDT/" + mNodeDataExchange, "communicationError");
            if (error != null)
            {
                mCommunicationError = error;
            }
        }
        #endregion
    }
}
