// Stands in for the DTM toolkit's common library (Ixmetia.Common): base class of remotable objects.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;

namespace Ixmetia.Common.Remoting
{
    /// <summary>Lives as long as the process when handed out by .NET remoting.</summary>
    [ComVisible(true)]
    public abstract class RemotingObject : MarshalByRefObject
    {
        private static HttpChannel sRemoteChannel;

        public override object InitializeLifetimeService() => null;

        /// <summary>Publishes this object as "DTMKit.soap" on an HTTP channel (any free port), once per process.</summary>
        protected void RegisterRemotingServer()
        {
            if (sRemoteChannel != null) return;
            var provider = new SoapServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Low };
            sRemoteChannel = new HttpChannel(new Hashtable { ["port"] = "0" }, null, provider);
            ChannelServices.RegisterChannel(sRemoteChannel, false);
            RemotingServices.Marshal(this, "DTMKit.soap");
        }
    }
}
