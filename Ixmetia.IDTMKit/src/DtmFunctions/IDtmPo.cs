namespace Ixmetia.IDTMKit.DtmFunctions
{
	public interface IDtmPo
	{
		/* IMPORTANT:
		 * method to close the dtm function
		 * returns true = screen of dtm function is closed, this DTM function is unloaded and disposed
		 * returns false = pre request to close is sent to the GUI, screen of GUI stays open and canceled
		 * */
		bool CloseDtmFunction();

		int FunctionId { get; }

		/// <summary>
		/// Reports whether preparation for release has already run.
		/// </summary>
		bool PrepareToReleaseExecuted { get; }
	}
}
