using Ixmetia.DTMKit.DeviceDescription;
using System.Collections;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Communication;
using Ixmetia.DTMKit.FDT;
using DRASATOR.DeviceControlsLib.ApplicationView;
using OnlineManager = DRASATOR.DTMLib.Parameter.OnlineManager;
namespace DRASATOR.DeviceControlsLib.DataLogger
{
    public class HistoryManager
    {
        #region Fields

        /// <summary>
        /// True while a session is open; later records add stamps to that session.
        /// </summary>
        private bool mSessionGreated;
        public ArrayList mHistoryList;
        
        private RecordingSession mRecSession;
        
        private OnlineManager mOnlineManager;
        private DataSetManager mDataSetManager;
        
        /// <summary>
        /// True once the live data set and pump status are saved, so repeated replays never
        /// overwrite the backup with replayed values.
        /// </summary>
        private bool mBackup = false;
        private bool recording = false;
        public bool Recording
        {
            get { return recording; }
            set { recording = value; }
        }
        private bool playing = false;
        public bool Playing
        {
            get { return playing; }
            set { playing = value; }
        }

        #endregion Fields

        #region Constructors

        public HistoryManager(DataSetManager dsManager, OnlineManager onlineManager)
        {
            mOnlineManager = onlineManager;
            mDataSetManager = dsManager;
            mHistoryList = new ArrayList();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The first call after a stop opens a new session; every call adds one snapshot. Data
        /// comes from the passed manager, not this one.
        /// </summary>
        public void RecordStart(HistoryManager hm)
        {
            if (!mSessionGreated)
            {
                mRecSession = new RecordingSession();
                mHistoryList.Add(mRecSession);
                mSessionGreated = true;
            }

            mRecSession.NewTimeStamp(hm.mDataSetManager.DTM2DataSet, hm.mOnlineManager.PumpStatus);       
        }

        /// <summary>
        /// Only closes the session so the next record starts a new one; the Recording flag is not
        /// changed here.
        /// </summary>
        public void RecordStop()
        {
            if (mSessionGreated)
            {
                mSessionGreated = false;
            }
        }

        public delegate void ReplayStart();

        /// <summary>
        /// Occurs on start of replaying History.
        /// </summary>
        public event ReplayStart ReplayStartEvent;
        
        /// <summary>
        /// Replay of recorded parameters and informations about pumpstatus. Begin with making
        /// the backup of DataSet and PumpStatus by call of MakeBackup method. After fill of DataSet
        /// and pumpstatus by recorded informations occurs event start of replaying history.
        /// </summary>
        /// <param name="ts">Choosen element of TimeStamp.</param>
        public void Replay(TimeStamp ts)
        {
            if (!mBackup)
            {
                MakeBackup();
            }
            // Pump status may be absent; then only parameter values are replayed.
            if (mOnlineManager.PumpStatus != null)
            {
                mOnlineManager.PumpStatus.Copy(ts.GetPumpStatus);
            }
            // Recorded values are copied into the live data set, overwriting it until
            // RestoreBackup runs.
            ts.GetDataSet.CopyParameterValues(mDataSetManager.DTM2DataSet);
            if (ReplayStartEvent != null)
            {
                ReplayStartEvent();
            }
        }

        /// <summary>
        /// Make backup of DataSet and PumpStatus.
        /// </summary>
        public void MakeBackup()
        {
            mDataSetManager.BackupDataSet();
            if (mOnlineManager.PumpStatus != null)
            {
                mOnlineManager.PumpStatus.BackupPumpStatus();
            }
            // Set even when pump status is null, so restore then restores only the data set.
            mBackup = true;
        }

        /// <summary>
        /// Restore a backup of DataSet and PumpStatus. 
        /// </summary>
        public void RestoreBackup()
        {
            // Restoring without a prior backup does nothing, and the flag is cleared so the next
            // replay makes a new backup.
            if (mBackup)
            {
                mDataSetManager.RestoreDataSet();
                if (mOnlineManager.PumpStatus != null)
                {
                    mOnlineManager.PumpStatus.RestorePumpStatus();
                }
                mBackup = false;
            }
        }

        #endregion Methods
    }
}
