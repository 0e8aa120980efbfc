namespace LANTAVIA.Libraries
{
    /// <summary>
    /// 
    /// Summary for CManager
    /// 
    /// If a manager and subject is registered, the instance of manager are called
    /// by subject Register, whereby the subject adds to the head of a set of all subject.
    /// The first subject of tge set, a new subject was add, is the subject of the updatd.
    /// Methode Activate is called by the manager for set of the pointer of pActive.
    /// With methode ActiveManager of a arbitrary manager it is possible to get this 
    /// pointer for further the updating abilities.
    /// 
    /// </summary>
    public abstract class CManager
    {
        /// <summary>
        /// The active manager is static, so only one manager, of whatever type, is active at a
        /// time.
        /// </summary>
        private static CManager m_pActive = null;

        public abstract void Register( CSubject pSubject );

        public abstract void Deregister( CSubject pSubject );

        protected CManager() { }

        public void Activate( bool bActive )
        {
            // Deactivating any manager sets the static to null, even when another manager is the
            // active one.
            m_pActive = bActive ? this : null;
        }

        public CManager ActiveManager()
        {
            return m_pActive;
        }

    }// ! CManager

}// !LANTAVIA.Libraries
