/*
 * Concrete connect request bound to the LevelControlLib prefix and schema constants.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML.LevelControlLib
{
  public class ConnectRequest : DRASATORConnectRequest
  {
    public ConnectRequest(Manager manager) : base(manager, Communication.XMLNms, Communication.CommunicationSchema) { }
  }
}
