/*
 * Keeps one channel's open connections in a ListDictionary keyed by communication reference, with
 * adds, lookups, removals and re-keying done under a Protector lock.
 */
using System;
using System.Collections.Specialized;

namespace Ixmetia.DTMKit.Engine.Channel
{
	public class IOManager
	{
		CommunicationChannel mChannel;
		Ixmetia.DTMKit.Util.Protector mProtector = new Ixmetia.DTMKit.Util.Protector();
		ListDictionary mConnections = new ListDictionary();

		public IOManager(CommunicationChannel _channel)
		{
			mChannel = _channel;
		}

        public ListDictionary Connections
        {
            get
            {
                return mConnections;
            }
        }

		public int NConnections
		{
			get 
			{ 
				return mConnections.Count; 
			}
		}

        public Connection NewConnection(Connection con)
		{
			using (mProtector.Protect)
			{
				// Adding a reference already present throws, so each connection must carry a
				// distinct reference.
				mConnections.Add(con.CommunicationReference, con);
				return con;
			}
		}

		public Connection Get(string reference)
		{
			using (mProtector.Protect)
			{
				if (mConnections.Contains(reference))
				{
					return mConnections[reference] as Connection;
				}
				return null;
			}
		}

		internal bool Delete(Connection _con)
		{
			using (mProtector.Protect)
			{
				mConnections.Remove(_con.CommunicationReference);
				return true;
			}
		}

		public void Change(Connection connection, string reference)
		{
			using (mProtector.Protect)
			{
				// The entry is removed by its current CommunicationReference, the key
				// it was added under.
				mConnections.Remove(connection.CommunicationReference);
				// Set runs between removal and re-adding so the stored key always equals the
				// connection's CommunicationReference.
				connection.Set(reference);
				mConnections.Add(reference, connection);
			}
		}
	}
}
