/*
 * Decides whether the user is asked to download or upload after a communication is set, by
 * comparing the global edit data set with a copy taken when the DTM last went offline. InitDtm2
 * pulls the kernel, parameter manager and online manager from the business object's configuration
 * and subscribes to two kernel events, which PrepareToReleaseDTM2 removes again.
 * OnlineStateChanged(false) stores the copy, and the set-communication handler later compares
 * against it. The dialog result is written into the online manager's ActionAfterOnline.
 */
using System;
using System.Collections.Generic;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;
using Config = DRASATOR.DTMLib.Config;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui {
    public class DataSetManagerNew : IDtm2Component {

        private Kernel mKernel;

        /// <summary>
        /// Copy of the edit data set taken when going offline; it stays null until the first
        /// offline transition, so the first connect always asks the user.
        /// </summary>
        private IGlobalParameterDataSet mLastOnlineData;

        private IParameterManager mParameterManager;

        private IOnlineManager mOnlineManager;

        private ParametersNew mParametersHandler;

        #region Properties

        /// <summary>
        /// Reads through mParameterManager, so it throws NullReferenceException before InitDtm2 has
        /// run.
        /// </summary>
        public IGlobalParameterDataSet DTM2GlobalEditDataSet
        {
            get { return mParameterManager.GlobalEditDataSet; }
        }

        #endregion Properties

        #region Constructor
        public DataSetManagerNew() {
            Childs = new List<IDtm2Component>();
        }
        
        #endregion Constructor

        #region Private methods

        /// <summary>
        /// Skips the dialog and returns true when a snapshot exists and Compare reports equal data;
        /// in that case ActionAfterOnline is left unchanged.
        /// </summary>
        private bool AskUserForActionAfterOnline() {
            bool deviceConfigurationChanged = false;
            bool askUser = true;

            if (mLastOnlineData != null) {
                askUser = false;
                // A false result from Compare is treated as a changed configuration, which forces
                // the dialog.
                deviceConfigurationChanged = !DTM2GlobalEditDataSet.Compare(mLastOnlineData, null);
            }

            if (askUser || deviceConfigurationChanged) {
                string sMessage = mKernel.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_DTM2_DOWNORUPLOAD_DATA");
                string sTitel = mKernel.Localization.GetResString(Config.DefaultResource + "MSG_TITLE_DTM2_DOWNORUPLOAD_DATA");
                // The yes button stands for download and the no button for upload. Any other
                // result returns false.
                ResultMessageEnum askUserResult = mKernel.OnQuanevelDialog(sMessage, sTitel, MessageTypesEnum.messageQuestion, MessageButtonsEnum.buttonsYesNoCancel, MessageDefaultEnum.buttonYes);
                switch (askUserResult)
                {
                    case ResultMessageEnum.buttonYes:
                        mOnlineManager.ActionAfterOnline = ActionAfterOnline.Download;
                        return true;  
                    case ResultMessageEnum.buttonNo:
                        mOnlineManager.ActionAfterOnline = ActionAfterOnline.Upload;
                        return true;
                    default:
                        return false;
                }
            }
            return true;
        }

        #endregion Private methods


        #region IDtm3Component implementation

        /// <summary>
        /// The dataSet argument is not read. Kernel.Configuration.Parameters must be a
        /// ParametersNew, otherwise the `as` cast gives null and the next line throws.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) {
            mKernel = bo.Kernel;
            mParametersHandler = mKernel.Configuration.Parameters as ParametersNew;
            mParameterManager = mParametersHandler.ParameterManager;
            mOnlineManager = mParametersHandler.OnlineManager;

            // Both handlers hold a reference to this instance until PrepareToReleaseDTM2
            // unsubscribes them.
            mKernel.DTMStateChanged += DTMStateChangedEventHandler;
            mKernel.OnSetCommunicationEvent += Kernel_OnSetCommunicationEventHandler;
        }

        /// <summary>
        /// The four named states need no action here; any other value that is not a defined
        /// DTMState member, such as an integer cast to the enum, throws.
        /// </summary>
        private void DTMStateChangedEventHandler(DTMState newState) {
            switch (newState) {
                case DTMState.CommunicationSet:
                    break;
                case DTMState.GoingOnline:
                    break;
                case DTMState.Online:
                    break;
                case DTMState.GoingOffline:
                    break;
                default:
                    if (!Enum.IsDefined(typeof(DTMState), newState)) {
                        throw new ArgumentOutOfRangeException("newState");
                    }
                    break;
            }
        }


        /// <summary>
        /// The dialog runs only when the loaded device description is correct and the device is
        /// strictly conform; every other case returns true without asking.
        /// </summary>
        private bool Kernel_OnSetCommunicationEventHandler() {
            bool isDeviceStrictConform;
            bool correctDeviceDescrLoaded = mOnlineManager.GoingOnlineDeviceValidation.IsCorrectDeviceDescriptionLoaded(out isDeviceStrictConform);

            return (correctDeviceDescrLoaded && isDeviceStrictConform) ? AskUserForActionAfterOnline() : true;
        }

        public void OnlineStateChanged(bool isOnline) {
            if (!isOnline) {
                // GetCopy(false) snapshots the edits at disconnect, so the next connect can tell
                // whether the user changed anything while offline.
                mLastOnlineData = DTM2GlobalEditDataSet.GetCopy(false);
            }
        }

        public void PrepareToReleaseDTM2() {

            // The null check allows release before InitDtm2 without throwing.
            if (mKernel != null) {
                mKernel.DTMStateChanged -= DTMStateChangedEventHandler;
                mKernel.OnSetCommunicationEvent -= Kernel_OnSetCommunicationEventHandler;
            }

        }

        public List<IDtm2Component> Childs { get; private set; }
        #endregion IDtm3Component implementation
    }
}
