using System;
using System.Collections.Generic;

namespace LANTAVIA.Libraries
{
    /// <summary>
    /// 
    /// class CSubject
    /// 
    /// CSubject is a class that prepares concrete Subject classes.
    /// CSubject consists of linked list of Observers, a locked flag and
    /// a error code.
    /// 
    /// </summary>
	public class CSubject
    {
        private bool    m_Locked;
        private int     m_LastError;

        /// <summary>
        /// Order of registration is the order in which observers are updated.
        /// </summary>
        private LinkedList<CObserver> m_Observers = new LinkedList<CObserver>();

        /// <summary>
        /// 
        /// Constructor of CSubject.
        /// The locked flag and the last error will be reset.
        /// 
        /// </summary>
        protected CSubject()
        {
            m_LastError = 0;
            m_Locked    = false;
        }

        /// <summary>
        /// 
        /// Internal function that will return the current Observer or null if the classId.
        /// parameter is not in the list of Observers.
        /// 
        /// </summary>
        /// <param name="classId"></param>
        /// <returns></returns>
        protected CObserver Find(int classId)
        {
            LinkedListNode<CObserver> itr = m_Observers.First;
            CObserver pObserver = null;
            // The list is walked by index and node together: the first pass reads First, later
            // passes step to Next.
            for (int i = 0; i != m_Observers.Count; i++)
            {
                if (i == 0)
                {
                    pObserver = itr.Value;
                }
                else
                {
                    itr = itr.Next;
                    pObserver = itr.Value;
                }
                if ( pObserver.GetClassId() == classId )
			    {
                    return pObserver;
			    }
		    }
		    // With duplicate class ids the observer registered first is returned.
		    return null;
	    }

        /// <summary>
        /// 
        /// Internal function that realize the update method. If the updating is not locked,
        /// every Observer that has the aspect of the event, except the caller, gets the
        /// data exchange between Subject and Observer. The last error returned by an
        /// Observer is kept and returned.
        /// 
        /// </summary>
        /// <param name="eventObj"></param>
        /// <param name="pCallBy"></param>
        /// <returns></returns>
        protected int Update(CEventData eventObj, CObserver pCallBy)
        {
            // While locked, no observer is called, PreUpdate and PostUpdate do not run, and the
            // last error keeps its old value.
            if ( m_Locked )
            {
                return 0;
            }

            PreUpdate(eventObj);

            int eventId   = eventObj.EventId;
            // The last error is reset per update, so it only reflects the observers of this event.
            m_LastError   = 0;

            // for each pObserver in Observers do
            LinkedList<CObserver> snapshot = new LinkedList<CObserver>(m_Observers);
            LinkedListNode<CObserver> itr = snapshot.First;
            CObserver pObserver = null;
            // The walk runs over a copy, so an observer that registers or deregisters inside
            // DataExchange does not change the walk while it runs.
            for (int i = 0; i != snapshot.Count; i++)
            {
                if (i == 0)
                {
                    pObserver = itr.Value;
                }
                else
                {
                    itr = itr.Next;
                    pObserver = itr.Value;
                }


                // if pCallBy == null OR not pObserver.Equals( pCallBy ) and pObserver.HasAspect( eventId ) then
                if ((pCallBy == null || !pObserver.Equals(pCallBy)) && pObserver.HasAspect(eventId))
                {
                    int error = pObserver.DataExchange( this, ref eventObj );	// call Dataexchange-Method of the Observer
                    if ( 0 != error ) // DataExchange() returns an error
                    {
                        // Later errors overwrite earlier ones: with errors 3 then 5 the update
                        // returns 5, and a 0 never clears an error.
                        m_LastError = error; // finally set Last Error
                    }
                }
            }

            PostUpdate(eventObj);

            return m_LastError;
        }
        /// <summary>
        /// 
        /// Called before the Observers are updated.
        /// 
        /// </summary>
        /// <param name="eventObj"></param>
        protected virtual void PreUpdate(CEventData eventObj) { }
        /// <summary>
        /// 
        /// Called after the Observers are updated.
        /// 
        /// </summary>
        /// <param name="eventObj"></param>
        protected virtual void PostUpdate(CEventData eventObj) { }

        /// <summary>
        /// 
        /// Method that returns the last error.
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetLastError() { return m_LastError; }

        /// <summary>
        /// 
        /// Method add a Observer at the end of the interior list.
        /// The Observer must derived from class Observer.
        /// 
        /// </summary>
        /// <param name="pObserver"></param>
        public void Register( CObserver pObserver )
        {
            // Contains uses Equals, so the same observer is never listed twice.
            if ( m_Observers.Contains( pObserver ) )
            {
                return;
            }

            m_Observers.AddLast( pObserver );
        }
        /// <summary>
        /// 
        /// Method delete the given Observer in the interior list.
        /// 
        /// </summary>
        /// <param name="pObserver"></param>
        public void Deregister( CObserver pObserver )
        {
            // Removing an observer that is not in the list does nothing.
            m_Observers.Remove( pObserver );
        }

        /// <summary>
        /// 
        /// Method delete a Observer with the Id classid in the interior list.
        /// 
        /// </summary>
        /// <param name="classId"></param>
        public void Deregister(int classId)
        {
            CObserver pObserver = Find( classId );
            if ( pObserver != null )
            {
                Deregister( pObserver );
            }
        }

        /// <summary>
        /// 
        /// Method delete all Observer with the Id classid in the interior list.
        /// 
        /// </summary>
        /// <param name="classId"></param>
        public void DeregisterAll(int classId)
        {
            CObserver pObserver = null;
            // Each pass rescans from the head, so removing n matching observers takes n + 1 scans.
            do
		    {
			    pObserver = Find( classId );
			    if ( pObserver != null )
			    {
				    Deregister( pObserver );
			    }
		    }
            while ( pObserver != null );
        }

        /// <summary>
        /// 
        /// Method can set the locked flag.
        /// 
        /// </summary>
        /// <param name="lockUpd"></param>
        public void LockUpdate( bool lockUpd )
        {
            // The lock is a plain flag, not a counter: one LockUpdate(false) undoes any number of
            // LockUpdate(true) calls.
            m_Locked = lockUpd;
        }

        /// <summary>
        /// 
        /// Method that tranmit the changed state to all Observers.
        /// 
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
	    public int Update( int eventId )
	    {
            return Update(new CEventData( eventId ));
	    }
        /// <summary>
        /// 
        /// Method that tranmit the changed state to all Observers.
        /// 
        /// </summary>
        /// <param name="eventObj"></param>
        /// <returns></returns>
        public virtual int Update(CEventData eventObj )
        {
            return Update(eventObj, null); 
        }
    };// !class

}// ! LANTAVIA.Libraries
