/*
 * Device job bound to the connection, invoke id and parsed document of the FDT request that
 * created it, so its reply can be routed back to the requester.
 */
using Ixmetia.DTMKit.Util;
using Ixmetia.DTMKit.XML;

namespace Ixmetia.DTMKit.Engine.Channel
{
    /// <summary>
    /// Device job that retains information about the connection of the caller.
    /// </summary>
    public class FDTDeviceJob : DeviceJob
    {
        private Connection mConnection;
        private DocumentHandler mDocument;
        private string mInvokeId;

        public FDTDeviceJob(Connection _con, string _invokeId, DocumentHandler _doc)
        {
            mConnection = _con;
            mDocument = _doc;
            mInvokeId = _invokeId;
        }

        public Connection Connection
        {
            get
            {
                return mConnection;
            }
        }

        public DocumentHandler Document
        {
            get
            {
                return mDocument;
            }
        }

        public string InvokeId
        {
            get
            {
                return mInvokeId;
            }
        }

        public override void Done(string reply)
        {
            // The reply goes to the requesting child DTM through its connection callback, under
            // the invoke id stored when the job was created, so the child can match it to its
            // request.
            Connection.Callback.OnTransactionResponse(InvokeId, reply);
        }
    }
}
