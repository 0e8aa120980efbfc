using Jigfdt.Fdt100;
using System;
using System.Runtime.InteropServices;
using Ixmetia.Common.Localization;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.FDT;

namespace Ixmetia.DTMKit.Engine.Channel
{
    /// <summary>
    /// Summary description for Channel.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("703579d6-bbc5-4fd6-b373-7baa50ea2d2e")]
    [ProgId("S7DTM.Channel")]
    [ComVisible(true)]
    public class Channel : RemotingObject, IFdtChannel
    {
        /// <summary>
        /// Create a channel referencing the kernel
        /// </summary>
        /// <param name="kernel">Parent kernel</param>
        public Channel(Kernel kernel)
        {
            mKernel = kernel;
        }
        /// <summary>
        /// Channel reference name. This is used to identify a channel when used with DTMKit.
        /// The default value is String.Empty
        /// </summary>
        public string ChanRef { get; set; } = string.Empty;
        /// <summary>
        /// The parent kernel
        /// </summary>
        protected Kernel mKernel;
        protected ILocalizationManager Localization => mKernel.Localization;
        #region FDT IFdtChannel
        /// <summary>
        /// Called by external users to get the channel protocol content it represents.
        /// Return string.Empty to avoid assignment
        /// </summary>
        /// <param name="path">system tag to the channel</param>
        /// <param name="protocoluuid"></param>
        /// <returns></returns>
        string IFdtChannel.GetChannelParameters(string path, string protocoluuid){ return string.Empty; }

        /// <summary>
        /// This method is called to pass parameter for server device which gets added below the Channel.
        /// </summary>
        /// <param name="path">system tag to the channel</param>
        /// <param name="document">the data</param>
        /// <param name="protocolUUid">the UUID of protocol the inner structure is based on</param>
        /// <returns></returns>
        bool IFdtChannel.SetChannelParameters(string path, string document, string protocolUUid) { return true; }
        /// <summary>
        /// Returns the system-tag to the channel
        /// </summary>
        /// <returns>The tag path</returns>
        string IFdtChannel.GetChannelPath()
        {
            // Must match the channel path that TopologyManager builds from ChanRef, so lookups and
            // deletes find the same channel.
            return mKernel.Systemtag + "/" + this.ChanRef;
        }
        #endregion

        #region Channel Parameters Impl

        /// <summary>
        /// The User's implementation of getting the parameters.
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnGetParameters() { return true; }

        public virtual bool OnPrepareToRelease(){ return true; }

        /// <summary>
        /// Called by the schema when server communications is up and
        /// DTMServer needs to be kicked off or when server has destroyed.
        /// No need to call this method. Triggered by both kernel and user
        /// communications
        /// </summary>
        public virtual void OnIFdtCommunicationChanged(bool onoff) { }
        /// <summary>
        /// All the DTMs under this channel.
        /// </summary>
        public string[] DtmChildList
        {
            get
            {
                try
                {
                    // Errors give null rather than throwing. GetChildNodes also returns null on
                    // failure.
                    return mKernel.TopologyManager.GetChildNodes(mKernel.Systemtag + "/" + this.ChanRef);
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Number of devices connected to the channel. This will be
        /// equal to the number of DTMs of the master in CommuncationList.
        /// </summary>
        public int NumberOfChildDTMs
        {
            get
            {
                // Each read of DtmChildList queries the container again. This property asks up to
                // three times.
                if (DtmChildList == null)
                    return 0;
                if (DtmChildList.Length == 0)
                    return 0;
                return DtmChildList.Length;
            }
        }




        #endregion
    }
}
