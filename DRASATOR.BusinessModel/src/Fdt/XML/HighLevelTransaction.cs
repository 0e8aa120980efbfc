/*
 * High-level exchange documents whose payload is a string wrapped in CDATA. The base gets the
 * highLevel prefix and schema. The node name chosen by each concrete class serves both as the
 * element XML writes and as the tag searched for the reference. OnLoaded reads back the payload
 * and the error after the base clears the cached reference.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public abstract class HighLevelTransaction : Communication
  {
    private readonly string mNodeDataExchange;

    protected HighLevelTransaction(Manager manager, string nodeDataExchange)
        : base(manager, HighLevelXmlMetaData.XmlNamespace, HighLevelXmlMetaData.CommunicationSchema)
    {
      mNodeDataExchange = nodeDataExchange;
    }

    /// <summary>
    /// Filled from the inner text of CommunicationData on load, and written back inside CDATA by
    /// XML.
    /// </summary>
    public string SerializedData { get; set; }

    protected override string CommunicationReferencePath
    {
      get { return mNodeDataExchange; }
    }

    public override string XML
    {
      get
      {
        StringBuilder.Length = 0;

        StringBuilder.AppendFormat("<FDT xmlns:{0}=\"x-schema:{1}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">", Nms, SchemaFile);
        // communicationError is always written; it is empty by default because the field starts as
        // an empty string.
        StringBuilder.AppendFormat("    <{0} communicationReference=\"{1}\" communicationError=\"{2}\">", mNodeDataExchange, CommunicationReference, CommunicationError);
        StringBuilder.AppendFormat("        <CommunicationData>");
        StringBuilder.AppendFormat("            <![CDATA[{0}]]>", SerializedData);
        StringBuilder.AppendFormat("        </CommunicationData>");
        StringBuilder.AppendFormat("    </{0}>", mNodeDataExchange);
        StringBuilder.AppendFormat("</FDT>");

        return StringBuilder.ToString();
      }
    }

    /// <summary>
    /// Calls the base first, so a communication reference cached before reloading is refreshed.
    /// </summary>
    protected override void OnLoaded()
    {
      base.OnLoaded();
      var xpath = "/FDT/" + mNodeDataExchange + "/CommunicationData";

      // The path uses no prefixes, so no namespace manager is passed.
      var node = Document.SelectSingleNode(xpath);
      if (node != null)
      {
        // A missing CommunicationData node leaves the earlier payload in place.
        SerializedData = node.InnerText;
      }

      var ci = Attr("/FDT/" + mNodeDataExchange, "communicationError");
      if (ci != null)
      {
        // An absent attribute keeps the earlier error.
        mCommunicationError = ci;
      }
    }
  }

  /// <summary>
  /// Uses DataExchangeRequest both as the written element and as the tag for the reference lookup.
  /// </summary>
  public class HighLevelTransactionRequest : HighLevelTransaction
  {
    public HighLevelTransactionRequest(Manager manager) : base(manager, "DataExchangeRequest") { }
  }

  /// <summary>
  /// Uses DataExchangeResponse both as the written element and as the tag for the reference lookup.
  /// </summary>
  public class HighLevelTransactionResponse : HighLevelTransaction
  {
    public HighLevelTransactionResponse(Manager manager) : base(manager, "DataExchangeResponse") { }
  }

}
