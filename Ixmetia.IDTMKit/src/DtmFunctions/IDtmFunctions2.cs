using System;

namespace Ixmetia.IDTMKit.DtmFunctions
{
	public interface IDtmFunctions2 : IDtmFunctions
	{
		/// <summary>
		/// Define an event that must be triggered when all GUI functions have been closed.
		/// </summary>
		event EventHandler AllGUIFunctionsClosed;

		/// <summary>
		/// Request the exit of all GUI functions.</summary>
		/// <returns>The value true if the request has been accepted, false otherwise.</returns>
		bool CloseAllGUIRequest();
	}

}
