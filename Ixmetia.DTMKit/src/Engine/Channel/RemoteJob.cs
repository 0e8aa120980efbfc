/*
 * Job created without a connection; on completion it stores the response and hands itself to
 * DoneEvent subscribers.
 */
using Ixmetia.DTMKit.Util;
using Ixmetia.DTMKit.XML;

namespace Ixmetia.DTMKit.Engine.Channel
{
	/// <summary>
	/// Device job whose response is handed to subscribers of the done event.
	/// </summary>
	public class RemoteJob : FDTDeviceJob
	{
		public delegate void DoneDelegate(RemoteJob job);
		public event DoneDelegate DoneEvent;

        string mResponseData;

        public RemoteJob(string invokeId, DocumentHandler doc)
            : base(null, invokeId, doc)
		{
		}
		
        public string ResponseData
		{
			get
			{
				return mResponseData;
			}
			set
			{
				mResponseData = value;
			}
		}

		public override void Done(string response)
		{
            // With no subscriber the response is discarded and ResponseData keeps its previous
            // value.
            if (DoneEvent != null)
			{
                ResponseData = response;
                DoneEvent(this);
			}
		}
    }
}
