using System.ComponentModel;
using System.Windows.Forms;
using Ixmetia.Common.Localization;

namespace DRASATOR.GUILib.Parameter
{
    partial class BitMaskDialog
    {
        private IContainer components;
        private Panel mPanelButtons;
        private Button mButtonCancel;
        private Button mButtonOk;
        private CheckedListBox mCheckedListBox;
        private ResourceManagerSetter resourceManagerSetter;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BitMaskDialog));
            mPanelButtons = new Panel();
            mButtonOk = new Button();
            mButtonCancel = new Button();
            mCheckedListBox = new CheckedListBox();
            resourceManagerSetter = new ResourceManagerSetter();
            resources = new LocalizationManagerResourceManager(mLocalization, typeof(BitMaskDialog));
            mPanelButtons.SuspendLayout();
            SuspendLayout();
            // 
            // mPanelButtons
            // 
            mPanelButtons.Controls.Add(mButtonOk);
            mPanelButtons.Controls.Add(mButtonCancel);
            resources.ApplyResources(mPanelButtons, "mPanelButtons");
            mPanelButtons.Name = "mPanelButtons";
            // 
            // mButtonOk
            // 
            resources.ApplyResources(mButtonOk, "mButtonOk");
            mButtonOk.DialogResult = DialogResult.OK;
            mButtonOk.Name = "mButtonOk";
            mButtonOk.UseVisualStyleBackColor = true;
            // 
            // mButtonCancel
            // 
            resources.ApplyResources(mButtonCancel, "mButtonCancel");
            mButtonCancel.DialogResult = DialogResult.Cancel;
            mButtonCancel.Name = "mButtonCancel";
            mButtonCancel.UseVisualStyleBackColor = true;
            // 
            // mCheckedListBox
            // 
            resources.ApplyResources(mCheckedListBox, "mCheckedListBox");
            mCheckedListBox.BorderStyle = BorderStyle.FixedSingle;
            mCheckedListBox.CheckOnClick = true;
            mCheckedListBox.Name = "mCheckedListBox";
            mCheckedListBox.ThreeDCheckBoxes = true;
            mCheckedListBox.ItemCheck += CheckedListBoxItemCheckEventHandler;
            // 
            // BitMaskDialog
            // 
            AcceptButton = mButtonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = mButtonCancel;
            Controls.Add(mCheckedListBox);
            Controls.Add(mPanelButtons);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BitMaskDialog";
            mPanelButtons.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
