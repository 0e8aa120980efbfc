/*
 * Records one forwarded request: the child connection, the request XML and the invoke id that keys
 * it in the gateway's job table.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Ixmetia.DTMKit.Util;
using Jigfdt.Fdt100;

namespace Ixmetia.DTMKit.Engine.Channel
{
	internal class GatewayJob
	{
		public Connection Connection;
		public string XmlDocument;
		public string InvokeId;
		
		public GatewayJob(Connection connection, string doc, string invokeId)
		{
			Connection  = connection;
			XmlDocument = doc;
			InvokeId    = invokeId;
		}
	}
}
