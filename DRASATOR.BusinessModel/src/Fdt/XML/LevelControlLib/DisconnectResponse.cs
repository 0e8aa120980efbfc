/*
 * Concrete disconnect response bound to the LevelControlLib prefix and schema constants.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML.LevelControlLib
{
  public class DisconnectResponse : DRASATORDisconnectResponse
  {
    public DisconnectResponse(Manager manager) : base(manager, Communication.XMLNms, Communication.CommunicationSchema) { }
  }
}
