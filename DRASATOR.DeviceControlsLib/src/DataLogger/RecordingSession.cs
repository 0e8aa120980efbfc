/*
 * Holds one recording session as an ordered list of TimeStamp snapshots. Start is set when the
 * session is created, and End moves to the time of each new snapshot. A session with no snapshots
 * has End equal to Start.
 */
using System;
using System.Collections;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.DeviceControlsLib.DataLogger
{
    public class RecordingSession
    {
        #region Fields

        public ArrayList mSessionList;
        private DateTime start;
        private DateTime end;

        #endregion Fields

        #region Constructors

        public RecordingSession()
        {
            mSessionList = new ArrayList();
            this.Start = System.DateTime.Now;
            this.End = this.Start;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Start of recording session.
        /// </summary>
        public DateTime Start
        {
            get { return start; }
            set { start = value; }
        }

        /// <summary>
        /// End of recording session.
        /// </summary>
        public DateTime End
        {
            get { return end; }
            set { end = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// TimeStamp stores what GetCopy returns for the data set and pump status; a null pump
        /// status is kept as null.
        /// </summary>
        public void NewTimeStamp(Ixmetia.DTMKit.DeviceDescription.ParameterDataSet ds, PumpStatus ps)
        {
            mSessionList.Add(new TimeStamp(ds, ps));
            this.End = DateTime.Now;
        }

        #endregion Methods
    }

}
