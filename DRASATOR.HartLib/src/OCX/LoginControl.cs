/*
 * Shows a password panel for the service login and, on OK, checks the entry through the HART
 * function list. It then sets or clears two flags in the kernel's user information. The function
 * list is fetched from the kernel in OnInit and used only by the OK handler. A correct entry shows
 * a notice and asks the host to close the panel. A wrong one shows an error and leaves the panel
 * open for another try.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Trace;
using Config = DRASATOR.DTMLib.Config;

namespace DRASATOR.HartLib.OCX
{
    /// <summary>
    /// Service login panel. A correct password grants both administrator and OEM service rights; a
    /// wrong one revokes both.
    /// </summary>
    public class LoginControl : DTMPO
    {
        private System.Windows.Forms.Panel mPanelButtons;
        private System.Windows.Forms.Panel mPanelLogin;
        private System.Windows.Forms.Label mLabelPassword;
        private System.Windows.Forms.Button mButtonOk;
        private System.Windows.Forms.Button mButtonCancel;
        private System.Windows.Forms.TextBox mTextBoxPassword;
        private System.Windows.Forms.Panel mPanelMain;
        /// <summary>
        /// Set by OnInit from the kernel's function list. It is null before that, or when that list
        /// is not the HART Functions type.
        /// </summary>
        private Functions mFunctions;


        public LoginControl()
        {
            try
            {
                // Builds the panels, label, text box and buttons, and wires the OK and Cancel
                // click handlers.
                InitializeComponent();
            }
            catch (Exception ex)
            {

                KitLogger.GetErrorLogger().Error(ex.Message, ex);
                // Rethrown after logging so the host still sees that construction failed.
                throw;
            }
        }

        protected override void OnInit(int functionId)
        {
            // The OK click depends on this field, so OnInit must run before the panel is used.
            mFunctions = DTM.Kernel.Functions as Functions;
        }
        /// <summary>
        /// Only forwards to the base release, adding no release steps of its own.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            base.OnPrepareToRelease();
        }




        /// <summary>
        /// Each control takes its layout and text from this type's resources under its own name.
        /// Layout stays suspended until all controls are added, so the form lays out once instead
        /// of after every addition.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginControl));
            this.mPanelMain = new System.Windows.Forms.Panel();
            this.mPanelLogin = new System.Windows.Forms.Panel();
            this.mTextBoxPassword = new System.Windows.Forms.TextBox();
            this.mLabelPassword = new System.Windows.Forms.Label();
            this.mPanelButtons = new System.Windows.Forms.Panel();
            this.mButtonOk = new System.Windows.Forms.Button();
            this.mButtonCancel = new System.Windows.Forms.Button();
            this.mPanelMain.SuspendLayout();
            this.mPanelLogin.SuspendLayout();
            this.mPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPanelMain
            // 
            this.mPanelMain.Controls.Add(this.mPanelLogin);
            this.mPanelMain.Controls.Add(this.mPanelButtons);
            resources.ApplyResources(this.mPanelMain, "mPanelMain");
            this.mPanelMain.Name = "mPanelMain";
            // 
            // mPanelLogin
            // 
            this.mPanelLogin.Controls.Add(this.mTextBoxPassword);
            this.mPanelLogin.Controls.Add(this.mLabelPassword);
            resources.ApplyResources(this.mPanelLogin, "mPanelLogin");
            this.mPanelLogin.Name = "mPanelLogin";
            // 
            // mTextBoxPassword
            // 
            resources.ApplyResources(this.mTextBoxPassword, "mTextBoxPassword");
            this.mTextBoxPassword.Name = "mTextBoxPassword";
            // 
            // mLabelPassword
            // 
            resources.ApplyResources(this.mLabelPassword, "mLabelPassword");
            this.mLabelPassword.Name = "mLabelPassword";
            // 
            // mPanelButtons
            // 
            this.mPanelButtons.Controls.Add(this.mButtonOk);
            this.mPanelButtons.Controls.Add(this.mButtonCancel);
            resources.ApplyResources(this.mPanelButtons, "mPanelButtons");
            this.mPanelButtons.Name = "mPanelButtons";
            // 
            // mButtonOk
            // 
            resources.ApplyResources(this.mButtonOk, "mButtonOk");
            this.mButtonOk.Name = "mButtonOk";
            this.mButtonOk.Click += new System.EventHandler(this.mButtonOk_Click);
            // 
            // mButtonCancel
            // 
            resources.ApplyResources(this.mButtonCancel, "mButtonCancel");
            this.mButtonCancel.Name = "mButtonCancel";
            this.mButtonCancel.Click += new System.EventHandler(this.mButtonCancel_Click);
            // 
            // LoginControl
            // 
            this.Controls.Add(this.mPanelMain);
            this.Name = "LoginControl";
            resources.ApplyResources(this, "$this");
            this.mPanelMain.ResumeLayout(false);
            this.mPanelLogin.ResumeLayout(false);
            this.mPanelLogin.PerformLayout();
            this.mPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #region localization

        #region events
        private void mButtonOk_Click(object sender, EventArgs e)
        {
            // A failed attempt also clears rights granted by an earlier successful login. Rights
            // are set before the message and close request, so they already hold when the user
            // reopens the configuration dialog.
            if (mFunctions.CheckLoginPW(mTextBoxPassword.Text))
            {
                this.UpdateUserInformationRights(true);
                this.ShowMessagePasswordAccepted();
                // The close request follows only a successful check. After a wrong password the
                // panel stays open with the entry still in the text box.
                this.CloseRequest();
            }
            else
            {
                this.UpdateUserInformationRights(false);
                this.ShowMessageWrongPassword();
            }
        }
        #endregion //events

        #region dialogs
        private void ShowMessagePasswordAccepted()
        {
            string caption = Manager.GetResString(Config.DefaultResource + "MSG_TEXT_PASSWORD_ACCEPTED");
            string msg = Manager.GetResString(Config.DefaultResource + "MSG_TEXT_PASSWORD_ACCEPTED_REOPEN_CONF_DIALOG");
            System.Windows.Forms.MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        private void ShowMessageWrongPassword()
        {
            string caption = Manager.GetResString(Config.DefaultResource + "MSG_TEXT_WRONG_PASSWORD");
            // Caption and message use the same resource key, so the box shows the same text in
            // both places.
            string msg = Manager.GetResString(Config.DefaultResource + "MSG_TEXT_WRONG_PASSWORD");
            System.Windows.Forms.MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion //dialogs
        #endregion //localization

        #region Support function
        /// <summary>
        /// Both rights are always set together; one is never granted without the other.
        /// </summary>
        private void UpdateUserInformationRights(bool accessAllowed)
        {
            // Rights are converted to the FDT form, two flags are changed, and the result is
            // written back, so all other flags keep their current values. The cast throws if the
            // kernel's rights are not DRASATOR access rights.
            Ixmetia.DTMKit.FDT.AccessRights rights = ((DRASATOR.DTMLib.Parameter.DRASATORAccessRights)DTM.Kernel.UserInformation.Rights).ToFdtRights();
            rights.Administrator = accessAllowed;
            rights.OEMService = accessAllowed;
            DTM.Kernel.UserInformation.Rights.FromFdtRights(rights);
        }
        #endregion // Support function

        /// <summary>
        /// Closes without changing rights, so any rights already granted stay in place.
        /// </summary>
        private void mButtonCancel_Click(object sender, EventArgs e)
        {
            CloseRequest();
        }
    }
}
