/*
 * Keeps three parameter data sets for a DTM2 component and keeps them in step as the DTM goes
 * online and offline. InitDTM2 copies the kernel's instance data set into an online data set,
 * copies that into the edit data set the GUI works on, and hooks kernel and online-manager events.
 * When communication is set up, the user may be asked whether to download the edited values or
 * upload the device's values, and the chosen transfer runs once the connection finishes. Going
 * offline saves the online data set back into the instance data set. PrepareToReleaseDTM2 unhooks
 * the events and releases the sets from the edit set outward.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;
using DeviceDescription = Ixmetia.DTMKit.DeviceDescription;
using ParameterDataSet = Ixmetia.DTMKit.DeviceDescription.ParameterDataSet;
using Manager = Ixmetia.DTMKit.Localisation.Manager;
    
namespace DRASATOR.DeviceControlsLib.Dtm3Gui
{
    public class DataSetManager : IDtm2Component
    {
        /// <summary>
        /// Answer to the download/upload question, reset to NOTPRESSED before each question so that
        /// an answer from an earlier connection never triggers a transfer.
        /// </summary>
        private ResultMessageEnum mUserDecisionAfterDtmOnline = ResultMessageEnum.NOTPRESSED;

        private ParameterDataSet mInstanceDataSet;

        private bool mIsOnline;
        private Kernel mKernel;
        private Ixmetia.DTMKit.DTMBO mBO;
        private GUIHelper mGUIHelper;

        /// <summary>
        /// Snapshot of the edit data set taken each time the DTM goes offline; it stays null until
        /// the first offline transition, which makes the next connection count as a first-time one.
        /// </summary>
        private ParameterDataSet mLastOnlineData;

        /// <summary>
        /// Filled only by BackupDataSet; RestoreDataSet dereferences it, so BackupDataSet must run
        /// first.
        /// </summary>
        private ParameterDataSet mBackupDataSet;

        public ParameterDataSet DTM2EditDataSet { get; private set; }
        private DeviceDescription.Manager mManager;
        private DeviceDescription.OnlineManager mOnlineManager;
        private DeviceDescription.Parameters mParamHandler;

        /// <summary>
        /// Derived from the instance data set; the edit data set is copied from it, uploads read
        /// into it, and it is what gets saved back into the instance data set.
        /// </summary>
        private ParameterDataSet mDTM2OnlineDataSet;

        public DataSetManager()
        {
        }

        /// <summary>
        /// The question is shown only when no offline snapshot exists yet or the edit data no
        /// longer matches that snapshot; otherwise the decision stays NOTPRESSED and no transfer
        /// follows. Example: on a second connection with no offline edits, Compare returns true,
        /// differ stays false, and no dialog appears.
        /// </summary>
        private void AskUserForActionAfterOnline()
        {
            mUserDecisionAfterDtmOnline = ResultMessageEnum.NOTPRESSED;

            var differ = false;
            var firstTimeOnline = true;
            if (mLastOnlineData != null)
            {
                firstTimeOnline = false;
                differ = !DTM2EditDataSet.Compare(mLastOnlineData);
            }

            if (firstTimeOnline || differ)
            {
                var message =
                    Manager.GetResString(Config.DefaultResource +
                                         "MSG_TEXT_DTM2_DOWNORUPLOAD_DATA");
                var title =
                    Manager.GetResString(Config.DefaultResource +
                                         "MSG_TITLE_DTM2_DOWNORUPLOAD_DATA");
                // The second button (No) is the default, so accepting the default uploads the
                // device's values instead of overwriting them.
                this.mUserDecisionAfterDtmOnline = this.mKernel.OnQuanevelDialog(message, title, MessageTypesEnum.QUESTION,
                    MessageButtonsEnum.YESNOCANCEL, MessageDefaultEnum.SECONDBUTTONDEFAULT);
            }
        }

        /// <summary>
        /// Runs after ConnectFinished: YES writes the edit data set to the device, and NO reads all
        /// parameters into the online data set; CANCEL and NOTPRESSED do nothing.
        /// </summary>
        private void ExecuteUserSelectedActionAfterOnline()
        {
            if (mUserDecisionAfterDtmOnline == ResultMessageEnum.YES)
            {
                this.mGUIHelper.Download(DTM2EditDataSet, false);
            }
            else if (mUserDecisionAfterDtmOnline == ResultMessageEnum.NO)
            {
                this.mGUIHelper.UploadAllParameters(mDTM2OnlineDataSet);
            }
        }

        /// <summary>
        /// Together with RestoreDataSet, lets a caller take a snapshot of the edit data set and
        /// later copy those values back into it.
        /// </summary>
        public void BackupDataSet()
        {
            mBackupDataSet = DTM2EditDataSet.GetCopy(false, this.mIsOnline);
        }
        public void RestoreDataSet()
        {
            mBackupDataSet.CopyParameterValues(DTM2EditDataSet);
        }

        /// <summary>
        /// Call this method to initialize dtm2 
        /// </summary>
        /// <param name="dataSet">parameter dataset of the dtm2 component. This can be the instance 
        /// dataset or the editdataset</param>
        public void InitDTM2(ParameterDataSet dataSet, DTMBObase bo)
        {
            mBO = bo as Ixmetia.DTMKit.DTMBO;
            mKernel = bo.Kernel;

            // The initial online flag comes from the kernel state at init time; later changes
            // arrive through OnlineStateChanged.
            mIsOnline = mKernel.State == DTMState.STATE_ONLINE;
            mParamHandler = mKernel.Configuration.Parameters as DeviceDescription.Parameters;
            mManager = mParamHandler.Manager;

            mOnlineManager = mParamHandler.OnlineManager;
            // These three handlers are removed in PrepareToReleaseDTM2, and each further InitDTM2
            // call without a release adds them again, so every event would reach a handler twice.
            mOnlineManager.ConnectFinished += ConnectFinishedEventhandler;


            mKernel.DTMStateChanged += mKernel_DTMStateChanged;
            mKernel.OnSetCommunicationEvent += Kernel_OnSetCommunicationEventhandler;

            this.mInstanceDataSet = mManager.InstanceDataSet;
            // The online set is derived from the instance set and the edit set from the online
            // set, so at init all three start from the instance values.
            mDTM2OnlineDataSet = mInstanceDataSet.GetCopy(true, mIsOnline);
            DTM2EditDataSet = this.mDTM2OnlineDataSet.GetCopy(true, this.mIsOnline);

            mGUIHelper = new GUIHelper(bo, "DataSetManager");
        }

        /// <summary>
        /// Only STATE_GOING_OFFLINE acts here, saving the online data set into the instance data
        /// set. Every other defined state is ignored, and a value outside DTMState throws.
        /// </summary>
        private void mKernel_DTMStateChanged(DTMState newState)
        {
            switch (newState)
            {
                case DTMState.STATE_GOING_OFFLINE:
                    SaveDtm2DatasetInInstanceDataset();
                    break;

                default:
                    if (!Enum.IsDefined(typeof(DTMState), newState))
                    {
                        throw new ArgumentOutOfRangeException("newState");
                    }
                    break;
            }
        }

        /// <summary>
        /// The return value decides whether communication may go on: false only when the user
        /// pressed Cancel. The question is asked when the consistency check returns false or the
        /// up-to-date check returns true; otherwise the result stays NOTPRESSED, true is returned
        /// and no transfer follows.
        /// </summary>
        private bool Kernel_OnSetCommunicationEventhandler()
        {
            mUserDecisionAfterDtmOnline = ResultMessageEnum.NOTPRESSED;
            if (((OnlineManager)mOnlineManager).CheckIsDeviceDescriptionConsistent() == false || ((OnlineManager)mOnlineManager).CheckDeviceDescriptionIsUpTodate())
            {
                AskUserForActionAfterOnline();
            }

            return (mUserDecisionAfterDtmOnline != ResultMessageEnum.CANCEL);
        }

        public void SaveDtm2DatasetInInstanceDataset()
        {
            // Saves the online data set into the instance data set, not the edit data set.
            mDTM2OnlineDataSet.Save(mInstanceDataSet, true);
        }

        private void ConnectFinishedEventhandler(object sender, System.EventArgs e)
        {
            ExecuteUserSelectedActionAfterOnline();
        }

        /// <summary>
        /// Is called when DTM is going online
        /// </summary>
        /// <param name="isOnline"></param>
        public void OnlineStateChanged(bool isOnline)
        {
            // Both working sets take over the new online flag.
            mIsOnline = isOnline;
            mDTM2OnlineDataSet.IsOnlineData = isOnline;
            DTM2EditDataSet.IsOnlineData = isOnline;
            if (!isOnline)
            {
                // When going offline, a snapshot of the edit set is kept so that
                // AskUserForActionAfterOnline can tell on the next connection whether anything was
                // edited while offline.
                mLastOnlineData = DTM2EditDataSet.GetCopy(false, isOnline);
            }
        }

        /// <summary>
        /// Events are unhooked first, then the online set is saved into the instance set, and the
        /// sets are released from the edit set outward: the online set releases the edit set, then
        /// the instance set releases the online set.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            if (this.mOnlineManager != null)
            {
                this.mOnlineManager.ConnectFinished -= ConnectFinishedEventhandler;
            }

            if (this.mKernel != null)
            {
                this.mKernel.DTMStateChanged -= mKernel_DTMStateChanged;
                this.mKernel.OnSetCommunicationEvent -= Kernel_OnSetCommunicationEventhandler;
            }

            SaveDtm2DatasetInInstanceDataset();
            mDTM2OnlineDataSet.PrepareToRelease(DTM2EditDataSet);
            mInstanceDataSet.PrepareToRelease(mDTM2OnlineDataSet);
        }

        #region IDtm2Component Implementation
        /// <summary>
        /// Never assigned here, so it stays null and GuiManager's child walk treats this component
        /// as a leaf.
        /// </summary>
        public List<IDtm2Component> Childs { get; private set;}
        #endregion

        #region IGuiManager Members

        /// <summary>
        /// Ask user if changed parameters should be discard
        /// </summary>
        /// <returns>true, if pressed "yes" or if not parameter are changed</returns>
        public bool AskUserIfActionShouldBeCancelled()
        {
            // Only a YES result undoes the edits and returns true. Any other result returns
            // false.
            var okayToCancel = false;
            var resultMessage = ShowModifiedParametersDialog();
            if (resultMessage == ResultMessageEnum.YES)
            {
                DTM2EditDataSet.UndoModifiedParameters();
                okayToCancel = true;
            }
            return okayToCancel;
        }

        /// <summary>
        /// Shows a dialog.
        /// 
        /// YES: All modified parameters will be discard.
        /// NO: The modified parameters will be kept.
        /// </summary>
        /// <returns>The result of the dialog.</returns>
        private ResultMessageEnum ShowModifiedParametersDialog()
        {
            // Offers only YES and NO, with No as the default, so the dialog cannot return CANCEL
            // and accepting the default keeps the edits.
            var title = Manager.GetResString(Config.DefaultResource + "MSG_TITLE_DISCARD_MODIFIED_PARAMS");
            var message = Manager.GetResString(Config.DefaultResource + "MSG_TEXT_DISCARD_MODIFIED_PARAMS");
            return mKernel.OnQuanevelDialog(message,
                                    title,
                                    MessageTypesEnum.QUESTION,
                                    MessageButtonsEnum.YESNO,
                                    MessageDefaultEnum.SECONDBUTTONDEFAULT);
        }
        #endregion
    }
}
