/*
 * Holds the settings of a cached parameter job on top of the Job base class: an invoke id, a
 * parameter data set, a parameter list, and flags for modified-only transfer, saving after
 * download, a decision dialog, the before-download state and progress display. Neither constructor
 * fills these cache fields, so they stay null or false until set through their properties. Every
 * property is a plain get/set with no checks.
 */
using System;
using System.Collections;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using DRASATOR.PumpDriveLib.Devices;

namespace DRASATOR.PumpDriveLib.Parameter
{
    /// <summary>
    /// Defines a parameter job
    /// </summary>
    public class StatusWordJob : Job
    {
        #region Fields
        private string mCacheInvokeID;
        private ParameterDataSet mCacheDataSet;
        private ArrayList mCacheParameters;
        private bool mCacheOnlyModified;
        private bool mSaveafterDownload;
        private bool mShowDecisionDialog;
        private bool mIsBeforeDownload;
        private bool mShowProgress;
        #endregion

        #region Constructors
        /// <summary>
        /// Gets a new random GUID string as its invoke id, while the second constructor takes the
        /// id from the caller.
        /// </summary>
        public StatusWordJob(JobType typ, string xmldoc, object obj, string description, int driveSubDeviceIndex) :
            base(typ, xmldoc, obj, description, System.Guid.NewGuid().ToString())
        {
        }
        public StatusWordJob(JobType typ, string invokeId) : base(typ, invokeId)
        {
        }
        #endregion


        #region Properties
        public string CacheInvokeID {
            get { return mCacheInvokeID;
            }
            set { mCacheInvokeID = value; }
        }

        public ParameterDataSet CacheDataSet
        {
            get { return mCacheDataSet; }
            set { mCacheDataSet = value; }
        }

        /// <summary>
        /// An untyped ArrayList, so the type of the elements added is not checked.
        /// </summary>
        public ArrayList CacheParameters
        {
            get { return mCacheParameters; }
            set { mCacheParameters = value; }
        }
        public bool CacheOnlyModified
        {
            get { return mCacheOnlyModified; }
            set { mCacheOnlyModified = value; }
        }

        public bool CacheSaveAfterDownload
        {
            get { return mSaveafterDownload; }
            set { mSaveafterDownload = value; }
        }

        public bool ShowDecisionDialog
        {
            get { return mShowDecisionDialog; }
            set { mShowDecisionDialog = value; }
        }

        public bool IsBeforeDownload
        {
            get { return mIsBeforeDownload; }
            set { mIsBeforeDownload = value; }
        }


        public bool ShowProgress
        {
            get { return mShowProgress; }
            set { mShowProgress = value; }
        }

        /// <summary>
        /// An auto-property, separate from ShowProgress: setting one never changes the other.
        /// </summary>
        public bool ShowProgressWindow
        {
            get;
            set;
        }
        #endregion
    }
}
