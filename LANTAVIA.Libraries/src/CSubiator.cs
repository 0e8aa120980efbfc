namespace LANTAVIA.Libraries
{
    /// <summary>
    /// 
    /// Summary for CSubiator
    /// 
    /// A subject that acts as central controler for its colleagues. Registered
    /// colleagues that are observers are updated, the colleague that has sent
    /// the event excluded.
    /// 
    /// </summary>
    public class CSubiator : CSubject
    {
        protected override void PreUpdate(CEventData eventObj) { }

        protected override void PostUpdate(CEventData eventObj) { }

        protected CSubiator() { }

        /// <summary>
        /// 
        /// Registers the colleague as observer, if it is one, and links it to this subiator.
        /// 
        /// </summary>
        /// <param name="pObsleague"></param>
        public void Register( CObsleague pObsleague )
        {
            if ( pObsleague.IsObserver() )
            {
                // Colleagues that are not observers are linked but never receive updates.
                base.Register( pObsleague );
            }
            pObsleague.Register( this );
        }

        /// <summary>
        /// 
        /// Removes the colleague as observer, if it is one, and releases its link.
        /// 
        /// </summary>
        /// <param name="pObsleague"></param>
        public void Deregister( CObsleague pObsleague )
        {
            if ( pObsleague.IsObserver() )
            {
                // The cast picks the CSubject overload, so this call does not recurse into itself.
                base.Deregister( (CObserver)pObsleague );
            }
            pObsleague.Deregister();
        }

        public int Update( int eventId, CObsleague pObsleague )
        {
            // The cast picks the protected update with a sender, so the colleague is excluded from
            // its own event.
            return Update( new CEventData( eventId ), (CObserver)pObsleague );
        }

        public virtual int Update( CEventData eventObj, ref CObsleague pObsleague )
        {
            // ref is only needed so that CSubSubiator can override with the same signature; the
            // reference is not changed here.
            return Update( eventObj, pObsleague );
        }

    }; /* ! class CSubiator */
}
