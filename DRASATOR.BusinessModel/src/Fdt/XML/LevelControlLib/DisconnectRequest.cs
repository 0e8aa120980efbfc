/*
 * Concrete disconnect request bound to the LevelControlLib prefix and schema constants.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML.LevelControlLib
{
  public class DisconnectRequest : DRASATORDisconnectRequest
  {
    public DisconnectRequest(Manager manager) : base(manager, Communication.XMLNms, Communication.CommunicationSchema) { }

  }
}
