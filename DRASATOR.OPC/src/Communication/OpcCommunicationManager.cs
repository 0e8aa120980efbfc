/*
 * Connects to an OPC server by ProgID, registers every item the server exposes in one group, and
 * serves string reads and writes by item ID. Connect runs its setup in order: connect, create the
 * group, browse all item IDs, add them as items, keep only those the server accepted, then build
 * the item-ID-to-server-handle table that Read and Write look up. Read and Write pass through
 * CanExecuteReadWrite and GetMappedServerHandle, which throw OpcException for an empty ID, a
 * missing connection or an unknown item. Ping only tests whether a connection can be made and
 * works independently of the connected state.
 */
using OPC.Data;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.OPC.Communication
{
    public class OpcCommunicationManager : IOpcFunctions
    {
        private readonly Kernel mKernel;
        private readonly KitLogger mIoResultLogger;

        private const string OPC_GROUP_NAME = "DRASATOR OPC GROUP";

        private DRASATOR.OPC.Wrapper.OpcServerWrapper mOpcServerWrapper;

        private DRASATOR.OPC.Wrapper.OpcGroupWrapper mOpcGroupWrapper;

        /// <summary>
        /// Set only after Connect finishes every step; IsConnected also requires a server wrapper.
        /// </summary>
        private bool mIsConnected = false;

        /// <summary>
        /// Item IDs from the last browse; their positions become the client handles of the item
        /// definitions.
        /// </summary>
        private ArrayList mAllItemIds = new ArrayList();
        /// <summary>
        /// Accepted item definitions and their add results, kept in the same order so
        /// MapOpcItemIdsToTheirServerHandle can pair them by index.
        /// </summary>
        private ArrayList mAllValidOpcItems = new ArrayList();
        private ArrayList mAllValidOpcItemResults = new ArrayList();

        /// <summary>
        /// Maps each item ID string to the boxed int server handle that the group uses for Read and
        /// Write.
        /// </summary>
        private Hashtable mMappedOpcItemIds = new Hashtable();

        public OpcCommunicationManager(KitLogger ioResultLogger, Kernel kernel)
        {
            mIoResultLogger = ioResultLogger;
            mKernel = kernel;
        }

        public void Connect(string progIdOpcServer)
        {
            try
            {
                mOpcServerWrapper = ConnectTo(progIdOpcServer);
                // The group uses the kernel's localization for its write error text.
                mOpcGroupWrapper = mOpcServerWrapper.CreateNewOpcGroup(mKernel.Localization, OPC_GROUP_NAME);

                ArrayList opcItems = CreateOpcItems();
                ArrayList allOpcItemResults = mOpcGroupWrapper.AddItems(opcItems);

                // Both filters run on the same result list before the mapping, because
                // MapOpcItemIdsToTheirServerHandle reads these two fields and pairs them by
                // position.
                mAllValidOpcItems = GetOpcItemsThatHaveNoError(allOpcItemResults, opcItems);
                mAllValidOpcItemResults = GetOpcItemResultsThatHaveNoError(allOpcItemResults);

                mMappedOpcItemIds = MapOpcItemIdsToTheirServerHandle();
                // Reached only when every step succeeded; any exception leaves mIsConnected at its
                // earlier value.
                mIsConnected = true;
            }
            catch(Exception exception)
            {
                // Any failure in the chain, including a repeated item ID rejected by the
                // hashtable, is logged and rethrown as a plain Exception carrying the localized
                // message with the ProgID filled in.
                string text = string.Format(
                    mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_OPC_PING_CONNECT_ERROR"),
                    progIdOpcServer);

                KitLogger.GetErrorLogger().Error(text, exception);

                throw new Exception(text, exception);
            }
        }

        /// <summary>
        /// Keeps results in their original order, so the nth accepted result lines up with the nth
        /// item returned by GetOpcItemsThatHaveNoError.
        /// </summary>
        private ArrayList GetOpcItemResultsThatHaveNoError(ArrayList allOpcItemResults)
        {
            ArrayList validOpcItemResults = new ArrayList();
            foreach (DRASATOR.OPC.Wrapper.OpcItemResultWrapper itemResult in allOpcItemResults)
            {
                if (!itemResult.IsError)
                {
                    validOpcItemResults.Add(itemResult);
                }
            }

            return validOpcItemResults;
        }

        private DRASATOR.OPC.Wrapper.OpcServerWrapper ConnectTo(string progIdOpcServer)
        {
            DRASATOR.OPC.Wrapper.OpcServerWrapper opcServer = new DRASATOR.OPC.Wrapper.OpcServerWrapper();
            opcServer.Connect(progIdOpcServer);

            return opcServer;
        }

        /// <summary>
        /// Builds one active item definition per browsed ID, with VT_EMPTY as the requested type
        /// and the ID's list position as client handle.
        /// </summary>
        private ArrayList CreateOpcItems()
        {
            mAllItemIds = mOpcServerWrapper.GetAllItemIds();

            ArrayList allItems = new ArrayList();
            foreach (string itemId in mAllItemIds)
            {
                // IndexOf returns the first match, so if the browse returned an ID twice, both
                // definitions get the first position. For IDs a, b, c the client handles are 0, 1,
                // 2.
                int itemIndex = mAllItemIds.IndexOf(itemId);
                DRASATOR.OPC.Wrapper.OpcItemDefinitionWrapper itemDefinitionWrapper =
                    new DRASATOR.OPC.Wrapper.OpcItemDefinitionWrapper(itemId, true, itemIndex, VarEnum.VT_EMPTY);

                allItems.Add(itemDefinitionWrapper);
            }

            return allItems;
        }

        /// <summary>
        /// Relies on the group returning one result per definition in the same order, so that
        /// result i belongs to definition i. Rejected definitions are logged by ID and dropped.
        /// </summary>
        private ArrayList GetOpcItemsThatHaveNoError(ArrayList allOpcItemResults, ArrayList allOpcItems)
        {
            ArrayList validOpcItems = new ArrayList();
            ArrayList invalidOpcItems = new ArrayList();
            foreach (DRASATOR.OPC.Wrapper.OpcItemResultWrapper itemResult in allOpcItemResults)
            {
                // Each result wrapper is a separate object compared by reference, so IndexOf finds
                // that wrapper's own position.
                int itemResultIndex = allOpcItemResults.IndexOf(itemResult);

                if (!itemResult.IsError)
                {
                    DRASATOR.OPC.Wrapper.OpcItemDefinitionWrapper opcItemDefinition =
                        (DRASATOR.OPC.Wrapper.OpcItemDefinitionWrapper)allOpcItems[itemResultIndex];

                    validOpcItems.Add(opcItemDefinition);
                }
                else
                {
                    DRASATOR.OPC.Wrapper.OpcItemDefinitionWrapper opcItemDefinition =
                        (DRASATOR.OPC.Wrapper.OpcItemDefinitionWrapper)allOpcItems[itemResultIndex];

                    invalidOpcItems.Add(opcItemDefinition);
                }
            }

            WriteInvalidOpcItemsToErrorLogFile(invalidOpcItems);
            return validOpcItems;
        }

        private void WriteInvalidOpcItemsToErrorLogFile(ArrayList invalidOpcItems)
        {
            // Writes nothing when all items were accepted; otherwise it writes one Info entry with
            // the localized heading followed by one ID per line.
            if (invalidOpcItems.Count > 0)
            {
                StringBuilder text = new StringBuilder();
                text.Append(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_OPC_INVALID_ITEMS"));

                foreach (DRASATOR.OPC.Wrapper.OpcItemDefinitionWrapper invalidOpcItem in invalidOpcItems)
                {
                    text.Append(Environment.NewLine);
                    text.Append(invalidOpcItem.OpcItemDef.ItemID);
                }

                KitLogger.GetErrorLogger().Info(text.ToString());
            }
        }

        /// <summary>
        /// Pairs the nth accepted item with the nth accepted result. If the result list is shorter,
        /// the surplus items are logged and left out of the map, so reads and writes on them fail
        /// as unknown IDs. Hashtable.Add throws on a repeated item ID, which aborts Connect.
        /// </summary>
        private Hashtable MapOpcItemIdsToTheirServerHandle()
        {
            // Relation camera.gamma opcItemId <=> 1 serverHandle
            Hashtable mappedItems = new Hashtable();

            int index = 0;
            foreach (DRASATOR.OPC.Wrapper.OpcItemDefinitionWrapper item in mAllValidOpcItems)
            {
                string itemId = item.OpcItemDef.ItemID;

                if (mAllValidOpcItemResults.Count > index)
                {
                    DRASATOR.OPC.Wrapper.OpcItemResultWrapper itemResult = (DRASATOR.OPC.Wrapper.OpcItemResultWrapper)mAllValidOpcItemResults[index];
                    mappedItems.Add(itemId, itemResult.ServerHandle);
                }
                else
                {
                    string text = "Valid opc items and valid opc item result count missmatch!";
                    KitLogger.GetErrorLogger().Error(text);
                }

                index++;
            }

            return mappedItems;
        }

        /// <summary>
        /// Removes the group while the server connection is still open, then disconnects. Does
        /// nothing unless Connect completed.
        /// </summary>
        public void Disconnect()
        {
            if (IsConnected())
            {
                mOpcGroupWrapper.DisposeOpcGroup();
                mOpcServerWrapper.Disconnect();
            }
        }

        private bool IsConnected()
        {
            return mIsConnected && mOpcServerWrapper != null;
        }

        /// <summary>
        /// Connects a throwaway server wrapper to test the ProgID and leaves the fields used by
        /// Read and Write untouched. A failed connect is logged and turns into false.
        /// </summary>
        public bool Ping(string progIdOpcServer)
        {
            bool isConnectionSuccess = false;

            try
            {
                DRASATOR.OPC.Wrapper.OpcServerWrapper dummyOpcServer = new DRASATOR.OPC.Wrapper.OpcServerWrapper();
                dummyOpcServer.Connect(progIdOpcServer);

                isConnectionSuccess = true;
            }
            catch (Exception exception)
            {
                string text = string.Format(
                    mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_OPC_PING_CONNECT_ERROR"), 
                    progIdOpcServer);

                KitLogger.GetErrorLogger().Error(text, exception);

                isConnectionSuccess = false;
            }

            return isConnectionSuccess;
        }
        
        /// <summary>
        /// The empty string here is reached only when connected without a group; every other failed
        /// precondition throws from CanExecuteReadWrite or GetMappedServerHandle.
        /// </summary>
        public string Read(string itemId)
        {
            if (CanExecuteReadWrite(itemId))
            {
                int serverHandle = GetMappedServerHandle(itemId);
                return mOpcGroupWrapper.Read(serverHandle);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns false in the same case where Read returns its early empty string; a write the
        /// server refuses throws OpcException from the group wrapper.
        /// </summary>
        public bool Write(string itemId, string value)
        {
            if (CanExecuteReadWrite(itemId))
            {
                int serverHandle = GetMappedServerHandle(itemId);
                return mOpcGroupWrapper.Write(serverHandle, value);
            }

            return false;
        }

        /// <summary>
        /// Checks a non-empty ID first, then the connection. A null or empty ID, or no connection,
        /// throws OpcException with localized text; false is returned only when connected with a
        /// null group.
        /// </summary>
        private bool CanExecuteReadWrite(string itemId)
        {
            bool canExecute = false;

            if (itemId != null && itemId != string.Empty)
            {
                if (IsConnected())
                {
                    if (mOpcGroupWrapper != null)
                    {
                        canExecute = true;
                    }
                }
                else
                {
                    throw new OpcException(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_OPC_NOT_CONNECTED_TO_SERVER"));
                }
            }
            else
            {
                throw new OpcException(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_OPC_READ_WRITE_ERROR"));
            }

            return canExecute;
        }

        /// <summary>
        /// Items the server rejected during Connect are absent from the map and throw here just
        /// like IDs that never existed.
        /// </summary>
        private int GetMappedServerHandle(string itemId)
        {
            if (mMappedOpcItemIds.ContainsKey(itemId))
            {
                return (int)mMappedOpcItemIds[itemId];
            }

            throw new OpcException(string.Format(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_OPC_ITEM_ID_DOES_NOT_EXIST"), itemId));
        }
    }
}
