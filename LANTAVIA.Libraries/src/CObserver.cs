using System;

namespace LANTAVIA.Libraries
{
    /*
	 * CObserver is a abstract class that prepares concrete Observer classes.
	 * An Observer class holds the aspects (event ids) it is interested in.
	 * The #DataExchange method can be overwritten by a derived class.
	 */
	public abstract class CObserver
	{
        /// <summary>
        /// The class id lets a subject find or remove observers by id, and several observers may
        /// share one id.
        /// </summary>
        private int         m_ClassId;
        private CBitmask    m_Aspect = new CBitmask();
        /*
	         * Standard constructor has private access, nobody can call it.
	         */
        private CObserver() { }

		/*
	         * Constructor of CObserver.
	         * Param \in  Id of the class.
	         */
		protected CObserver( int classId )
		{
            // m_Aspect is already created by its field initializer; this replaces it with a second
            // empty mask.
            m_ClassId   = classId;
            m_Aspect    = new CBitmask();
		}


        /// <summary>
        /// 
        /// Marks the event as an aspect of this observer.
        /// 
        /// </summary>
        /// <param name="eventId"></param>
		protected void SetAspect( int eventId )
		{
            m_Aspect.Set( eventId );
		}

        /// <summary>
        /// 
        /// Removes the event from the aspects of this observer.
        /// 
        /// </summary>
        /// <param name="eventId"></param>
        protected void ResetAspect( int eventId )
		{
            m_Aspect.Reset( eventId );
		}

        /// <summary>
        /// 
        /// Sets an aspect for each of the given count of parameters.
        /// 
        /// </summary>
        /// <param name="count"></param>
        /// <param name="ParamArray"></param>
        protected void SetAspectV(int count, params Object[] ParamArray)
        {
            // Each pass reads the next parameter as an event id and sets it as an aspect;
            // count <= 0 marks nothing.
            int i = -1;
            for (int pi = 0; pi < count; pi++)
            {
                i++;
                int parameter = Convert.ToInt32( ParamArray[i] );
                SetAspect( parameter );
            }
        }
        /// <summary>
        /// 
        /// get class id
        /// 
        /// </summary>
        /// <returns></returns>
        /*
         * Method which returns Id of the class.
         * Post \out  returns the Id.
         */
        public int GetClassId() { return m_ClassId; }
        /// <summary>
        /// 
        /// is event has aspect determined of
        /// 
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
	    public bool HasAspect( int eventId )
        {
            // An event counts as an aspect only if its bit was set through SetAspect or
            // SetAspectV.
            return m_Aspect.IsSet(eventId);
        }
        /// <summary>
        /// 
        /// is event object has aspect
        /// 
        /// </summary>
        /// <param name="eventObj"></param>
        /// <returns></returns>
        public bool HasAspect(ref CEventData eventObj)
        {
            // The ref only passes the event through; it is not reassigned here.
            return HasAspect(eventObj.EventId);
        }

        /// <summary>
        /// 
        /// Virtual method used to transmit data from the Subject that
        /// has called with changed state. A derived class overwrites this method
        /// for the own treatment with the updating. DataExchange returns 0 if no error
        /// otherwise the error code that is set as last error in the Subject. 
        /// 
        /// </summary>
        /// <param name="pSubject"></param>
        /// <param name="eventObj"></param>
        /// <returns></returns>
        internal virtual int DataExchange(CSubject pSubject, ref CEventData eventObj)
        {
            // Returning 0 means no error, so an observer that does not override this never changes
            // the subject's last error.
            return 0;
        }
    };

}
