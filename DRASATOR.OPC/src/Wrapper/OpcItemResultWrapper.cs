/*
 * Reduces an item add result to its server handle and a failure flag, which HRESULTS.Failed
 * derives from the result's error code. A null result throws at construction, so every wrapper
 * holds both values.
 */
using System;
using OPC.Data;
using OPC.Common;

namespace DRASATOR.OPC.Wrapper
{
    public class OpcItemResultWrapper
    {
        private int mServerHandle;
        private bool mIsError;

        public OpcItemResultWrapper(OPCItemResult opcItemResult)
        {
            if (opcItemResult == null)
            {
                throw new Exception("OpcItemResult null reference!");
            }

            mServerHandle = opcItemResult.HandleServer;
            mIsError = HRESULTS.Failed(opcItemResult.Error);
        }

        public int ServerHandle
        {
            get { return mServerHandle; }
        }

        public bool IsError
        {
            get { return mIsError; }
        }
    }
}
