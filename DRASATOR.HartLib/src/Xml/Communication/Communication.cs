using System;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.HartLib.Xml.Communication
{
  /// <summary>
  /// Class representing a communication object containing all variables
  /// needed for a Hart communication
  /// </summary>
  public class Communication
  {
    /// <summary>
    /// Empty namespace, so generated documents rely on the schema reference in the root element
    /// instead.
    /// </summary>
    private static readonly string DEFAULT_NAMESPACE = String.Empty;

    /// <summary>
    /// Schema file name without extension of this document
    /// </summary>
    /// <value>The hart schema file name without its extension.</value>
    public static string CommunicationSchema
    {
      // Used as the x-schema file name, with ".xml" appended when the request XML is built.
      get { return "FDTHARTCommunicationSchema"; }
    }

    /// <summary>
    /// Namespace required to generate an xml file
    /// </summary>
    /// <value>The namespace required to generate an xml file.</value>
    public static string XMLNms
    {
      get { return DEFAULT_NAMESPACE; }
    }
  }
}
