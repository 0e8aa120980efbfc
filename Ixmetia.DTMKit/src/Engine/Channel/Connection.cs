/*
 * One child DTM's connection: the callback used for responses, the invoke id and uuid given on
 * connect, and a communication reference that starts as a fresh GUID string and can be replaced
 * through Set.
 */
using System;

using Jigfdt.Fdt100;

namespace Ixmetia.DTMKit.Engine.Channel
{
	public class Connection
	{
		IFdtCommunicationEvents mCallback;

		string mInvokeId;
		string mUuid;
		string mCommunicationReference;
	
		public Connection(IFdtCommunicationEvents cb, string invokeId, string uuid)
		{
			mCallback = cb;
			mInvokeId = invokeId;
			mUuid     = uuid;
			mCommunicationReference = Guid.NewGuid().ToString();
		}

		public IFdtCommunicationEvents Callback
		{
			get
			{
				return mCallback;
			}
		}

		public string InvokeId
		{
			get
			{
				return mInvokeId;
			}
		}

		public string UUid
		{
			get
			{
				return mUuid;
			}
		}

		public string CommunicationReference
		{
			get
			{
				return mCommunicationReference;
			}
		}

		internal void Set(string newReference)
		{
			mCommunicationReference = newReference;
		}
	}
}
