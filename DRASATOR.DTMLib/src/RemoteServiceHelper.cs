using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Ixmetia.Common.Localization;

namespace DRASATOR.DTMLib
{
    /// <summary>
    /// Publishes a DTM to the remote plug-in over .NET remoting. The plug-in registers its
    /// remoting channel in the DTM's process; without a channel there is no one to serve.
    /// </summary>
    public static class RemoteServiceHelper
    {
        public static bool IsRemotePluginInstalled => ChannelServices.RegisteredChannels.Length > 0;

        /// <summary>
        /// Publishes the BO under "type name/system tag"; disposing the result withdraws it.
        /// Throws RemotingException when it can't be published.
        /// </summary>
        public static IDisposable CreateEndPoint(ILocalizationManager localization, object bo, string sysTag, Type type)
        {
            var target = bo as MarshalByRefObject;
            if (target == null)
            {
                throw new RemotingException(type.FullName + " can't be published for remote use.");
            }
            RemotingServices.Marshal(target, type.Name + "/" + sysTag);
            return new EndPoint(target);
        }

        private sealed class EndPoint : IDisposable
        {
            private MarshalByRefObject mTarget;

            public EndPoint(MarshalByRefObject target)
            {
                mTarget = target;
            }

            public void Dispose()
            {
                if (mTarget != null)
                {
                    RemotingServices.Disconnect(mTarget);
                    mTarget = null;
                }
            }
        }
    }
}
