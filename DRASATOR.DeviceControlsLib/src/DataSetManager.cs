using System;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.DTMLib;
using DTMBO = DRASATOR.DTMLib.DTMBO;
using Config = DRASATOR.DTMLib.Config;
using Parameters = DRASATOR.DTMLib.Parameters;

namespace DRASATOR.DeviceControlsLib
{
    /// <summary>
    /// Derived classes raise state changes through OnOnlineStateChanged and fill the datasets in
    /// Init.
    /// </summary>
    public abstract class DataSetManager : IDisposable
    {
        /// <summary>
        /// Get the DTM2 working copy of the instance dataset (Dataset
        /// that the user can edit and save. </summary> 
        public ParameterDataSet DTM2DataSet
        {
            get { return mDTM2DataSet; }
        }

        /// <summary>
        /// Gets the instance dataset. </summary>
        public ParameterDataSet InstanceDataSet
        {
            get{ return mInstanceDataSet; }
        }

        /// <summary>
        /// Initializes an instance of <see cref="DataSetManager"/>. </summary>
        public DataSetManager(DTMBO bo)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="DataSetManager"/>. </summary>
        /// <param name="bo">Business object.</param>
        /// <param name="viewManager">View manager</param>
        public DataSetManager(DTMBO bo, ViewManager viewManager)
        {
            // Set members
            mBO = bo;
            mViewManager = viewManager;
            mKernel = bo.Kernel;

            // Setup working dataset
            Ixmetia.DTMKit.DeviceDescription.Manager manager = (mKernel.Configuration.Parameters as Parameters).Manager;
            if(mKernel.State == DTMState.Online)
            {
                mIsOnline = true;
            }
            mInstanceDataSet = manager.InstanceDataSet;
            // The working copy starts marked as online data if the device is already connected
            // when the manager is created.
            mDTM2DataSet = mInstanceDataSet.GetCopy(false, mIsOnline);

            // Provide some GUI-support
            mGUIHelper = new GUIHelper(bo, "DataSetManager");
        }

        /// <summary>
        /// Initializes datasets. </summary>
        public abstract void Init();


        /// <summary>
        /// Performs all needed tasks to free unmanaged resources. </summary>
        public void Dispose()
        {
            Dispose(true);
        }


        #region Private Members

        private ParameterDataSet mDTM2DataSet;
        private ParameterDataSet mInstanceDataSet;
        private bool mIsOnline;
        protected Kernel mKernel;
        protected DTMBO mBO;
        private DRASATOR.DeviceControlsLib.ViewManager mViewManager;
        private GUIHelper mGUIHelper;
        private ParameterDataSet mLastOnlineData;
        private ParameterDataSet mBackupDataSet;

        /// <summary>
        /// Releases memory and frees unmanaged resources. </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                // The working copy was created from the instance dataset, so the instance dataset
                // is told to release it.
                mInstanceDataSet.PrepareToRelease(mDTM2DataSet);
                if(mGUIHelper != null)
                    mGUIHelper.PrepareToRelease();
            }
        }

        /// <summary>
        /// Performs all needed operations on online state change. </summary>
        protected void OnOnlineStateChanged(DTMState newDTMState)
        {
            switch(newDTMState)
            {
                case DTMState.CommunicationSet:     // Just went offline          
                    mIsOnline = false;
                    mDTM2DataSet.IsOnlineData = mIsOnline;
                    // The snapshot is taken after the flag is cleared, so it is marked as offline
                    // data. On the next connection it is compared with the working copy to detect
                    // offline edits.
                    mLastOnlineData = mDTM2DataSet.GetCopy(false, mIsOnline);
                    UpdateControls();
                    break;

                case DTMState.Online:   // Just went online
                    mIsOnline = true;
                    mDTM2DataSet.IsOnlineData = mIsOnline;
                    // The download or upload runs before the controls are told about the new
                    // state, so they refresh against the resolved data.
                    DataChangedCheck();
                    UpdateControls();
                    break;
            }
        }

        /// <summary>
        /// Checks the if the DTM2 (offline) dataset has changed from the
        /// last time the online dataset was loaded </summary>
        private void DataChangedCheck()
        {
            bool lDataChanged = false;
            bool lFirstTime = true;
            string lDoochMessage = "";
            string lDoochTitle = "";
            // Without a snapshot from a previous disconnect the connection counts as the first
            // one, so the user is always asked.
            if (mLastOnlineData != null)
            {
                lFirstTime = false;
                lDataChanged = !mDTM2DataSet.Compare(mLastOnlineData);
            }

            // The question is only asked while at least one GUI function is open, and then either
            // on the first connection or when the working copy differs from the last offline
            // snapshot.
            if ((mKernel.Functions.OpenedGUIFunctions.Count > 0) &&
            (lFirstTime | lDataChanged))
            {
                lDoochMessage = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TEXT_DTM2_DOWNORUPLOAD_DATA");
                lDoochTitle = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TITLE_DTM2_DOWNORUPLOAD_DATA");
                // Yes writes the working copy to the device. No replaces the working copy with all
                // values read back from the device.
                if (MessageBox.Show(lDoochMessage, lDoochTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    mGUIHelper.Download(mDTM2DataSet, false);
                else
                    mGUIHelper.UploadAllParameters(mDTM2DataSet);
            }
        }

        /// <summary>
        /// Notifies all instantiated controls of the change in online states
        /// via their <see cref="IDtm2Component.OnlineStateChanged"/> member function. </summary>
        private void UpdateControls()
        {
            foreach(IDtm2Component control in mViewManager.InstantiatedControls)
            {
                control.OnlineStateChanged(mIsOnline);
            }
        }

        /// <summary> 
        /// Save the working copy dataset (the DTM2 dataset) to the instance dataset. </summary>
        public void SaveDTM2DataSetToInstanceDataSet()
        {
            // Edits stay in the working copy until this writes them into the instance dataset.
            mDTM2DataSet.Save(mInstanceDataSet, true);
        }

        /// <summary> 
        /// Back up the working copy dataset (the DTM2 dataset). </summary>
        public void BackupDataSet()
        {
            // The backup is a separate copy, so later edits to the working copy leave it
            // unchanged.
            mBackupDataSet = mDTM2DataSet.GetCopy(false, mIsOnline);
        }

        /// <summary> 
        /// Restore the working copy dataset (the DTM2 dataset) from backup. </summary>
        public void RestoreDataSet()
        {
            // Only parameter values are copied back into the existing working copy, so references
            // to that working copy held elsewhere stay valid. Restoring needs an earlier call to
            // BackupDataSet.
            mBackupDataSet.CopyParameterValues(mDTM2DataSet);
        }

        #endregion
    }
}
