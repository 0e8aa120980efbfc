/*
 * Chains subiators: an update first reaches this subiator's own matching observers, with the
 * sending colleague excluded, and is then passed on to a parent subiator if one is linked through
 * Register.
 */
namespace LANTAVIA.Libraries
{
    /// <summary>
    /// 
    /// Summary for CSubSubiator
    /// 
    /// BCOSL : Structure diagram for the classes
    /// 
    ///                    CObserver 
    ///                  CSubiator
    ///                     /
    ///                    /           CObserverSubject
    ///                   /           CSubject
    ///                  /             /
    ///                 /             /      CSubSubiator
    ///                /             /      /
    ///               /             /      /  
    ///              /             /      /
    ///
    /// </summary>
    public class CSubSubiator  : CSubiator
    {
        private CSubiator m_pSubiator;

        protected CSubSubiator() 
        {
            m_pSubiator = null;
        }

        public void Register( ref CSubiator pSubiator ) { m_pSubiator = pSubiator; }
        public void Deregister() { m_pSubiator = null; }

        public override int Update(CEventData eventObj, ref CObsleague pObsleague)
        {
            // Binds to the protected CSubject.Update(CEventData, CObserver), not to this override,
            // since no ref is passed.
            int retval = Update( eventObj, pObsleague );
            if (m_pSubiator != null) /* i.e. our Subiator */
            {
                // With a parent linked, the parent's error code is returned and the local one is
                // dropped.
                return m_pSubiator.Update(eventObj, ref pObsleague);
            }
            return retval;
        }

    }; /* ! class CSubSubiator */
}
