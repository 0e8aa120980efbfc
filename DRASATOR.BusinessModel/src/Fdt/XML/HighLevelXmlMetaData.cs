/*
 * Fixed prefix and schema name that HighLevelTransaction passes to its base, for the namespace
 * table and for the written XML.
 */
namespace DRASATOR.BusinessModel.Fdt.XML
{
  public class HighLevelXmlMetaData
  {
    public static string CommunicationSchema
    {
      get { return "FDTHighLevelCommunicationSchema"; }
    }

    public static string XmlNamespace
    {
      get { return "highLevel"; }
    }
  }
}
