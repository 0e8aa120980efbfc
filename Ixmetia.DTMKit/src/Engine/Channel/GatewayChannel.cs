/*
 * Forwards child DTM requests to the parent communication interface held by the kernel and routes
 * the parent's replies back. For each connect, disconnect or transaction a GatewayJob is stored in
 * mJobs under an invoke id before the request is forwarded, and removed if the parent refuses it.
 * The matching response callback finds the job by that invoke id, lets a virtual hook transform
 * the XML, answers the child through its connection callback and drops the job. Every access to
 * mJobs shown here happens under mProtector.
 */
using System;
using System.Collections.Specialized;

using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.Util;
using Jigfdt.Fdt100;

namespace Ixmetia.DTMKit.Engine.Channel
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class GatewayChannel : CommunicationChannel, IFdtCommunicationEvents
	{
		Protector mProtector = new Protector();
		ListDictionary mJobs = new ListDictionary();

		public GatewayChannel(Kernel kernel) : base(kernel)
		{
		}

		protected override bool OnNewConnection(Connection c, string xmldoc, ref string responseDoc)
		{
			if (mKernel.IFdtCommunication == null)
			{
				return false;
			}

			using (mProtector.Protect)
			{
				// The job is keyed by the child's connect invoke id, the same id passed upward, so
				// the parent's OnConnectResponse can find it.
				GatewayJob job = new GatewayJob(c, xmldoc, c.InvokeId);
				mJobs.Add(job.InvokeId, job);

				string xml = OnGatewayConnectRequest(c, xmldoc);

				// responseDoc is left null; the child's answer is sent from OnConnectResponse
				// instead.
				bool r = mKernel.IFdtCommunication.ConnectRequest(this, c.InvokeId, c.UUid, xml);
				if (!r)
				{
					mJobs.Remove(job.InvokeId);
				}

				return r;
			}
		}

		protected override bool OnFirstConnection(Connection c)
		{
			return true;
		}

		protected override bool OnDisconnect(Connection _con, DocumentHandler _doc, ref string responseDoc)
		{
			using (mProtector.Protect)
			{
				// Keyed by the invoke id of the original connect, not of the disconnect request;
				// if a job with that key is still pending, Add throws.
				GatewayJob job = new GatewayJob(_con, _doc.XML, _con.InvokeId);
				mJobs.Add(job.InvokeId, job);
				string xml = OnGatewayDisconnectRequest(_con, _doc.XML);

				bool r = mKernel.IFdtCommunication.DisconnectRequest(job.InvokeId, xml);
				if (!r)
				{
					mJobs.Remove(job.InvokeId);
				}
				return r;
			}
		}


		protected override bool OnTransaction(string _id, Connection _connection, DocumentHandler _doc)
		{
			GatewayJob job = null;
			// Unlike connect and disconnect, the lock is released while the request is forwarded
			// and retaken only to remove a refused job.
			using (mProtector.Protect)
			{
				job = new GatewayJob(_connection, _doc.XML, _id);
				mJobs.Add(job.InvokeId, job);
			}

			string xml = OnGatewayTransactionRequest(_connection, _doc.XML);

			bool r = mKernel.IFdtCommunication.TransactionRequest(job.InvokeId, xml);

			using (mProtector.Protect)
			{
				if (!r)
				{
					mJobs.Remove(job.InvokeId);
				}
            }
			return r;
		}

		protected override bool OnDisconnectRequest()
		{
			return true;
		}

		void IFdtCommunicationEvents.OnAbort(string communicationReference)
		{
		}

		void IFdtCommunicationEvents.OnConnectResponse(string invokeId, string xmldoc)
		{
			GatewayJob job = null;

			using (mProtector.Protect)
			{
				// Responses with an unknown invoke id are ignored.
				if (!mJobs.Contains(invokeId))
				{
					return;
				}

				job = mJobs[invokeId] as GatewayJob;
			}

			string reference = null;
			// The subclass reports the parent's communication reference, and the connection is
			// re-keyed under it so later child requests carrying that reference find this
			// connection.
			string r = OnGatewayConnectResponse(job.Connection, xmldoc, ref reference);
			Change(job.Connection, reference);
			job.Connection.Callback.OnConnectResponse(job.InvokeId, r);

			using (mProtector.Protect)
			{
				mJobs.Remove(job.InvokeId);
			}
		}

		protected abstract string OnGatewayConnectResponse(Connection connection, string xmldoc, ref string commReference);

		void IFdtCommunicationEvents.OnDisconnectResponse(string invokeId, string xmldoc)
		{
			GatewayJob job = null;

			using (mProtector.Protect)
			{
				if (!mJobs.Contains(invokeId))
				{
					return;
				}
				
				job = mJobs[invokeId] as GatewayJob;
			}

			string s =  OnGatewayDisconnectResponse(job.Connection, xmldoc);
			job.Connection.Callback.OnDisconnectResponse(job.InvokeId, s);

			using (mProtector.Protect)
			{
				// The connection is removed only after the parent confirms the disconnect, not
				// when the request is forwarded.
				Delete(job.Connection);
				mJobs.Remove(job.InvokeId);
			}
		}

		void IFdtCommunicationEvents.OnTransactionResponse(string invokeId, string xmldoc)
		{
			GatewayJob job = null;
			using (mProtector.Protect)
			{
				if (!mJobs.Contains(invokeId))
				{
					return;
				}
				job = mJobs[invokeId] as GatewayJob;
			}

			string s = OnGatewayTransactionResponse(job.Connection, xmldoc);
			job.Connection.Callback.OnTransactionResponse(job.InvokeId, s);

			using (mProtector.Protect)
			{
				mJobs.Remove(job.InvokeId);
			}
		}

		protected virtual string OnGatewayConnectRequest(Connection connection, string xmldoc)
		{
			return xmldoc;
		}

		protected virtual string OnGatewayTransactionRequest(Connection connection, string xmldoc)
		{
			return xmldoc;
		}

		protected virtual string OnGatewayTransactionResponse(Connection connection, string xmldoc)
		{
			return xmldoc;
		}

		protected virtual string OnGatewayDisconnectRequest(Connection connection, string xmldoc)
		{
			return xmldoc;
		}

		protected virtual string OnGatewayDisconnectResponse(Connection connection, string xmldoc)
		{
			return xmldoc;
		}

	}
}
