/*
 * Starts uploads and downloads of parameter data sets through the online manager held by the
 * kernel's parameters. It tracks which transfer is in flight by keeping one GUID string each for a
 * user upload, a cyclical upload and a download; a non-empty string marks that transfer as active.
 * The online manager's finished event and the DTM state changes to Online or GoingOffline reset
 * these strings, and most state changes run inside the protector's Protect scope. PrepareToRelease
 * must be called to detach the handlers that the constructor subscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Util;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;

namespace Ixmetia.DTMKit.Controls
{
    /// <summary>
    /// The GUI helper class provides some methods which making it easy for an GUI developer
    /// to implement a DTM with visual interface.
    /// 
    /// The GUI Helper provides:
    /// - Download, Upload methods with Progress Window
    /// - State Information ( IsUploadActive, IsCyclicalUploadActive )
    /// - Manage Cyclical Parameters
    /// - TransmitChanges Databoth GUI->DD, DD->GUI
    /// - Save a ParameterDataSet
    /// - Download a ParameterDataSet
    /// </summary>
    public class GUIHelper : IDtm2Component
    {
        #region declaration

        private DTMBObase mBO;
        /// <summary>
        /// Uuid of the pending download; empty means no download is tracked.
        /// </summary>
        private string mDownloadGuid = string.Empty;
        /// <summary>
        /// Uuid of the pending cyclical upload; empty means none is active.
        /// </summary>
        private string mCylicylUploadGuid = string.Empty;
        /// <summary>
        /// Uuid of the pending user (non-cyclical) upload; empty means none is active.
        /// </summary>
        private string mUploadGuid = string.Empty;
        private string mParent = string.Empty;
        /// <summary>
        /// Data set handed to the dataset Download overload, saved into its parent when the
        /// matching download finishes.
        /// </summary>
        private ParameterDataSet mDownloadedDataSet;
        private Manager mManager;
        private OnlineManager mOnlineManager;
        /// <summary>
        /// Every method that changes the uuid fields, except the ArrayList Download overload, wraps
        /// its body in a using scope of Protect.
        /// </summary>
        private Protector mProtector = new Protector();

        #endregion

        #region construction

        /// <summary>constructor</summary>
        /// <param name="bo">instance of base object</param>
        /// <param name="parent"></param>
        public GUIHelper(DTMBObase bo, string parent)
        {
            mParent = parent;
            mBO = bo;
            Childs = new List<IDtm2Component>();

            // The kernel's parameters must be of this Parameters type; otherwise the as-cast
            // yields null and reading Manager on the next line throws.
            Parameters parameters = bo.Kernel.Parameters as Parameters;
            mManager = parameters.Manager;
            if (parameters.OnlineManager != null)
            {
                mOnlineManager = parameters.OnlineManager;
                // Both handlers subscribe to the same event, so every finished transfer reaches
                // both, in subscription order.
                mOnlineManager.UpDownloadFinishedEvent += OnUploadFinishedEventHandler;
                mOnlineManager.UpDownloadFinishedEvent += OnDownloadFinishedEventHandler;
            }

            mBO.Kernel.DTMStateChanged += DTMStateChangedEventhandler;
        }

        #endregion

        #region methods

        /// <summary>
        /// Returns early when the kernel has no communication interface, so uuids then survive
        /// every state change.
        /// </summary>
        private void DTMStateChangedEventhandler(DTMState newState)
        {
            using (mProtector.Protect)
            {
                if (mBO.Kernel.IFdtCommunication == null) return;

                switch (newState)
                {
                    case DTMState.Undefined:
                        break;
                    case DTMState.Up:
                        break;
                    case DTMState.NewCreated:
                        break;
                    case DTMState.ExistingCreated:
                        break;
                    case DTMState.NewEnabled:
                        break;
                    case DTMState.Running:
                        break;
                    case DTMState.Configured:
                        break;
                    case DTMState.CommunicationSet:
                        break;
                    case DTMState.GoingOnline:
                        break;
                    case DTMState.Destroyed:
                        break;
                    case DTMState.Zombie:
                        break;
                    case DTMState.Online:
                    case DTMState.GoingOffline:
                        // Entering Online or GoingOffline drops all three uuids, so no transfer
                        // counts as active afterwards and new uploads can start; the other listed
                        // states do nothing, and an unlisted value throws.
                        DeleteUuids();

                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(newState));
                }
            }
        }

        private void DeleteUuids()
        {
            using (mProtector.Protect)
            {
                mUploadGuid = string.Empty;
                mDownloadGuid = string.Empty;
                mCylicylUploadGuid = string.Empty;
            }
        }

        /// <summary>
        /// To be used in GUI to transmit parameter changes from GUI to DD or vice versa
        /// depending on DTM online state.
        /// </summary>
        public void TransmitChanges(ParameterDataSet editDataSet)
        {
            // Online data downloads only the modified parameters; offline data is saved with
            // saveAll false, so only changes are written back to the parent set.
            if (editDataSet.Parent.IsOnlineData)
            {
                Download(editDataSet, true);
            }
            else
            {
                Save(editDataSet, false);
            }
        }

        /// <summary>
        /// Download the dataset. Download is done asynchronous and the GUI is not blocked.
        /// It is recommended to use this download-method.
        /// </summary>
        public void Download(ParameterDataSet dataSet, bool downloadOnlyModifiedParameters)
        {
            using (mProtector.Protect)
            {
                // The result of Check is ignored here; the set is downloaded whether or not it is
                // valid.
                dataSet.Check();
                mDownloadedDataSet = dataSet;
                mDownloadGuid = Guid.NewGuid().ToString();
                // The flag also picks the call: false uses the progress window, true the plain
                // download. TransmitChanges passes true, so its downloads show no window. A false
                // return clears the new download uuid.
                if (
                    !(!downloadOnlyModifiedParameters
                         ? mOnlineManager.DownloadWithProgressWindow(mManager, mDownloadGuid, "/FDT", dataSet,
                             downloadOnlyModifiedParameters, true, true)
                         : mOnlineManager.Download(mManager, mDownloadGuid, "/FDT", dataSet,
                             downloadOnlyModifiedParameters, true, true)))
                {
                    ClearUuid(mDownloadGuid);
                }
            }
        }

        private void Save(ParameterDataSet dataSet, bool saveAll)
        {
            // Saves into the parent set, then lets DataSetState update the configuration's data
            // set state from the outcome.
            bool saveDone = dataSet.Save(dataSet.Parent, saveAll);
            DataSetState(dataSet.Parent, saveDone);
        }

        private void DataSetState(ParameterDataSet dataSet, bool saveDone)
        {
            // Check runs on the parent set. Only a successful save changes the state: valid gives
            // ValidModified, invalid gives InvalidModified. A failed save leaves the state as it
            // was.
            bool datasetValid = dataSet.Check();
            if (saveDone)
            {
                if (datasetValid)
                    mBO.Kernel.Configuration.Parameters.DataSetState = FDT.DataSetState.ValidModified;
                else
                    mBO.Kernel.Configuration.Parameters.DataSetState = FDT.DataSetState.InvalidModified;
            }
        }

        public string UploadAllParameters(ParameterDataSet dataSet)
        {
            // Uploads the AllParameters view under a fresh uuid, with progress bar and window
            // shown, as a user upload rather than a cyclical one.
            return UploadCustomParameterList(mManager.Views.AllParameters,
                dataSet,
                Guid.NewGuid().ToString(),
                true,
                true,
                false);
        }

        /// <summary>
        /// UploadCustomParameterList
        /// Allows you to specify the Upload-Guid and if the progress bar should be shown.
        /// </summary>
        /// <param name="uploadParametersList">
        /// If this parameter is null, the IsCyclical-Tagg is evaluated
        /// </param>
        /// <param name="dataSet"></param>
        /// <param name="newUploadUuid">
        /// Is the Uuid which will be used from the FDT2.0-Framework for this upload
        /// </param>
        /// <param name="showProgressBar">Visibility of built-in progress bar</param>
        /// <param name="showProgressWindow">Visibility of built-in progress window</param>
        /// <param name="isCyclicalUpload"></param>
        /// <returns>Uuid of the triggered upload</returns>
        public string UploadCustomParameterList(ArrayList uploadParametersList, ParameterDataSet dataSet,
            string newUploadUuid, bool showProgressBar, bool showProgressWindow, bool isCyclicalUpload)
        {
            return Upload(uploadParametersList, dataSet, newUploadUuid, showProgressBar, showProgressWindow, isCyclicalUpload);
        }

        private string Upload(ArrayList uploadParams, ParameterDataSet dataSet,
            string newUploadUuid, bool showProgressBar, bool showProgressWindow, bool isCyclicalUpload)
        {
            using (mProtector.Protect)
            {
                string uploadUuid = string.Empty;

                // When the kernel is not Online, returns an empty string and leaves every uuid
                // untouched.
                if (mBO.Kernel.State != DTMState.Online)
                {
                    return uploadUuid;
                }

                uploadUuid = newUploadUuid;
                // A cyclical upload yields to any running upload and then returns that upload's
                // uuid instead of the one passed in. For example, with mUploadGuid "u1" set, a
                // cyclical request for "c2" returns "u1" and starts nothing. A user upload is
                // blocked only by another user upload, not by a cyclical one.
                if (isCyclicalUpload)
                {
                    if (IsUserUploadActive()) return mUploadGuid;
                    if (IsCyclicalUploadActive()) return mCylicylUploadGuid; 

                    mCylicylUploadGuid = uploadUuid;
                }
                else
                {
                    if (IsUserUploadActive()) return mUploadGuid;
                    mUploadGuid = uploadUuid;
                }

                // Uses the online manager read from the kernel's parameters at call time, not the
                // one stored by the constructor.
                Parameters parameters = mBO.Kernel.Parameters as Parameters;
                
                // A null result from either upload call counts as failure: the uuid is cleared
                // from whichever field holds it and an empty string is returned.
                if (
                    (showProgressWindow
                        ? parameters.OnlineManager.UploadWithProgressWindow(uploadUuid, uploadParams, dataSet,
                            showProgressBar, isCyclicalUpload)
                        : parameters.OnlineManager.Upload(uploadUuid, uploadParams, dataSet, showProgressBar,
                            isCyclicalUpload)) == null)
                {
                    ClearUuid(uploadUuid);
                    uploadUuid = string.Empty;
                }

                return uploadUuid;
            }
        }

        /// <summary>
        /// A cyclical upload counts as active whenever its uuid string is non-empty.
        /// </summary>
        private bool IsCyclicalUploadActive()
        {
            return mCylicylUploadGuid.Length > 0;
        }

        private bool IsUserUploadActive()
        {
            return mUploadGuid.Length > 0;
        }

        /// <summary>
        /// Compares the uuid with all three fields and empties only the ones that equal it. For
        /// example, a finished cyclical upload "c2" clears mCylicylUploadGuid and leaves a pending
        /// download's uuid alone.
        /// </summary>
        private void ClearUuid(string uuid)
        {
            if (mUploadGuid.Equals(uuid))
            {
                mUploadGuid = string.Empty;
            }

            if (mCylicylUploadGuid.Equals(uuid))
            {
                mCylicylUploadGuid = string.Empty;
            }

            if (mDownloadGuid.Equals(uuid))
            {
                mDownloadGuid = string.Empty;
            }
        }

        /// <summary>
        /// Clears whichever field holds the finished uuid, including the download uuid, because
        /// ClearUuid checks all three fields.
        /// </summary>
        private void OnUploadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            using (mProtector.Protect)
            {
                ClearUuid(e.Uuid);
            }
        }

        private void OnDownloadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            using (mProtector.Protect)
            {
                // Acts only when the finished uuid still equals the stored download uuid. It then
                // saves the remembered set into its parent with saveAll false and drops the
                // reference, so a later event cannot save it again.
                if (mDownloadGuid.Equals(e.Uuid))
                {
                    mDownloadGuid = string.Empty;
                    if (mDownloadedDataSet != null)
                    {
                        mDownloadedDataSet.Save(mDownloadedDataSet.Parent, false);
                        mDownloadedDataSet = null;
                    }
                }
            }
        }

        /// <summary>
        /// Preparing GUIHelper to release everything what needs to be released
        /// </summary>
        public void PrepareToRelease()
        {
            // Mirrors the constructor's subscriptions; both checks allow calling this on a helper
            // without an online manager or kernel.
            if (mOnlineManager != null)
            {
                mOnlineManager.UpDownloadFinishedEvent -= OnUploadFinishedEventHandler;
                mOnlineManager.UpDownloadFinishedEvent -= OnDownloadFinishedEventHandler;
            }

            if (mBO != null && mBO.Kernel != null)
            {
                mBO.Kernel.DTMStateChanged -= DTMStateChangedEventhandler;
            }
        }

        /// <summary>
        /// Download additional parameters which are not included (jet) in the parameterDataSet.
        /// 
        /// Should be used very carefully
        /// </summary>
        /// <param name="downloadParameters">ArrayList of IParameter</param>
        /// <param name="dataSet"></param>
        /// <returns>uuid of the triggered download</returns>
        public string Download(ArrayList downloadParameters, ParameterDataSet dataSet)
        {
            // An empty list starts nothing and returns an empty string. This overload runs outside
            // the Protect scope and does not set mDownloadedDataSet.
            string downloadUuid = string.Empty;

            if (downloadParameters.Count > 0)
            {
                downloadUuid = Guid.NewGuid().ToString();
                mDownloadGuid = downloadUuid;
                // A false return from the online manager clears the new uuid and returns an empty
                // string.
                if (
                    !(mBO.Kernel.Parameters as Parameters).OnlineManager.Download(mDownloadGuid, downloadParameters,
                        dataSet, true, true,
                        true, false))
                {
                    ClearUuid(downloadUuid);
                    downloadUuid = string.Empty;
                }
            }

            return downloadUuid;
        }

        #endregion

        #region IDtm2Component Members

        /// <summary>
        /// Created empty in the constructor; no member in this class adds children.
        /// </summary>
        public List<IDtm2Component> Childs { get; private set; }

        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            // Not supported: calling it throws NotSupportedException.
            throw new NotSupportedException();
        }

        public void OnlineStateChanged(bool isOnline)
        {
            // Not supported: calling it throws NotSupportedException.
            throw new NotSupportedException();
        }

        public void PrepareToReleaseDTM2()
        {
            // Releasing through the component interface only detaches the event handlers, via
            // PrepareToRelease.
            PrepareToRelease();
        }

        #endregion
    }
}
