namespace LANTAVIA.Libraries
{
    /// <summary>
    /// 
    /// BCOSL : Structure diagram for the classes.
    ///              
    ///                        |         
    ///            CColleague* |     CObserver 
    ///                   \    |      CSubiator
    ///                    \    \     /
    ///                     \    \   /
    ///                      \    \ /
    ///                       \    / CObserverSubject
    ///                        \  /|  CSubject
    ///                         \/ |   /
    ///                          \ |  / CSubSubiator
    ///                           \| /
    ///                            \/
    ///                
    /// </summary>
    public abstract class CObsleague: CObserver
    {
        /// <summary>
        /// Null means this colleague is not linked, so its updates are dropped.
        /// </summary>
        private CSubiator m_pSubiator;

        /// <summary>
        /// 
        /// BCOSL : Constructor with link to its subiator and load the observation aspects
        /// for class id. 
        /// 
        /// </summary>
        /// <param name="pSubiator"></param>
        /// <param name="classId"></param>
        protected CObsleague(CSubiator pSubiator, int classId)
            : base(classId)
        {
            m_pSubiator = pSubiator;
        }

        /// <summary>
        /// 
        /// BCOSL : Constructor without link to its subiator (local field "m_pSubiator") 
        /// but with load the observation aspects for class id. 
        /// 
        /// </summary>
        /// <param name="classId"></param>
        protected CObsleague( int classId ) : base( classId )
        {
            m_pSubiator = null;
        }

        /// <summary>
        /// 
        /// Method for state informations of this, if it colleague or not.
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual bool IsColleague()
        {
            return true;
        }

        /// <summary>
        /// 
        /// Method for state informations of this, if it a observer or not.
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual bool IsObserver()
        {
            return true;
        }
        /// <summary>
        /// 
        /// Method for active updating with event id.
        /// 
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public int Update( int eventId )
        {
            return Update(new CEventData(eventId));
        }

        /// <summary>
        /// 
        /// Method for active updating with event object.
        /// 
        /// </summary>
        /// <param name="eventObj"></param>
        /// <returns></returns>
        public virtual int Update(CEventData eventObj)
        {
            if (m_pSubiator == null)
            { 
                // An unlinked colleague sends nothing and reports no error.
                return 0;
            }
            CObsleague c = this;
            // Passing this as the sender keeps the colleague from receiving its own event.
            return m_pSubiator.Update(eventObj, ref c);
        }
        /// <summary>
        /// 
        /// Method for a observer for the update with updating together with his observaions.
        /// The method allocate the observer with the observing subject.
        /// 
        /// </summary>
        /// <param name="pSubiator"></param>
        public virtual void Register( CSubiator pSubiator )
        {
            // A subclass that returns false from IsColleague keeps its link, so CSubiator.Register
            // adds it as observer without linking it.
            if ( IsColleague() )
            {
                m_pSubiator = pSubiator;
            }
            return;
        }

        /// <summary>
        /// 
        /// Method for a observer for the update end  without his observaions.
        /// The method releases the link to the subiator.
        /// 
        /// </summary>
        public virtual void Deregister()
        {
            m_pSubiator = null;
        }

        /// <summary>
        /// 
        /// One colleague has to many side off step outs on one subiator. Therefore is it 
        /// necessary to set one relation between all step outs to one central controler, the
        /// subiator. It is body in array three dimensional. Observer, colleagues and the
        /// subiator itself. If one member of one side of step out recieve a event, it is possible
        /// to treat it or transmit it by the subiator (central controler) to other colleages.
        /// 
        /// </summary>
        /// <param name="pObsleague"></param>
        public virtual void Register( CObsleague pObsleague )
        {
            // The given colleague is linked to this one's subiator, or unlinked when this one has
            // none.
            pObsleague.Register( m_pSubiator );
        }

    }// !CObsleague

}// ! LANTAVIA.Libraries
