/*
 * Base for the kernel's handlers. It keeps the owning business object, reaches localization
 * through its kernel, and offers lifecycle hooks whose defaults do nothing or return true.
 */
using Ixmetia.Common.Remoting;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;

namespace Ixmetia.DTMKit.Engine
{
	public abstract class Handler : RemotingObject
	{
		private DTMBObase mBO;
		
		public Handler(DTMBObase bo)
		{
			mBO = bo;
		}

		public DTMBObase BO
		{
			get
			{
				return mBO;
			}
		}
		/// <summary>
		/// Reads through BO.Kernel on each access, so the kernel must be set before use.
		/// </summary>
		protected ILocalizationManager Localization
		{
			get
			{
				return mBO.Kernel.Localization;
			}
		}

		public virtual void OnAfterMakeKernel()
		{
		}

		public virtual bool OnSetDevice(DTMDeviceType devicetype)
		{
			return true;
		}
		public virtual void OnDeviceTypeLoaded(DTMDeviceType devicetype)
		{

		}
		public virtual bool OnIFdtCommunicationChanged(bool onoff)
		{
			return true;
		}
		
		public virtual void OnPrepareToRelease()
		{
		}
	}
}
