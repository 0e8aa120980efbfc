/*
 * Standard DTM kernel base that passes its business object, configuration and localization to the
 * engine kernel, then stores the given DTM information in Information.
 */
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;


namespace Ixmetia.DTMKit.StandardDTM
{
	public abstract class Kernel : Ixmetia.DTMKit.Engine.Kernel
	{
		protected Kernel(DTMBObase bo, KernelConfiguration configuration, DTMInformation information, ILocalizationManager localization) : base(bo, configuration, localization)
		{
			Information.SetInformation(information);
		}
	}
}
