using System;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DeviceControlsLib.DataLogger
{
    public class TimeStamp
    {
        #region Fields

        public DateTime mDateTime;
        private ParameterDataSet mDataSet;
        private PumpStatus mPumpstatus;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initialization of TimeStamp fields. Values could be an copy of DTM2Dataset and
        /// PumpStatus informations.
        /// </summary>
        /// <param name="ds">DataSet</param>
        /// <param name="ps">PumpStatus</param>
        public TimeStamp(ParameterDataSet ds, PumpStatus ps)
        {
            // Taken when the snapshot is made; replay shows this time.
            mDateTime = DateTime.Now;
            // The data set is copied, so later live changes do not alter the recorded values.
            mDataSet = ds.GetCopy(false, ds.IsOnlineData);
            // Pump status may be null; GetPumpStatus then returns null.
            if (ps != null)
            {
                mPumpstatus = ps.GetCopy();
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Informations about Dataset and values of parameters. 
        /// </summary>
        public ParameterDataSet GetDataSet
        {
            get { return mDataSet; }
        }

        /// <summary>
        /// Informations about Pumpstatus.
        /// </summary>
        public PumpStatus GetPumpStatus
        {
            get { return mPumpstatus; }
        }

        #endregion Properties
    }
}
