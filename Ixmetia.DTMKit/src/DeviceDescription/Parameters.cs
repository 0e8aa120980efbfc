/*
 * Connects the engine's parameter interface to a Manager, which owns the instance data set,
 * serialization and views, and to an OnlineManager, which performs device communication.
 * Serialization, upload, download, cancel and disconnect requests are forwarded to them, and their
 * results are returned unchanged. The constructor subscribes to the manager's instance data set so
 * that the inherited DataSetState follows each state change reported by that data set.
 */
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;
using log4net;

namespace Ixmetia.DTMKit.DeviceDescription
{
    public class Parameters : Ixmetia.DTMKit.Engine.Parameters
    {
        protected Manager mManager;
        private OnlineManager mOnlineManager;

        public Manager Manager
        {
            get
            {
                return mManager;
            }
        }

        public void SetManager(Manager manager)
        {
            mManager = manager;
        }

        public OnlineManager OnlineManager
        {
            get
            {
                return mOnlineManager;
            }
        }

        /// <summary>
        /// The manager must not be null, because its InstanceDataSet is dereferenced here to attach
        /// the state handler.
        /// </summary>
        public Parameters(DTMBObase bo, Manager manager, OnlineManager onlineManager)
            : base(bo)
        {
            mManager = manager;
            mOnlineManager = onlineManager;
            this.mManager.InstanceDataSet.DataSetStateChangedEvent += new DataSetStateChangedEventHandler(
                OnInstanceDataSetStateChanged);
        }

        /// <summary>
        /// Accepts every lock request without using the path or the document.
        /// </summary>
        protected override bool OnSetParametersLocked(string path, string xmldoc)
        {
            return true;
        }

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // A device change rebuilds the manager's views and always reports success.
            this.mManager.BuildViews();
            return true;
        }

        private void OnInstanceDataSetStateChanged(object sender, DataSetChangedEventArgs e)
        {
            DataSetState = e.CurrentDataSetState;
        }

        public override string Serialize()
        {
            return this.Manager.Serialize();
        }

        public override void DeSerialize(string _parms)
        {
            this.Manager.DeSerialize(_parms);
        }

        public override bool PrepareToReleaseCommunication()
        {
            // Success of the release depends only on whether the online manager's disconnect
            // succeeds.
            return this.OnlineManager.Disconnect();
        }

        public override bool UploadRequest(string invokeId, string paramPath)
        {
            // Upload and download both act on the manager's instance data set.
            return this.OnlineManager.Upload(this.Manager, invokeId, paramPath, this.Manager.InstanceDataSet, true);
        }

        public override bool DownloadRequest(string invokeId, string paramPath)
        {
            return this.OnlineManager.Download(this.Manager, invokeId, paramPath, this.Manager.InstanceDataSet, false, false, true);
        }

        public override bool CancelAction(string invokeId)
        {
            return this.OnlineManager.CancelAction(invokeId);
        }
    }
}
