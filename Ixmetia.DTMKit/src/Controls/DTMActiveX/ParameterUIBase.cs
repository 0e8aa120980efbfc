using System.ComponentModel;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;

namespace Ixmetia.DTMKit.Controls.DTMActiveX
{
    /// <summary>
    /// Base of a function's parameter screen: the DTM, the function, its views and the edit data set.
    /// </summary>
    public class ParameterUIBase : MouseClickAwareUserControl
    {
        protected Container components = null;
        protected DTMPO mPO;
        protected DTMBObase mBO;
        protected Function mDTMFunction;
        protected Parameters mParameters;
        protected ParameterViews mViews;
        protected ParameterDataSet mEditDataSet;

        public ParameterUIBase(DTMPO po)
        {
            mPO = po;
        }

        protected ParameterUIBase()
        {
        }

        /// <summary>Id of the device container whose view is shown (DTM2); -1 for none.</summary>
        public int DeviceContainerID { get; set; } = -1;

        public ILocalizationManager Localization => mPO?.Localization;

        /// <summary>
        /// Views come from the function when it names them, else from the parameter manager; the
        /// edit data set is a copy of the instance data set linked to it.
        /// </summary>
        public virtual void Init(DTMBObase bo, int functionId)
        {
            Attach(bo);
            mDTMFunction = bo.Kernel.Functions.List.Get(functionId);
            mViews = (mDTMFunction as ParameterDisplayFunction)?.Views ?? mParameters.Manager.Views;
            mEditDataSet = mParameters.Manager.InstanceDataSet.GetCopy(true, bo.Kernel.State == DTMState.Online);
        }

        public virtual void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            Attach(bo);
            mDTMFunction = mPO.DTMFunction;
            mViews = mParameters.Manager.Views;
            mEditDataSet = dataSet as ParameterDataSet ?? mParameters.Manager.InstanceDataSet.GetCopy(true, bo.Kernel.State == DTMState.Online);
        }

        private void Attach(DTMBObase bo)
        {
            mBO = bo;
            mParameters = bo.Kernel.Parameters as Parameters;
            bo.Kernel.DTMStateChanged += DTMStateChangedEventhandler;
        }

        /// <summary>Writes the modified parameters of the edit data set to the device.</summary>
        protected void Download()
        {
            mParameters.OnlineManager.Download(mEditDataSet.UniqueId, new System.Collections.ArrayList(mEditDataSet.ModifiedParameters), mEditDataSet, true, false, true, false);
        }

        protected virtual void DTMStateChangedEventhandler(DTMState newState)
        {
        }

        public virtual void OnlineStateChanged(bool isOnline)
        {
        }

        public virtual void PrepareToRelease()
        {
            if (mBO != null)
                mBO.Kernel.DTMStateChanged -= DTMStateChangedEventhandler;
        }

        public virtual void PrepareToReleaseDTM2()
        {
            PrepareToRelease();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
