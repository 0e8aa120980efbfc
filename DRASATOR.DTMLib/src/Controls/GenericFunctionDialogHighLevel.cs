/*
 * Runs a device function through the high-level online manager and rebuilds the output-parameter
 * grid when that run completes. Execute tags each run with a new GUID and subscribes to the
 * finished event. The handler moves to the UI thread, acts only on the matching GUID, then
 * unsubscribes and queues the grid rebuild.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Controls
{
	public class GenericFunctionDialogHighLevel : GenericFunctionDialogBase
	{
		private HighLevelOnlineManager mOnlineManagerHighLevel;
        private String mFunctionUuid;

		public GenericFunctionDialogHighLevel(Ixmetia.DTMKit.DTMBObase bo, ParameterDataSet ds, Ixmetia.DTMKit.DeviceDescription.Parameter function) : base(bo, ds, function)
		{
			// Throws InvalidCastException unless the base constructor set the manager to a
			// HighLevelOnlineManager.
			mOnlineManagerHighLevel = (HighLevelOnlineManager)mOnlineManager;
		}

		protected override void Execute()
		{
            // Removing before adding keeps repeated runs from subscribing the handler twice.
            mOnlineManager.UpDownloadFinishedEvent -= OnHighLevelFunctionExecuted;
            mOnlineManager.UpDownloadFinishedEvent += OnHighLevelFunctionExecuted;
            mFunctionUuid = Guid.NewGuid().ToString();
            try
            {
                mOnlineManagerHighLevel.ExecuteFunction(mFunctionUuid, mFunction, mCurrentStageNumber, mOnlineDataset);
            }
            catch
            {
                // Clearing the id and unsubscribing means a run that failed to start leaves no
                // pending completion behind.
                mFunctionUuid = String.Empty;
                mOnlineManager.UpDownloadFinishedEvent -= OnHighLevelFunctionExecuted;
                throw;
            }
		}

		private void OnHighLevelFunctionExecuted(object sender, Ixmetia.DTMKit.DeviceDescription.UpDownloadFinishedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnHighLevelFunctionExecuted), sender, e);
                return;
            }

            // Completions of other transfers carry other ids and are ignored.
            if (e.Uuid == mFunctionUuid)
            {
                mFunctionUuid = String.Empty;
                mOnlineManager.UpDownloadFinishedEvent -= OnHighLevelFunctionExecuted;
                BeginInvoke(new MethodInvoker(BuildGridForOutputParameters));
            }
		}

		protected override void DownloadFunctionParameters()
		{
			Execute();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && mOnlineManager != null)
			{
				mOnlineManager.UpDownloadFinishedEvent -= OnHighLevelFunctionExecuted;
			}
			base.Dispose(disposing);
		}
	}
}
