using System;
using System.Collections;

namespace Ixmetia.DTMKit.DeviceDescription
{
    #region request manager

    /// Used for the asynchronous upload/download of dds.  
    [Serializable]
    public class UpDownloadFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Raised when an upload or download of device data finishes; IsCyclic and IsUpload are
        /// fixed at construction and never change afterwards.
        /// </summary>
        public UpDownloadFinishedEventArgs (string uuid, bool isUpload, bool isCyclic)
        {
            Uuid = uuid;
            IsUpload = isUpload;
            IsCyclic = isCyclic;
        }

        public string Uuid { get; private set; }

        public bool IsUpload { get; private set; }

        public bool IsCyclic { get; private set; }
    }

    /// <summary>
    /// Holds queued jobs in two FIFO queues (high and normal priority) and the jobs handed out but
    /// not yet removed; all queue changes run under mLock.
    /// </summary>
    public class RequestManager
    {
        public RequestManager()
        {
        }

        #region fields

        private readonly object mLock = new object();

        private Queue mJobs = new Queue();

        private Queue mHighJobs = new Queue();

        private readonly ArrayList mPendingJobs = new ArrayList();

        /// <summary>
        /// Counts only jobs with ShowProgressBar set, so it can differ from NJobs; it may drift
        /// below zero, which the getter hides.
        /// </summary>
        private int mNJobsProgessBar;

        private int mNPendingJobsProgressBar;

        #endregion

        #region properties

        /// Creates a unique invokeID for every new request.
        public string NewInvokeId
        {
            get
            {
                return Guid.NewGuid().ToString();
            }
        }

        /// Return the number of jobs in the job queue. The number of jobs is not identical with the number of requests.
        public int NJobs
        {
            get
            {
                // Read without the lock, so the sum can be momentarily stale while another thread
                // enqueues or dequeues.
                return mJobs.Count+mHighJobs.Count;
            }
        }

        public int NJobsProgressBar
        {
            get
            {
                // Clamped to zero because the counter can go negative, for example when Remove or
                // Dequeue run after Clear has reset it.
                if (mNJobsProgessBar < 0)
                {
                    return 0;
                }

                return mNJobsProgessBar;
            }
        }

        /// Return the number of pending jobs in the job queue. The number of jobs is not identical with the number of requests.
        public int NPendingJobs
        {
            get
            {
                return mPendingJobs.Count;
            }
        }

        public int NPendingJobsProgressBar
        {
            get
            {
                if (mNPendingJobsProgressBar < 0)
                {
                    return 0;
                }

                return mNPendingJobsProgressBar;
            }
        }

        #endregion

        #region methods

        public Job Add (bool _isupload, bool highPrio, string _xmldoc, object _obj, string _description, string requestId)
        {
            return Add(_isupload, highPrio, _xmldoc, _obj, _description, true, requestId);
        }

        public Job Add (bool _isupload, bool highPrio, string _xmldoc, object _obj, string _description,
                        bool showProgressBar, string requestId)
        {
            // A false _isupload always means a download job; there is no third type here.
            var job = new Job((_isupload ? Job.JobType.Up : Job.JobType.Down), _xmldoc, _obj, _description,
                              showProgressBar,requestId);
            job.HighPriority = highPrio;
            Add(job);
            return job;
        }

        /// Removes all jobs and pending jobs from the request manager.
        public void Clear()
        {
            // Taken under mLock, so a concurrent Add or NextJob cannot interleave with the reset.
            lock (mLock)
            {
                mJobs.Clear();
                mHighJobs.Clear();
                mPendingJobs.Clear();
                mNJobsProgessBar = 0;
                mNPendingJobsProgressBar = 0;
            }
        }

        private Job Dequeue (Queue jobQueue)
        {
            // A non-Job object in the queue comes back as null and leaves the counter untouched.
            var job = jobQueue.Dequeue() as Job;
            if (job != null && job.ShowProgressBar)
            {
                mNJobsProgessBar--;
            }

            return job;
        }

        /// <summary>
        /// Caller must hold mLock; the progress counter is only raised for jobs that show a
        /// progress bar, matching the decrement in Dequeue.
        /// </summary>
        private void Enqueue (Job job)
        {
            if (job.HighPriority)
            {
                mHighJobs.Enqueue(job);
            }
            else
            {
                mJobs.Enqueue(job);
            }

            if (job.ShowProgressBar)
            {
                mNJobsProgessBar++;
            }
        }

        public void Add (Job _job)
        {
            lock (mLock)
            {
                Enqueue(_job);
            }
        }

        /// <summary>
        /// Looks only at pending jobs; a job still waiting in a queue returns null.
        /// </summary>
        public Job Get(string invokeId)
        {
            lock(mLock)
            {
                foreach(Job job in mPendingJobs)
                {
                    if (job.invokeId.Equals(invokeId))
                    {
                        return job;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Decrements the pending counter even if the job was not in the list, so removing the same
        /// job twice drives it below zero.
        /// </summary>
        public void Remove(Job job)
        {
            lock (mLock)
            {
                mPendingJobs.Remove(job);
                if (job.ShowProgressBar)
                {
                    mNPendingJobsProgressBar--;
                }
            }
        }

        /// <summary>
        /// High-priority jobs always go first; with onlyhighpriority set, normal jobs stay queued
        /// and null is returned when no high job exists. A returned job moves to the pending list
        /// until Remove is called.
        /// </summary>
        public Job NextJob (bool onlyhighpriority)
        {
            lock (mLock)
            {
                Job currentJob = null;
                if (mHighJobs.Count > 0)
                {
                    currentJob = Dequeue(mHighJobs);
                } 
                else if (!onlyhighpriority && mJobs.Count > 0)
                {
                    currentJob = Dequeue(mJobs);
                }

                if (currentJob != null)
                {
                    mPendingJobs.Add(currentJob);
                    if (currentJob.ShowProgressBar)
                    {
                        mNPendingJobsProgressBar++;
                    }
                }

                return currentJob;
            }
        }

        /// <summary>
        /// Checks whether the provided job is the last one of its requests.
        /// </summary>
        /// <param name="job">The job to be checked.</param>
        /// <returns>The result of the check.</returns>
        public bool IsLastJobOfRequest(Job job)
        {
            // A request spans several jobs sharing a RequestId; the job is last only if no other
            // job of that request is queued or still pending.
            lock (mLock)
            {
                foreach (Job j in mHighJobs)
                {
                    if (j.RequestId == job.RequestId)
                    {
                        return false;
                    }
                }

                foreach (Job j in mJobs)
                {
                    if (j.RequestId == job.RequestId)
                    {
                        return false;
                    }
                }

                foreach (Job j in mPendingJobs)
                {
                    // The job itself is usually pending, so it is excluded by invokeId to avoid
                    // counting itself.
                    if (j.invokeId != job.invokeId && j.RequestId == job.RequestId)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        #endregion
    }

    #endregion
}
