/*
 * Builds one library item definition from an item ID, an active flag, a client handle and a
 * requested data type, and exposes it for group registration.
 */
using OPC.Data;
using System.Runtime.InteropServices;

namespace DRASATOR.OPC.Wrapper
{
    public class OpcItemDefinitionWrapper
    {
        private OPCItemDef mOpcItemDef;

        public OpcItemDefinitionWrapper(string itemId, bool active, int clientHandle, VarEnum vt)
        {
            mOpcItemDef = new OPCItemDef(itemId, active, clientHandle, vt);
        }

        public OPCItemDef OpcItemDef
        {
            get { return mOpcItemDef; }
        }
    }
}
