/*
 * Hosts a ParameterUI that fills the whole control and passes the DTM lifecycle calls on to it.
 * NavigationControlInit builds that UI and runs on every localization change, so OnInit,
 * OnDialogClosing, the release paths and OnlineStateChanged all act on the instance it made last.
 * OnInit hands over the user's access rights and the internal-ID flag. It then initialises the UI
 * from the DTM2 data set when the control is embedded, and from the DTM and function ID otherwise.
 * Both release paths prepare the UI, dispose it, and then dispose this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.Controls.DTMActiveX;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.DTMLib.OCX
{
    public class NavigationControl : Ixmetia.DTMKit.DTMPO
    {

        /// <summary>
        /// Handed to every ParameterUI that NavigationControlInit creates.
        /// </summary>
        private int mDeviceContainerID = -1;

        /// <summary>
        /// Makes sure components is disposed at most once when Dispose runs again, for example
        /// after a release path.
        /// </summary>
        private bool mIsAlreadyDisposed = false;

        private ParameterUI mDTMUI;

        public NavigationControl()
        {
        }

        protected override void OnLocalizationChanged()
        {
            base.OnLocalizationChanged();

            // Rebuilding here means the new ParameterUI is created with the localization that is
            // now active.
            this.NavigationControlInit();
        }

        private void NavigationControlInit()
        {
            try
            {
                // Subclasses can supply a different UI by overriding CreateParameterUI. An
                // exception anywhere in this block is logged and not rethrown, so the localization
                // change still completes.
                mDTMUI = this.CreateParameterUI();
                this.mDTMUI.DeviceContainerID = this.mDeviceContainerID;
                this.mDTMUI.Dock = System.Windows.Forms.DockStyle.Fill;
                this.Controls.Add(mDTMUI);

                InitializeComponent();
            }
            catch (Exception ex)
            {
                string message = "Unknown exception while trying to instantiate parameter navigation OCX!";
                KitLogger.GetErrorLogger().Error(message, ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the components disposal is guarded. base.Dispose runs on every call, including
            // the call made through base.Dispose() in the release paths.
            if (!mIsAlreadyDisposed)
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            mIsAlreadyDisposed = true;
            base.Dispose(disposing);
        }

        protected virtual ParameterUI CreateParameterUI()
        {
            return new ParameterUI(this, new ParameterControlFactory());
        }

        protected override void OnInit(int functionId)
        {
            // mDTMUI is assigned only in NavigationControlInit, so OnLocalizationChanged must have
            // run before this. The rights come from the kernel's current user and are checked
            // because CheckAccessRights is set.
            this.mDTMUI.NavigationControl.AccessRights = this.DTM.Kernel.UserInformation.Rights;
            this.mDTMUI.NavigationControl.CheckAccessRights = true;
            this.mDTMUI.NavigationControl.ShowInternalID = this.ShowInternalID;

            if (this.IsEmbeddedControl)
            {
                this.mDTMUI.InitDtm2(this.DTM2DataSet, this.DTM);
            }
            else
            {
                this.mDTMUI.Init(this.DTM, functionId);
            }
        }

        /// <summary>
        /// Subclasses override this to return false and hide internal IDs. It is read on each
        /// OnInit.
        /// </summary>
        protected virtual bool ShowInternalID
        {
            get
            {
                return true;
            }
        }

        protected override bool OnDialogClosing()
        {
            ParameterUI ui = this.mDTMUI;
            // With no UI the dialog may close. Otherwise the UI decides.
            return ui == null || ui.OnDialogClosing();
        }
        /// <summary>
        /// Called before releasing the DTM. Should be used to free interfaces held by the specialisation.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            this.mDTMUI.PrepareToRelease();
            this.mDTMUI.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Informs the control instant that you are going 
        /// to have the DTM destroyed and not to change anymore.
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            this.mDTMUI.PrepareToReleaseDTM2();
            this.mDTMUI.Dispose();
            base.Dispose();
        }

        private void InitializeComponent()
        {
            this.Name = "NavigationControl";
            this.Size = new System.Drawing.Size(496, 344);
        }

        public override void OnlineStateChanged(bool isOnline)
        {
            this.mDTMUI.OnlineStateChanged(isOnline);
            base.OnlineStateChanged(isOnline);
        }
    }
}
