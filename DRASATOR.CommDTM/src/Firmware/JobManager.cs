/*
 * Runs a queue of firmware jobs one at a time through the comm channel. SendFirmwareJobs empties
 * the queue, enqueues the new jobs with JobDoneHandler attached to each, and hands the first one
 * to the channel. When a job reports done, JobDoneHandler asks the subclass's OnJobDone whether to
 * go on, starts the next queued job and reports progress. The run ends through Cancel, which
 * empties the queue, sets progress to full and raises FirmwareDownloadFinishedEvent.
 * JobDoneHandler and Cancel both run under the same Protector.
 */
using System;
using System.Collections;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Firmware;
using Ixmetia.DTMKit.Util;
using DRASATOR.CommDTM.ServiceM.Firmware;
using Ixmetia.DTMKit.Engine;
using Ixmetia.Common.Localization;


namespace DRASATOR.CommDTM.Firmware
{
	public abstract class JobManager
	{
		#region Delegate

		public delegate void FirmwareDownloadFinishedDelegate(FirmwareJob fwJob, bool successful);

		#endregion


		private readonly IChannelCommDtm mCommChannel = null;
		private Protector mProtector = new Protector();
		private Queue mQueue = new Queue();

        private IKernel Kernel { get; set; }

        /// <summary>
        /// Set to the queue length when a run starts; progress is then reported as this value minus
        /// the jobs still queued.
        /// </summary>
        private int ProgressMaxValue = 0;

		//Event
		public event FirmwareDownloadFinishedDelegate FirmwareDownloadFinishedEvent;

		//Status
		private bool mIsRunning = false;
		private bool mCancelled = false;
		private int mnErrors = 0;

		#region Construction
		protected JobManager(IChannelCommDtm channel, IKernel kernel)
		{
			mCommChannel = channel;
		    Kernel = kernel;
		}
		#endregion

		protected IChannelCommDtm CommChannel
		{
			get
			{
				return mCommChannel;
			}
		}

		void Add(FirmwareJob job)
		{
			// The handler is detached again when the job reports done, or by a user-activated
			// Cancel while the job is still queued.
			job.DoneEvent += JobDoneHandler;
			mQueue.Enqueue(job);
		}

		private void Clear()
		{
			mQueue.Clear();	
		}

		/// <summary>
		/// A user-activated cancel detaches the handlers of the queued jobs and reports (null,
		/// false). Otherwise success is read from the given job: an empty Error counts as success.
		/// </summary>
		public void Cancel(FirmwareJob job, bool userActivated)
		{
			using (mProtector.Protect)
			{
				//Job einzeln beenden im UserActivated-Modus
				if (userActivated && mQueue.Count > 0)
				{
					foreach (FirmwareJob j in mQueue.ToArray())
					{
						if (null != j)
						{
							j.DoneEvent -= JobDoneHandler;
						}
					}
				}
				Clear();
                Kernel.ChangeProgress(ProgressMaxValue, ProgressMaxValue, "Done");
                mIsRunning = false;
				if (!userActivated)
				{
					bool successed = string.IsNullOrEmpty(job.Error);
					if (null != FirmwareDownloadFinishedEvent)
					{
						FirmwareDownloadFinishedEvent(job, successed);
					}
				}
				else
				{
					if (null != FirmwareDownloadFinishedEvent)
					{
						FirmwareDownloadFinishedEvent(null, false);
					}
				}
			}
		}
		bool Cancelled
		{
			set
			{
				mCancelled = value;
			}
		}

		public bool SendFirmwareJobs(FirmwareJob[] firmwareJobs)
		{
            // Jobs left over from an earlier run are dropped before the new ones are queued.
            Clear();
			if (firmwareJobs.Length > 0)
			{
				foreach (FirmwareJob job in firmwareJobs)
				{
					Add(job);
				}
				return Start(null, true);
			}
			return false;
		}

		/// <summary>
		/// With job null, the next queued job is dequeued and sent. It returns false on an empty
		/// queue, so no job is started. Example: with 3 jobs and initial true, ProgressMaxValue
		/// becomes 3 and the queue holds 2 after the first job is dequeued.
		/// </summary>
		protected bool Start(FirmwareJob job, bool initial)
		{
			if (mQueue.Count == 0)
				return false;

			if (initial)
				ProgressMaxValue = mQueue.Count;

			if (job == null)
				job = mQueue.Dequeue() as FirmwareJob;

			if (job != null)
			{
				mCommChannel.AddDeviceJob(job);
				return true;
			}
			return false;
		}

		private void JobDoneHandler(FirmwareJob job)
		{
			using(mProtector.Protect)
			{
				mIsRunning = true;
                job.DoneEvent -= JobDoneHandler;

                bool stopAll = false;
                // OnJobDone's result decides whether the next job starts; setting stopAll drops
                // the remaining queue.
                bool result=OnJobDone(job, ref stopAll);

				// A non-ignored error counts toward NErrors and cancels the whole queue, which
				// also finishes the handling of this job.
				if (!string.IsNullOrEmpty(job.Error) && !job.IgnoreErrors)
				{
					//Fehleranzahl
					mnErrors++;

					Cancel(job, false);
					return;
				}
                if (stopAll)
                {
                    Kernel.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + @"ERR_TEXT_FIRMWARE_DOWNLOAD_FAILED", new object[] { job.Error });
					// With the queue empty, the Start below returns false, so the check at the end
					// ends the run through Cancel.
					Clear();
				}
				//Neuen Job hinzufügen
                if (result)
				{
					result = Start(null, false);
				}

				// Example: with 3 jobs and 1 still queued after the next start, progress is
				// reported as 2 of 3.
				Kernel.ChangeProgress(ProgressMaxValue, ProgressMaxValue - mQueue.Count, job.Description);

				// If OnJobDone returns false while jobs are still queued, no job is started and
				// Cancel is not called, so the queue stays as it is.
				if (!result && mQueue.Count == 0)
				{
					Cancel(job, false);
				}
			}
		}
		public int NErrors 
		{
			get
			{
				return mnErrors;
			}
			set 
			{
				mnErrors=value;
			}
		}

        public bool IsRunning
	    {
	        get
	        {
	            return mIsRunning;
	        }
	    }

	    ///
        /// Job-Abarbeitung
        ///  
        protected abstract bool OnJobDone(FirmwareJob job, ref bool stopAll);
	}
}
