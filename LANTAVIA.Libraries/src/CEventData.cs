namespace LANTAVIA.Libraries
{
    public class CEventData
    {
        int m_EventId;

        /// <summary>
        /// Succefully active
        /// </summary>
        public const int cSucceed = 0;

        /// <summary>
        /// Error occurs
        /// </summary>
        public const int cError = -1;

        /// <summary>
        /// Callers outside the class must supply an event id, and it cannot be changed after
        /// construction.
        /// </summary>
        private CEventData()
        {
            m_EventId = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventId">detected event Id</param>
        public CEventData(int eventId)
        {
            m_EventId = eventId;
        }

        public int EventId { get { return m_EventId; } }
    }
}
