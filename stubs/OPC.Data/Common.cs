// Stand-in for the OPC DA client wrapper library (OPC.Common, OPC.Data.Interface): the list of installed
// servers, result codes and the browse/data source enumerations. The OPC server is another program; the
// stand-in servers are plain item tables, one file per ProgID, "OpcServers/<ProgID>.txt" beside the
// program, a line "ItemId=Value" per item.
using System;
using System.IO;
using System.Linq;

namespace OPC.Common
{
    public class OpcServers
    {
        public OpcServers(string progID)
        {
            ProgID = progID;
        }

        public string ProgID { get; }
    }

    public class OpcServerList
    {
        internal static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpcServers");

        /// <summary>Lists the installed Data Access 2.0 servers.</summary>
        public void ListAllData20(out OpcServers[] serverslist)
        {
            serverslist = Directory.Exists(Folder)
                ? Directory.GetFiles(Folder, "*.txt").Select(f => new OpcServers(Path.GetFileNameWithoutExtension(f))).ToArray()
                : new OpcServers[0];
        }
    }

    public static class HRESULTS
    {
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int OPC_E_INVALIDHANDLE = unchecked((int)0xC0040001);
        public const int OPC_E_UNKNOWNITEMID = unchecked((int)0xC0040007);

        public static bool Failed(int hresult)
        {
            return hresult < 0;
        }
    }
}

namespace OPC.Data.Interface
{
    public enum OPCBROWSETYPE
    {
        OPC_BRANCH = 1,
        OPC_LEAF = 2,
        OPC_FLAT = 3
    }

    public enum OPCDATASOURCE
    {
        OPC_DS_CACHE = 1,
        OPC_DS_DEVICE = 2
    }
}
