/*
 * Runs a tree of worksteps as one workflow: the subclass supplies the top workstep, and the
 * workflow hangs it under a hidden Root step so that a handler sees the whole tree finish. The
 * workflow holds the current step, the running and success flags and an optional finalizing step.
 * It raises started and finished events for itself and for each step, and the worksteps call those
 * internal raisers as they execute.
 */
using System;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.ErrorHandling;


namespace Ixmetia.DTMKit.Sequencing
{
	public abstract class Workflow
	{
        private Workstep mCurrentWorkstep;
        private bool mIsRunning;
        private bool mSucceeded = true;
		private Workstep mFinalizingWorkstep;
		private Workstep mRootWorkstep;

		private Workstep mRoot;
		private int mCountFailedWorksteps;
		protected abstract Workstep CreateRootWorkstep();

		public Workstep CurrentWorkstep
		{
			get { return mCurrentWorkstep; }
			set { mCurrentWorkstep = value; }
		}

		public bool IsRunning
		{
			get { return mIsRunning; }
		}

		public bool Succeeded
		{
			get { return mSucceeded; }
			set { mSucceeded = value; }
		}

		public Workstep FinalizingWorkstep
		{
			get { return mFinalizingWorkstep; }
			set { mFinalizingWorkstep = value; }
		}

		public Workstep RootWorkstep
		{
			get { return mRootWorkstep; }
		}

		/// <summary>
		/// CreateRootWorkstep is called from this base constructor, so a subclass override runs
		/// before the subclass's own constructor body and cannot rely on fields set there.
		/// </summary>
		public Workflow(ILocalizationManager localization )
		{
			Localization = localization ?? throw new ArgumentNullException("localization");

			mRootWorkstep = CreateRootWorkstep();
			// The hidden Root step with ID 0 becomes the parent of the supplied step, so its
			// handler sees the top step finish and ends the workflow.
			mRoot = new Workstep(localization, "Root", 0, this);
			mRoot.Add(mRootWorkstep);
		}

		protected void Excecute()
		{
			mRootWorkstep.Execute();
		}

		public void Clear()
		{
			mIsRunning = false;
			if (mRootWorkstep != null) mRootWorkstep.Clear();
		}

		/// <summary>
		/// Besides clearing the tree, this detaches the top step from Root, clears its workflow
		/// reference and resets Succeeded to true.
		/// </summary>
		public void Dispose()
		{
			Clear();
			mRoot.Clear();
			mSucceeded = true;
		}

		/// <summary>
		/// Only Workstep.Execute sets CurrentWorkstep, so this needs the workflow to have started;
		/// Succeeded is cleared before the step's own cancel hook runs.
		/// </summary>
		public void Cancel()
		{
			mSucceeded = false;
			mCurrentWorkstep.Cancel();
			OnCancel();
		}

		public virtual void OnCancel()
		{}

		public event WorkflowDelegate WorkflowStarted;
		
		internal void OnWorkflowStartedEvent()
		{
			mIsRunning = true;
			if ( WorkflowStarted != null )
			{
				WorkflowStarted(this);
			}
		}

		public event WorkflowDelegate WorkflowFinished;
		public void OnWorkflowFinishedEvent()
        {
            mIsRunning = false;
            
			if (WorkflowFinished != null)
            {
                WorkflowFinished(this);
            }
		}

		public int CountFailedWorksteps
		{
			get { return mCountFailedWorksteps; }
		}

        protected ILocalizationManager Localization { get; }

        public event WorkstepDelegate WorkstepStarted;
        internal void OnWorkstepStartedEvent(Workstep ws)
        {
            if ( WorkstepStarted != null )
            {
                WorkstepStarted(ws);
            }
        }

        public event WorkstepDelegate WorkstepFinished;
        internal void OnWorkstepFinishedEvent(Workstep ws)
        {
            if (WorkstepFinished != null)
            {
                WorkstepFinished(ws);
            }
        }

        public event WorkstepInterruptedDelegate WorkstepInterrupted;
        internal void OnWorkstepInterrupted(Workstep ws)
        {
            if (WorkstepInterrupted != null)
            {
                WorkstepInterrupted(ws);
            }
        }
	}
}
