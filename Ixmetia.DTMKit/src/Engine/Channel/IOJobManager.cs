using System;
using System.Collections;
using System.Threading;

using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.Util;

namespace Ixmetia.DTMKit.Engine.Channel
{
	/// <summary>
	/// Runs device jobs on a worker thread and delivers their responses on a response thread.
	/// </summary>
	public abstract class IOJobManager : MarshalByRefObject
	{
		Thread thWorker;
		Thread thResponser;
		bool mIsClosed = false;
        
		protected Kernel mKernel;

        public event DriverOpenedDelegate DriverOpened;

		public IOJobManager(Kernel _kernel)
        {
            mKernel = _kernel;
        }

		#region Job Management
		protected int SleepTimeout = 500; // 500 ms
		protected Protector mProtector = new Protector();
		private AutoResetEvent mEvent = new AutoResetEvent(false);
		private AutoResetEvent mReponseEvent = new AutoResetEvent(false);
		protected Queue mRequestJobs = new Queue();
		protected Queue mResponseJobs = new Queue();
		#endregion

		#region Public Methods

        public bool IsClosed
        {
            get
            {
                return mIsClosed;
            }
        }

        /// <summary>
        /// Open the driver.
        /// </summary>
        /// <param name="buildDeviceTable">True to build device table.</param>
        /// <param name="pingTransportHandlers">True to ping transport handlers.</param>
        public bool Open(bool buildDeviceTable, bool pingTransportHandlers)
		{
			// Clearing the flag before starting threads lets a reopened manager run its loops
			// again.
			mIsClosed = false;
			// Threads are created only once; a second Open reuses the running threads and only
			// calls OnOpen again.
			if (thWorker == null)
			{
				ThreadStart tsWorker = new ThreadStart(WorkerThread);
				thWorker = new Thread(tsWorker);
				thWorker.Start();

                ThreadStart tsResponser = new ThreadStart(ResponseThread);
                thResponser = new Thread(tsResponser);
                thResponser.Start();
            }

            bool openSucceeded = OnOpen(buildDeviceTable, pingTransportHandlers);
			OnAfterOpen(openSucceeded);

            if (DriverOpened != null)
            {
                // Notify the driver opened.
                DriverOpened(this);
            }


            return openSucceeded;
		}

		public void Add(DeviceJob _job)
		{
			using (mProtector.Protect)
			{
				mRequestJobs.Enqueue(_job);
				// The event wakes the worker at once instead of waiting up to SleepTimeout.
				mEvent.Set();
			}
		}

        /// <summary>
        /// Close the driver.
        /// </summary>
		public bool Close()
		{
			using (mProtector.Protect)
			{
				if (mIsClosed)
				{
					return true;
				}
				mIsClosed = true;
				// Both events are set so the threads leave their wait, see mIsClosed and exit
				// before the aborts below.
				mReponseEvent.Set();
				mEvent.Set();
                Thread.Sleep(200);

                if (thResponser != null)
                {
                    try
                    {
                        thResponser.Abort();
                        thResponser = null;
                    }
                    catch (Exception)
                    {
                    }
                }
				if (thWorker != null)
				{
					try
					{
						thWorker.Abort();
						thWorker = null;
					}
					catch (Exception)
					{
					}
				}

                Thread.Sleep(200);
                
                return OnClose();
			}
		}
        #endregion

        #region Private Methods

		private void WorkerThread()
		{
			Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Highest;
			while (true)
			{
				try
				{
					// The timeout also lets the loop recheck mIsClosed every SleepTimeout
					// milliseconds, 500 by default.
					mEvent.WaitOne(SleepTimeout, false);
                    
                    if (mIsClosed)
					{
						thWorker = null;
						break;
					}

					// Work all request jobs.
					while (true)
					{

						DeviceJob job = null;
                        // Only the dequeue is locked; the job itself runs outside the lock so Add
                        // and Close are not blocked by slow device work.
                        using (mProtector.Protect)
						{
							if (mRequestJobs.Count > 0)
							{
								job = mRequestJobs.Dequeue() as DeviceJob;
							}
						}

						if (job == null) break;	// No jobs to do. Wait for event or timeout.

						// Do the job.
						string response = string.Empty;
						try
						{
							response = OnWorkerThread(job);
						}
						catch (Exception ex)
						{
							// A failed job still gets a response, built as an error transaction,
							// so the caller is always answered.
							response = CreateErrorTransactionResponseXml(ex.Message, job);
							OnIOThreadException(ex);
						}

						// Return transaction to Master DTM.
						using (mProtector.Protect)
						{
							// Responses are handed to a separate thread so a slow Done callback
							// does not delay the next device job.
							mResponseJobs.Enqueue(new JobResponse(job, response));
							mReponseEvent.Set();
						}

						// Wait for given time after transaction
						if (job.WaitAfter.Ticks > 0)
						{
							Thread.Sleep(job.WaitAfter);
						}
					} // End of request job loop.
				}
				catch (System.Threading.ThreadAbortException)
				{
					// The thread was aborted. Let's take an exit.
				}
				catch (Exception ex)
				{
					OnIOThreadException(ex);
				}
			} // End of thread while loop.
		} // End of thread function

        /// <summary>
        /// Create error transaction response xml.
        /// </summary>
        /// <param name="exceptionMessage">Exception message.</param>
        /// <param name="job">Device job.</param>
        /// <returns>Transaction response xml.</returns>
		private string CreateErrorTransactionResponseXml(string exceptionMessage, DeviceJob job)
		{
			// Create response.
			DocumentHandler doc = OnCreateErrorTransactionResponseXml(exceptionMessage, job);
			// The derived class must return a document; a null one throws here inside the worker's
			// catch.
			return doc.XML;
		}	

		private void ResponseThread()
		{
			Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Highest;
			while (true)
			{
				try
				{
					mReponseEvent.WaitOne(SleepTimeout, false);

					if (mIsClosed)
					{
						thResponser = null;
						break;
					}

					while (true)
					{
						JobResponse response = null;
                        using (mProtector.Protect)
						{
							if (mResponseJobs.Count > 0)
							{
								response = mResponseJobs.Dequeue() as JobResponse;
							}
						}
						if (response == null)
						{
							break;
						}
						
                        // Responses are delivered in the order the worker produced them.
                        response.DeviceJob.Done(response.TransactionResponse);

					} // End of while loop.
				}
				catch (System.Threading.ThreadAbortException)
				{
					// The thread was aborted. Let's take an exit.
				}
				catch (Exception ex)
				{
					OnIOThreadException(ex);
				}
			} // End of while loop.

		} // End of thread function

		protected abstract DocumentHandler OnCreateErrorTransactionResponseXml(string exceptionMessage, DeviceJob deviceJob);
		protected abstract void OnIOThreadException(Exception ex);

		
		#endregion

        /// <summary>
        /// Execute device job.
        /// </summary>
        /// <param name="_job">Device job to execute.</param>
        /// <returns>Transaction response xml.</returns>
		protected abstract string OnWorkerThread(DeviceJob _job);

        /// <summary>
        /// Close the communication driver.
        /// </summary>
		protected abstract bool OnClose();
		

        /// <summary>
        /// This function is called after the driver is really opened.
        /// </summary>
        /// <param name="openSucceeded">True if driver was opened successfully.</param>
		protected abstract void OnAfterOpen(bool openSucceeded);

        /// <summary>
        /// Called when this driver is required to prepare to immediate release.
        /// </summary>
        public void PrepareToRelease()
        {
            OnPrepareToRelease();
        }

        /// <summary>
        /// Override to execute code to prepare to immediate release.
        /// </summary>
        protected virtual void OnPrepareToRelease()
        {
        }

        /// <summary>
        /// Open the communication driver.
        /// </summary>
        /// <param name="buildDeviceTable">True to build device table.</param>
        /// <param name="pingTransportHandlers">True to ping transport handlers.</param>
        /// <returns>True if driver was opened succesfully.</returns>
        public abstract bool OnOpen(bool buildDeviceTable, bool pingTransportHandlers);

	}

    // Helper class.
    internal class JobResponse
    {
        public DeviceJob DeviceJob;
        public string TransactionResponse;

        public JobResponse(DeviceJob job, string doc)
        {
            DeviceJob = job;
            TransactionResponse = doc;
        }
	}

}
