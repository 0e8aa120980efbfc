/*
 * Lets callers list the open DTM function objects or fetch one by its function ID.
 */
using System.Collections.Generic;

namespace Ixmetia.IDTMKit.DtmFunctions
{
	public interface IDtmFunctions
	{
		List<IDtmPo> GetAllOpenDtmFunctions();

		IDtmPo GetDtmFunction(int functionId);
	}
}
