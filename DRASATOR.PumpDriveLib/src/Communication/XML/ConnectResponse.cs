/*
 * Binds the shared connect-response message to this library's XML namespace prefix and
 * communication schema name, both read from the XML class's static properties.
 */
using Ixmetia.DTMKit.XML;
using DRASATOR.BusinessModel.Fdt.XML;

namespace DRASATOR.PumpDriveLib.Communication.XML
{
    public class ConnectResponse : DRASATORConnectResponse
    {
        #region Construction
        public ConnectResponse(Manager manager)
            : base(manager, global::DRASATOR.PumpDriveLib.Communication.XML.XML.XMLNms, global::DRASATOR.PumpDriveLib.Communication.XML.XML.CommunicationSchema) { }
        #endregion
    }
}
