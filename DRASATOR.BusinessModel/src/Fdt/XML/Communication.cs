/*
 * Base for FDT communication XML documents built on DocumentHandler. The constructor registers the
 * namespace prefix with its schema URI, and Schemas adds the shared data types schema to the
 * subclass schema. CommunicationReference is read lazily from the loaded document and cached until
 * OnLoaded clears it. Subclasses supply the tag to search for and the XML text to write.
 */
using System.Xml;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public abstract class Communication : DocumentHandler
  {
    private string mSchemaFile;
    private string mNms;
    private string mCommunicationReference;

    protected abstract string CommunicationReferencePath { get; }

    protected string mCommunicationError = "";

    public Communication(Manager manager, string nms, string schemafile)
        : base(manager)
    {
      mSchemaFile = schemafile;
      mNms = nms;
      // The namespace value takes the
      // "x-schema:{SchemaFile}.xml" form the XML builders write.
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


    protected override string[] Schemas
    {
      get { return new string[] { SchemaFile, "FDTDataTypesSchema" }; }
    }



    public string CommunicationReference
    {
      get
      {
        if (mCommunicationReference != null)
        {
          return mCommunicationReference;
        }

        // Takes the first element whose tag equals CommunicationReferencePath. If that element has
        // no communicationReference attribute, GetNamedItem returns null and reading Value throws.
        XmlNodeList ns = Document.GetElementsByTagName(CommunicationReferencePath);
        if (ns.Count > 0)
        {
          XmlNode n = ns[0];
          return mCommunicationReference = n.Attributes.GetNamedItem("communicationReference").Value;
        }
        // A miss is not cached, so each later call searches the document again.
        return null;
      }

      set
      {
        mCommunicationReference = value;
      }
    }


    protected override void OnLoaded()
    {
      // Drops the cached reference so that the next read comes from the newly loaded document.
      mCommunicationReference = null;
    }


    public string CommunicationError
    {
      get { return mCommunicationError; }
      set { mCommunicationError = value; }
    }
  }
}
