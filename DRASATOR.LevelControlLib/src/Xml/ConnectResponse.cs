/*
 * Connect response that passes the given manager, the shared namespace prefix and the schema name
 * to its base class.
 */
using Ixmetia.DTMKit.XML;
using DRASATOR.BusinessModel.Fdt.XML;
using Ixmetia.DTMKit;

namespace DRASATOR.LevelControlLib.Xml
{
    public class ConnectResponse : DRASATORConnectResponse
    {
        public ConnectResponse(Manager manager)
            : base(manager, Communication.XMLNms, Communication.CommunicationSchema)
        {
        }
    }
}
