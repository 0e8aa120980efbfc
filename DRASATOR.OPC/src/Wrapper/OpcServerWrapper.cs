/*
 * Holds one OPC server object, created in the constructor, and exposes connect, disconnect, group
 * creation and a flat browse of item IDs. OpcCommunicationManager calls Connect before
 * CreateNewOpcGroup and GetAllItemIds.
 */
using System;
using System.Collections;
using OPC.Data;
using OPC.Data.Interface;
using OPC.Common;
using Ixmetia.Common.Localization;

namespace DRASATOR.OPC.Wrapper
{
    public class OpcServerWrapper
    {
        private OpcServer mOpcServer;

        public OpcServerWrapper()
        {
            mOpcServer = new OpcServer();
        }

        public OpcGroupWrapper CreateNewOpcGroup(ILocalizationManager localization, string groupName)
        {
            if (localization == null)
            {
                throw new ArgumentNullException(nameof(localization));
            }

            // The group is created with the fixed arguments false and 900; a null return throws
            // instead of yielding a wrapper without a group.
            OpcGroup opcGroup = mOpcServer.AddGroup(groupName, false, 900);
            if (opcGroup == null)
            {
                throw new Exception("Unknown error while trying to create OpcGroup!");
            }

            return new OpcGroupWrapper(localization, opcGroup);
        }

        public void Connect(string progIdOpcServer)
        {
            mOpcServer.Connect(progIdOpcServer);
        }

        public void Disconnect()
        {
            mOpcServer.Disconnect();
        }

        public ArrayList GetAllItemIds()
        {
            ArrayList allItemIds = new ArrayList();
            // OPC_FLAT returns every item ID in one list without branches; OpcCommunicationManager
            // casts each entry to a string.
            mOpcServer.Browse(OPCBROWSETYPE.OPC_FLAT, out allItemIds);
            return allItemIds;
        }
    }
}
