/*
 * Models one step of a workflow tree and the logic that walks it. Each step keeps its children in
 * order, plus two sets of links built by Add: Next/Previous thread the whole subtree in
 * depth-first order, and NextChild/PreviousChild join siblings. A step with children starts its
 * first child, and a leaf runs OnExecute. The parent catches each child's WorkstepDone, records
 * the outcome, then starts the next waiting active sibling or reports itself done, so results
 * bubble up to the workflow's top step.
 */
using System;
using System.Collections;

using Ixmetia.Common.Localization;


namespace Ixmetia.DTMKit.Sequencing
{
	public class Workstep
	{
		public delegate void    WorkstepDoneDelegate(Workstep wsCurrent, bool succeeded, bool cancelled, bool retry);
        public delegate void    WorkstepActivityChangedDelegate(Workstep wsCurrent);

		private     int         mWorkstepID = -1;
		private     string      mLabel = "";
		private     bool        mVisible = true;
		private     bool        mSucceeded = true;
		private     string      mSuccessMessage = "";
		private     bool        mActive = true;
		/// <summary>
		/// Defaults to true: a leaf that succeeds must later raise OnWorkstepDoneEvent itself, or
		/// the sequence stops at it.
		/// </summary>
		private     bool        mIsAsynchron = true;
		private     WorkstepState mState;
		private     ArrayList   mDependentWorksteps = new ArrayList();

		private     Workstep    mParent;
		private     Workstep    mPrevious;
		private     Workstep    mNext;
		private     Workstep    mPreviousChild;
		private     Workstep    mNextChild;
		private     ArrayList   mChildWorksteps = new ArrayList();
		private     Workflow    _mWorkflow;

		public event WorkstepDoneDelegate      WorkstepDone;
        public event WorkstepActivityChangedDelegate WorkstepActivityChanged;
        public event EventHandler              WorkstepLabelChanged;

	    public void OnWorkstepInterrupted()
	    {
            _mWorkflow.OnWorkstepInterrupted(this);
	    }

	    public int WorkstepID
		{
			get { return mWorkstepID; }
			set { mWorkstepID = value; }
		}

		public string Label
		{
			get { return mLabel; }
			set { 
                    string previousLabel = mLabel;
                    mLabel = value;
                    if (!previousLabel.Equals(value) && WorkstepLabelChanged != null)
                    {
                        WorkstepLabelChanged(this, EventArgs.Empty);
                    }
				}
		}

        protected ILocalizationManager Localization { get; }

        public bool Visible
		{
			get { return mVisible; }
			set { mVisible = value; }
		}

		public bool Succeeded
		{
			get { return mSucceeded; }
			set { mSucceeded = value; }
		}

		public WorkstepState State
		{
			get { return mState; }
		}

		public string SuccessMessage
		{
			get { return mSuccessMessage; }
			set { mSuccessMessage = value; }
		}

		public bool Active
		{
			get { return mActive; }
			set {
                // The flag is stored before propagating, so when A and B depend on each other,
                // setting A to false sets B, whose propagation finds A already false and stops.
                mActive = value;
                UpdateActivationOfDependentWorksteps(value);
                if (WorkstepActivityChanged != null)
                {
                    WorkstepActivityChanged(this);
                }
            }
		}

        private void UpdateActivationOfDependentWorksteps(bool active)
        {
            foreach (Workstep ws in mDependentWorksteps)
            {
                if (ws.Active != active)
                {
                    ws.Active = active;
                }
            }
        }

		public bool IsAsynchron
		{
			get { return mIsAsynchron; }
			set { mIsAsynchron = value; }
		}

		public Workstep Parent
		{
			get { return mParent; }
		}

		public Workstep Previous
		{
			get { return mPrevious; }
		}

		public Workstep Next
		{
			get { return mNext; }
		}

		public Workstep PreviousChild
		{
			get { return mPreviousChild; }
		}

		public Workstep NextChild
		{
			get { return mNextChild; }
		}

		public Workflow Workflow
		{
			get { return _mWorkflow; }
		}

		public bool AddDependentWorkstep(Workstep workstep)
		{
			if (!mDependentWorksteps.Contains(workstep))
			{
				mDependentWorksteps.Add(workstep);
				return true;
			}
			else
			{
				return false;
			}
		}

		public string FullPath
		{
			get
			{
				string fullPath = "";

				// A step whose parent has no parent leaves that parent out, so the hidden Root
				// never appears: labels Root > Main > Step1 give Main\Step1.
				if ((Parent != null)
					&& (Parent.Parent != null))
				{
					fullPath = Parent.FullPath + "\\";
				}

				return fullPath + Label;
			}
		}		

		public ArrayList Childs
		{
			get { return mChildWorksteps; }
		}

		/// <summary>
		/// Only active children count; with no children, or only inactive ones, the result is true.
		/// </summary>
		private bool ChildWorkstepsSucceeded
		{
			get
			{
				if (mChildWorksteps.Count > 0)
				{
					foreach (Workstep workstep in mChildWorksteps)
					{
						if (workstep.Active && !workstep.Succeeded)
						{
							return false;
						}
					}
				}
				
				return true;
			}
		}

		public Workstep(ILocalizationManager localization, string label, int workstepID, Workflow workflow )
		{
			Localization = localization ?? throw new ArgumentNullException("localization");

			mLabel = label;
			mWorkstepID = workstepID;
			_mWorkflow = workflow;
		}

		public Workstep SearchWorkstep(int workstepID)
		{
			return SearchChildWorkstep(this, workstepID);
		}

		/// <summary>
		/// Searches depth-first, checking each step before its children, and returns the first
		/// match, or null when no step in the subtree has the ID.
		/// </summary>
		private Workstep SearchChildWorkstep(Workstep workstep, int workstepID)
		{
			if (workstep.WorkstepID == workstepID)
			{
				return workstep;
			}

			if (workstep.Childs.Count > 0)
			{
				foreach (Workstep childWorkstep in workstep.Childs)
				{
					Workstep child = SearchChildWorkstep(childWorkstep, workstepID);
					
					if (child != null)
					{
						return child;
					}
				}
			}

			return null;
		}

		public bool Cancel()
		{
			return OnCancel();
		}

		protected virtual bool OnCancel()
		{
			return false;
		}

		public void Execute()
		{
			// Set first so that Workflow.Cancel reaches the step now running.
			_mWorkflow.CurrentWorkstep = this;

			if (this == _mWorkflow.RootWorkstep)
			{
				_mWorkflow.OnWorkflowStartedEvent();
			}

			if (mActive)
			{
				mState = WorkstepState.Running;
				_mWorkflow.OnWorkstepStartedEvent(this);

				// execute first child
				if (mChildWorksteps.Count > 0)
				{
					// Add links a parent's Next to its first child, so Next here is that child.
					Workstep firstChild = Next;
					
					if (firstChild != null)
					{
						firstChild.Execute();
					}
					else
					{
						_mWorkflow.RootWorkstep.OnWorkstepDoneEvent(_mWorkflow.RootWorkstep.ChildWorkstepsSucceeded);
					}
				}
				else
				{
                    // a workstep without children
					OnBeforeExecute();
					// Synchronous success raises WorkstepDone(true) here; synchronous failure
					// raises only WorkstepInterrupted, so the parent handler is not called and
					// nothing further starts; asynchronous failure raises WorkstepDone(false);
					// asynchronous success raises nothing until the subclass does.
					bool excecutedSuccessful = OnExecute();

					// if execution is synchron or has failed, set event explicitly
					if (mIsAsynchron == false || !excecutedSuccessful)
					{
					    if (mIsAsynchron == false && !excecutedSuccessful)
					    {
                            OnWorkstepInterrupted();
					    }
					    else
					    {
                            OnWorkstepDoneEvent(excecutedSuccessful);
                        }
					}

					// Runs after the event above, so by then later steps may already have
					// executed.
					if (!excecutedSuccessful)
					{
						OnExecuteFailed();
					}
				}
			}
			else
			{
				// execute next, skipping the subtree of this inactive workstep
				Workstep next = mChildWorksteps.Count > 0 ? SearchPreviousWorkstep().Next : Next;
				
				// For an inactive step with children, next is the Next of its deepest last
				// descendant, the step after its whole subtree: an inactive A with children A1 and
				// A2 resumes at A2.Next. Skipped steps raise no events, and when nothing follows,
				// the top step is reported done.
				if (next != null)
				{
					next.Execute();
				}
				else
				{
					_mWorkflow.RootWorkstep.OnWorkstepDoneEvent(_mWorkflow.RootWorkstep.ChildWorkstepsSucceeded);
				}
			}
		}

		protected virtual void OnBeforeExecute()
		{}

		protected virtual bool OnExecute()
		{
			return true;
		}

		protected virtual void OnExecuteFailed()
		{}

		/// <summary>
		/// It reaches the parent only through the handler subscription made in Add.
		/// </summary>
		public void OnWorkstepDoneEvent(bool succeeded)
		{
			if (WorkstepDone != null)
			{
				WorkstepDone(this, succeeded, false, false);
			}
		}

		public void OnWorkstepDoneEvent(bool succeeded, bool cancelled, bool retry)
		{
			if (WorkstepDone != null)
			{
				WorkstepDone(this, succeeded, cancelled, retry);
			}
		}

		private Workstep SearchPreviousWorkstep()
		{
			// Needs at least one child. It follows last children down to a leaf, e.g. for children
			// A and B where B has child B1, the result is B1.
			Workstep lastChildWorkstep = (Workstep) mChildWorksteps[Childs.Count - 1];

			if (lastChildWorkstep.Childs.Count == 0)
			{
				return lastChildWorkstep;
			}
			else
			{
				return lastChildWorkstep.SearchPreviousWorkstep();
			}
		}

		public void Add(Workstep[] worksteps)
		{
			foreach (Workstep workstep in worksteps)
			{
				Add(workstep);
			}
		}
		
		public bool Add(Workstep ws)
		{
			Workstep previous = null;
			
			if (mChildWorksteps.Count > 0)
			{
				// The new child follows the deepest last descendant in the Next chain: adding C
				// after A, B and B1 sets B1.Next to C and B.NextChild to C. Links are set only
				// here, so giving a step children after a later sibling was added drops that
				// sibling from the Next chain.
				previous = SearchPreviousWorkstep();

				Workstep lastActive = mChildWorksteps[Childs.Count - 1] as Workstep;
				lastActive.mNextChild = ws;
				ws.mPreviousChild = lastActive;
			}
			else
			{
				previous = this;
			}

			previous.mNext = ws;
			ws.mPrevious = previous;
			ws.mParent = this;
			
			mChildWorksteps.Add(ws);

			ws.WorkstepDone += WorkstepDoneHandler;

			return true;
		}

		/// <summary>
		/// Looks only at later siblings and picks the first one that is active and still Waiting,
		/// so finished or skipped siblings are not rerun here.
		/// </summary>
		private Workstep NextActiveChildWorkstepsToDo(Workstep wsCurrentChild)
		{
			Workstep nextChild = wsCurrentChild.NextChild;

			while (nextChild != null)
			{
				if ((nextChild.State == WorkstepState.Waiting) && nextChild.Active)
				{
					// the next, not yet executed child workstep
					return nextChild;
				}
				else
				{
                    nextChild = nextChild.NextChild;
				}
			}

			return null;
		}

		/// <summary>
		/// Recursively unlinks every descendant from its neighbours, parent and workflow, removes
		/// the handler subscriptions and empties the child lists; this step's own links stay as
		/// they are.
		/// </summary>
		public void Clear()
		{
            if (Childs.Count > 0)
            {
                foreach (Workstep child in Childs)
                {
                    child.mNext = null;
                    child.mPrevious = null;
                    child.mNextChild = null;
                    child.mPreviousChild = null;
                    child.mParent = null;
                    child._mWorkflow = null;

                    child.WorkstepDone -= WorkstepDoneHandler;

                    child.Clear();
                }

            	Childs.Clear();
			}
		}

		// event which fires when workstep is ready
		private void WorkstepDoneHandler(Workstep wsCurrent, bool succeeded, bool cancelled, bool retry)
		{
			// State
			wsCurrent.Succeeded = succeeded;

			// Runs in the parent when one of its children raises WorkstepDone: it stores the
			// child's outcome and state, raises WorkstepFinished, then takes one of four paths.
			if (succeeded)
			{
				wsCurrent.mState = WorkstepState.DoneOK;
			}
			else
			{
				wsCurrent.mState = WorkstepState.DoneFailed;
			}

			_mWorkflow.OnWorkstepFinishedEvent(wsCurrent);
		    
			// workflow finished, cancelled or workstep finished ?
			if (cancelled && wsCurrent.Parent != null && wsCurrent.Parent == _mWorkflow.RootWorkstep)
			{
                // event workflow finished done
				_mWorkflow.Succeeded = _mWorkflow.RootWorkstep.ChildWorkstepsSucceeded;

				// A cancel reaching a direct child of the top step ends the workflow: success
				// comes from the top step's active children, and a finalizing step, if set, runs
				// instead of the finished event.
				if (_mWorkflow.FinalizingWorkstep != null)
				{
					_mWorkflow.FinalizingWorkstep.Execute();
				}
				else
				{
					_mWorkflow.OnWorkflowFinishedEvent();
				}
			}
			else if (retry)
			{
				// Retry reruns the same child directly, bypassing the Waiting check of the normal
				// path.
				wsCurrent.Execute();
			}
			else if (cancelled)
			{
				// A deeper cancel makes this parent report itself done and cancelled, so the
				// cancel climbs one level per handler until it reaches a child of the top step.
				OnWorkstepDoneEvent(ChildWorkstepsSucceeded, cancelled, false);
			}
			else
			{
				Workstep nextChild = NextActiveChildWorkstepsToDo(wsCurrent);

				if (nextChild != null)
				{
					nextChild.Execute();
				}
				else
				{
					// With no sibling left, the top step finishing (seen by the hidden Root's
					// handler) ends the workflow, while any other parent reports done with the
					// result of its active children.
					if (wsCurrent == _mWorkflow.RootWorkstep)
					{
						// workflow finished
						_mWorkflow.Succeeded = _mWorkflow.RootWorkstep.ChildWorkstepsSucceeded;
						_mWorkflow.OnWorkflowFinishedEvent();
					}
					else
					{
                        // workstep finished but not the workflow
						// i know my parent is done -> return the result
						OnWorkstepDoneEvent(ChildWorkstepsSucceeded);
					}
				}
			}
		}
	}
}
