// Stand-in for the OPC DA client wrapper library (OPC.Data): a server connection, groups and items over
// the stand-in server's in-memory item table (loaded from "OpcServers/<ProgID>.txt" on first connect and
// shared by all connections to that ProgID in this process).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using OPC.Common;
using OPC.Data.Interface;

namespace OPC.Data
{
    public class OpcServer
    {
        private static readonly Dictionary<string, Dictionary<string, object>> sServers =
            new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);

        private Dictionary<string, object> mItems;

        public void Connect(string progID)
        {
            lock (sServers)
            {
                if (!sServers.TryGetValue(progID, out mItems))
                {
                    string file = Path.Combine(OpcServerList.Folder, progID + ".txt");
                    if (!File.Exists(file))
                    {
                        throw new COMException("OPC server '" + progID + "' is not installed.", HRESULTS.E_FAIL);
                    }

                    mItems = new Dictionary<string, object>();
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0 && !line.StartsWith("#"))
                        {
                            // Values stay as the strings read from the file, where an OPC server
                            // gives typed values.
                            mItems[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                        }
                    }

                    sServers[progID] = mItems;
                }
            }
        }

        public void Disconnect()
        {
            mItems = null;
        }

        public OpcGroup AddGroup(string groupName, bool setActive, int requestedUpdateRate)
        {
            // The group name, active flag and update rate are ignored; no updates arrive at that
            // rate.
            return new OpcGroup(Items);
        }

        /// <summary>The item ids of the server; the table has no branches, so every type gives all ids.</summary>
        public void Browse(OPCBROWSETYPE typ, out ArrayList lst)
        {
            lock (Items)
            {
                // OPC_BRANCH gives the item ids as well, where a server without branches gives
                // nothing for it.
                lst = new ArrayList(Items.Keys.ToArray());
            }
        }

        private Dictionary<string, object> Items
        {
            get { return mItems ?? throw new COMException("Not connected to an OPC server.", HRESULTS.E_FAIL); }
        }
    }

    public class OpcGroup
    {
        private readonly Dictionary<string, object> mTable;
        private readonly List<string> mItemIds = new List<string>();

        internal OpcGroup(Dictionary<string, object> table)
        {
            mTable = table;
        }

        /// <summary>Server handles are 1-based positions in the group; an unknown item gets an error.</summary>
        public bool AddItems(OPCItemDef[] arrDef, out OPCItemResult[] arrRes)
        {
            arrRes = new OPCItemResult[arrDef.Length];
            lock (mTable)
            {
                for (int i = 0; i < arrDef.Length; i++)
                {
                    arrRes[i] = new OPCItemResult();
                    if (mTable.ContainsKey(arrDef[i].ItemID))
                    {
                        mItemIds.Add(arrDef[i].ItemID);
                        arrRes[i].HandleServer = mItemIds.Count;
                    }
                    else
                    {
                        arrRes[i].Error = HRESULTS.OPC_E_UNKNOWNITEMID;
                    }
                }
            }

            return arrRes.All(r => !HRESULTS.Failed(r.Error));
        }

        public bool Read(OPCDATASOURCE src, int[] arrHSrv, out OPCItemState[] arrStat)
        {
            // src is ignored: cache and device reads alike give the table's current value.
            arrStat = new OPCItemState[arrHSrv.Length];
            lock (mTable)
            {
                for (int i = 0; i < arrHSrv.Length; i++)
                {
                    arrStat[i] = new OPCItemState();
                    string itemId = ItemId(arrHSrv[i]);
                    if (itemId == null)
                    {
                        arrStat[i].Error = HRESULTS.OPC_E_INVALIDHANDLE;
                    }
                    else
                    {
                        arrStat[i].DataValue = mTable[itemId];
                    }
                }
            }

            return arrStat.All(s => !HRESULTS.Failed(s.Error));
        }

        public bool Write(int[] arrHSrv, object[] arrVal, out int[] arrErr)
        {
            arrErr = new int[arrHSrv.Length];
            lock (mTable)
            {
                for (int i = 0; i < arrHSrv.Length; i++)
                {
                    string itemId = ItemId(arrHSrv[i]);
                    if (itemId == null)
                    {
                        arrErr[i] = HRESULTS.OPC_E_INVALIDHANDLE;
                    }
                    else
                    {
                        // The value is stored as given, with no conversion to the item's data
                        // type.
                        mTable[itemId] = arrVal[i];
                    }
                }
            }

            return arrErr.All(e => !HRESULTS.Failed(e));
        }

        public void Remove(bool bForce)
        {
            mItemIds.Clear();
        }

        private string ItemId(int serverHandle)
        {
            return serverHandle >= 1 && serverHandle <= mItemIds.Count ? mItemIds[serverHandle - 1] : null;
        }
    }

    public class OPCItemDef
    {
        public OPCItemDef(string id, bool activ, int hclt, VarEnum vt)
        {
            // activ, hclt and vt are dropped, so no client handle or requested data type reaches
            // the group.
            ItemID = id;
        }

        public string ItemID { get; }
    }

    public class OPCItemResult
    {
        public int Error { get; internal set; }

        public int HandleServer { get; internal set; }
    }

    public class OPCItemState
    {
        public int Error { get; internal set; }

        public object DataValue { get; internal set; }
    }
}
