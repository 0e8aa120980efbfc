/*
 * Copies an installed server's ProgID at construction, so callers read it without keeping the
 * server entry.
 */
using OPC.Common;

namespace DRASATOR.OPC.Wrapper
{
    public class InstalledOpcServerWrapper
    {
        private string mProgId;

        public InstalledOpcServerWrapper(OpcServers installedOpcServer)
        {
            mProgId = installedOpcServer.ProgID;
        }

        public string ProgId
        {
            get { return mProgId; }
        }
    }
}
