/*
 * Exposes a localization label to remote callers through ILabel; each read of Help or Text wraps
 * the label's current string in a new RemoteProxyString instead of handing out the label's own
 * objects.
 */
using Ixmetia.DTMKit.Localisation;
using Ixmetia.IDTMKitRemote.Kernel;

namespace Ixmetia.DTMKit.Localisation
{
    public class RemoteProxyLabel : Ixmetia.Common.Remoting.RemotingObject, ILabel
    {
        private readonly Ixmetia.Common.Localization.Label mLabel;
        public RemoteProxyLabel(Ixmetia.Common.Localization.Label label)
        {
            mLabel = label;
        }
        #region ILabel Implementation
        
        public ILocalisationString Help
        {
            get { return new RemoteProxyString(mLabel.Help); }
        }

        public ILocalisationString Text
        {
            get { return new RemoteProxyString(mLabel.Text); }
        }

        #endregion
    }
}
