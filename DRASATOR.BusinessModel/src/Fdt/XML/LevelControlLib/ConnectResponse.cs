/*
 * Concrete connect response bound to the LevelControlLib prefix and schema constants.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML.LevelControlLib
{
  public class ConnectResponse : DRASATORConnectResponse
  {
    public ConnectResponse(Manager manager) : base(manager, Communication.XMLNms, Communication.CommunicationSchema) { }
  }
}
