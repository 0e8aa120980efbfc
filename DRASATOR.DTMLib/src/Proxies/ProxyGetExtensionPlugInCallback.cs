/*
 * Two adapters that hand out extension plug-in callbacks. The PW4 variant passes requests
 * unchanged to another .NET getter. The PW5 variant asks a COM getter by the DTM's system tag and
 * wraps each returned COM callback in a new ProxyExtensionPlugInCallbackPW5 that shares this
 * proxy's logger.
 */
using Jigfdt.Fdt100;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using DRASATOR.IDTMLib.DTMExtension;
using Ixmetia.DTMKit.Trace;
using IExtensionPlugInCallback = DRASATOR.IDTMLib.DTMExtension.IExtensionPlugInCallback;
using IGetExtensionPlugInCallback = DRASATOR.IDTMLib.DTMExtension.IGetExtensionPlugInCallback;

namespace DRASATOR.DTMLib.Proxies
{
    public class ProxyGetExtensionPlugInCallbackPW4 : IGetExtensionPlugInCallback
    {
        /// <summary>
        /// Inner .NET getter that receives every request.
        /// </summary>
        private IGetExtensionPlugInCallback mGetExtensionPlugInCallback;

        public ProxyGetExtensionPlugInCallbackPW4(IGetExtensionPlugInCallback getExtensionPlugInCallback)
        {
            mGetExtensionPlugInCallback = getExtensionPlugInCallback;
        }

        #region IGetExtensionPlugInCallback Members

        public IExtensionPlugInCallback GetExtensionPlugInCallback(IDtm dtm)
        {
            return mGetExtensionPlugInCallback.GetExtensionPlugInCallback(dtm);
        }
  
        #endregion
    }


    /// <summary>
    /// This ProxyGetExtensionPlugInCallback is necessary to connect the .Net instance
    /// which returns the .Net IExtensionPlugInCallback interface to a DTM 
    /// with the COM interface IExtensionPlugInCallbackPW5.
    /// This is done by the class ProxyExtensionPlugInCallback.
    /// </summary>
    public class ProxyGetExtensionPlugInCallbackPW5 : IGetExtensionPlugInCallback
    {
        /// <summary>
        /// The COM getter is keyed by system tag rather than by the DTM object.
        /// </summary>
        private readonly DRASATOR.ExtensionPlugIn.ComInterfaces.IGetExtensionPlugInCallback mGetExtensionPlugInCOMCallback;
        private readonly KitLogger mLogger;

        public ProxyGetExtensionPlugInCallbackPW5(DRASATOR.ExtensionPlugIn.ComInterfaces.IGetExtensionPlugInCallback getExtensionPlugInCOMCallback, KitLogger logger)
        {
            mGetExtensionPlugInCOMCallback = getExtensionPlugInCOMCallback;
            mLogger = logger;
        }

        #region Implementation of IGetExtensionPlugInCallbackPW5

        public IExtensionPlugInCallback GetExtensionPlugInCallback(IDtm dtm)
        {
            // A direct cast, so a DTM that does not implement ISystemTag throws
            // InvalidCastException here.
            string systemtag = ((Ixmetia.IDTMKit.ISystemTag)dtm).SystemTag;
          
            // Creates a new wrapper on every call, so repeated calls for the same DTM return
            // distinct proxy objects.
            return new ProxyExtensionPlugInCallbackPW5(
                  mGetExtensionPlugInCOMCallback.GetExtensionPlugInCallback(systemtag),mLogger);
        }

        #endregion
    }
}
